/*
 * Game-over panel that shows the current score each time it opens and offers retry or a return to
 * the lobby. Either choice may first pass through an ads alert. Every path of retry resets the
 * game and closes this panel, and every path of main menu opens the shutter and loads the lobby
 * from its callback.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class UI_GameOver : UI_ManagerCore
{
    /// <summary>
    /// Only forwards to UI_Manager, which activates and opens the panel when it is not already
    /// active.
    /// </summary>
    public static void OpenMenu()
    {
        MonoSingleton<UI_Manager>.Instance.OpenGameOver();
    }

    void InitParts()
    {
        // Button wiring is done once, so reopening the panel keeps the same actions.
        if (!IsInitPart)
        {
            Get<CommonButton>("retry").pointerUpAction = Retry;
            
            Get<CommonButton>("mainmenu").pointerUpAction = () =>
            {
                MonoSingleton<GlobalUi>.Instance.ShowAlert(ExClass.Text(GlobalEnum.TextKey.mumualert), "ADS.", () =>
                {
                    Application.OpenURL("market://details?id=com.norbefen.manekipug");
                    MonoSingleton<GlobalUi>.Instance.OpenShutter(()=> {
                        MonoSingleton<ChangeSceneManager>.Instance.LoadScene(GlobalEnum.SCENE.Lobby);
                    });
                }, () =>
                {
                    MonoSingleton<GlobalUi>.Instance.OpenShutter(() => {
                        MonoSingleton<ChangeSceneManager>.Instance.LoadScene(GlobalEnum.SCENE.Lobby);
                    });
                });
            };

            IsInitPart = true;
        }
    }

    void Retry()
    {
        // When IsPercentPass(60, 100) passes, the reset waits for an answer to the ads alert;
        // otherwise it happens at once.
        if (ExClass.IsPercentPass(60, 100))
        {
            MonoSingleton<GlobalUi>.Instance.ShowAlert(ExClass.Text(GlobalEnum.TextKey.mumualert), "ADS.", () =>
            {
                Application.OpenURL("market://details?id=com.norbefen.manekipug");
                CommonButton.Delay(2f);
                MonoSingleton<DeployMonsterManager>.Instance.ResetGame();
                this.Close();
            },()=> {
                CommonButton.Delay(2f);
                MonoSingleton<DeployMonsterManager>.Instance.ResetGame();
                this.Close();
            });
        }
        else
        {
            CommonButton.Delay(2f);
            MonoSingleton<DeployMonsterManager>.Instance.ResetGame();
            this.Close();
        }
    }


    // Start is called before the first frame update
    void Start()
    {
        Init();
        InitParts();
    }

    /// <summary>
    /// Runs on every open, so the score text shows CurrentScore at that moment.
    /// </summary>
    protected override IEnumerator InitFn()
    {
        //get score

       
            Get<TextMeshProUGUI>("scoretext").text = "SCORE " + MonoSingleton<DeployMonsterManager>.Instance.CurrentScore;
        

        yield return null;
    }

    protected override IEnumerator EndFn()
    {
        yield return null;
    }
}
