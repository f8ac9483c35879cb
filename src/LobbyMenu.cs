/*
 * Sets up the lobby. When no user key is saved it opens name registration. After a one-second
 * pause it reveals the start group, fills its labels and wires its buttons, then closes the global
 * shutter. The start button opens the shutter and loads the game scene from the shutter callback,
 * and the score button opens the ranking panel.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LobbyMenu : MonoBehaviour
{
    IEnumerator Start()
    {
       

            // Registration is opened but not awaited, so the start group still appears behind it
            // after the one-second wait.
            if (string.IsNullOrEmpty(MonoSingleton<PlayingDataSaveManager>.Instance.pData.userKey))
        {
            var regis = ExClass.Parts(gameObject).Get<UI_Regis>("regis");
            regis.gameObject.SetActive(true);
            regis.Open();
        }

        yield return StartGroup();

        MonoSingleton<GlobalUi>.Instance.CloseShutter();
    }




    private IEnumerator StartGroup()
    {
        yield return new WaitForSeconds(1f);
        ExClass.Parts(gameObject).Get("start_group").SetActive(true);
        ExClass.Parts(gameObject).Get<TextMeshProUGUI>("start_text").text = ExClass.Text(GlobalEnum.TextKey.start);
        ExClass.Parts(gameObject).Get<TextMeshProUGUI>("score_text").text = ExClass.Text(GlobalEnum.TextKey.ranking);
        ExClass.Parts(gameObject).Get<CommonButton>("mumu").pointerUpAction = () =>
        {
            // The empty no-callback is still non-null, so the alert shows its No button, which
            // only closes it.
            MonoSingleton<GlobalUi>.Instance.ShowAlert(ExClass.Text(GlobalEnum.TextKey.mumualert), "ADS.", () =>
            {
                Application.OpenURL("market://details?id=com.norbefen.manekipug");
             }, ()=> {
            });
        };

            ExClass.Parts(gameObject).Get<ObjectAnimation>("start_group").Play();
        ExClass.Parts(gameObject).Get<CommonButton>("start").pointerUpAction = () =>
        {
            CommonButton.Delay(2f);

            // The scene load runs in the shutter's open callback, so the screen is covered before
            // the game scene replaces the lobby.
            MonoSingleton<GlobalUi>.Instance.OpenShutter(() => {
                ExClass.Parts(gameObject).Get<CommonButton>("start").enabled = false;
                MonoSingleton<ChangeSceneManager>.Instance.LoadScene(GlobalEnum.SCENE.Game);
            });
        };
        ExClass.Parts(gameObject).Get<CommonButton>("score").pointerUpAction = () =>
        {
            CommonButton.Delay(2f);

            ExClass.Parts(gameObject).Get("ranking").SetActive(true);
            ExClass.Parts(gameObject).Get<UI_Ranking>("ranking").Open();
        };
           
    }

}
