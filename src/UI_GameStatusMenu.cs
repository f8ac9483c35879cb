/*
 * In-game status bar showing the live score and high score, plus a config toggle that reveals the
 * sound, retry and exit buttons. The sound buttons write both volume settings and save at once.
 * Retry and exit first ask for confirmation, then may show an ads alert before resetting the game
 * or returning to the lobby. SetVRBTN decides whether the camera reset button shows and also
 * toggles VR on the gyro camera.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_GameStatusMenu : UI_ManagerCore {
    private TextMeshProUGUI scoreText;
    /// <summary>
    /// Tracks whether the config buttons are showing; ConfigOn and ConfigOff are the only writers.
    /// </summary>
    private bool confToggle = false;
    public static void OpenMenu() {
        MonoSingleton<UI_Manager>.Instance.OpenGameStatus();
    }

    /// <summary>
    /// Updates are dropped while the status bar is inactive, so a score set then only appears on a
    /// later update.
    /// </summary>
    public static void SetScore(int score) {
        if (MonoSingleton<UI_Manager>.Instance.game_status.gameObject.activeSelf) {
            MonoSingleton<UI_Manager>.Instance.game_status.SetScore_(score);
        }

    }

    /// <summary>
    /// Starts at -1 so the first score, even 0, is written: SetScore_(0) writes "0", and a second
    /// SetScore_(0) is skipped.
    /// </summary>
    private int lastScore = -1;
    void InitParts() {
        if (!IsInitPart) {
            scoreText = Get<TextMeshProUGUI>("scoreText");
            Get<CommonButton>("config").pointerUpAction = Config;

            // The soundoff button is the one shown while volume is 0, so pressing it turns both
            // volumes back to 1 and restarts music; soundon does the reverse and stops all BGM.
            Get<CommonButton>("soundoff").pointerUpAction = () =>
            {
                MonoSingleton<PlayingDataSaveManager>.Instance.pData.bgm = 1f;
                MonoSingleton<PlayingDataSaveManager>.Instance.pData.se = 1f;
                MonoSingleton<PlayingDataSaveManager>.Instance.Save();
                MonoSingleton<Sound>.Instance.PlayBgm(GlobalEnum.BGM.pud_field4);
                ConfigOn();
            };
            Get<CommonButton>("soundon").pointerUpAction = () =>
            {
                MonoSingleton<PlayingDataSaveManager>.Instance.pData.bgm = 0f;
                MonoSingleton<PlayingDataSaveManager>.Instance.pData.se = 0f;
                MonoSingleton<PlayingDataSaveManager>.Instance.Save();
                MonoSingleton<Sound>.Instance.StopAllBgm();
                ConfigOn();
            };
            // The confirm alert's empty no-callback gives it a No button that just closes, so only
            // Yes leads to the reset.
            Get<CommonButton>("retry").pointerUpAction = () =>
            {
                MonoSingleton<GlobalUi>.Instance.ShowAlert(ExClass.Text(GlobalEnum.TextKey.retry), string.Empty, () =>
                {
                    // When IsPercentPass(30, 100) passes, the reset waits behind an ads alert, and
                    // either answer there still resets and closes the menu.
                    if (ExClass.IsPercentPass(30, 100))
                    {
                        MonoSingleton<GlobalUi>.Instance.ShowAlert(ExClass.Text(GlobalEnum.TextKey.mumualert), "ADS.", () =>
                        {
                            Application.OpenURL("market://details?id=com.norbefen.manekipug");
                            CommonButton.Delay(2f);
                            MonoSingleton<DeployMonsterManager>.Instance.ResetGame();
                            Close();
                        }, () =>
                        {
                            CommonButton.Delay(2f);
                            MonoSingleton<DeployMonsterManager>.Instance.ResetGame();
                            Close();
                        });
                    }
                    else
                    {
                        CommonButton.Delay(2f);
                        MonoSingleton<DeployMonsterManager>.Instance.ResetGame();
                        Close();
                    }
                }, () => { });
             
            };

            // Exit likewise needs a Yes on the confirm alert, and both answers of the ads alert
            // then open the shutter and load the lobby.
            Get<CommonButton>("exit").pointerUpAction = () =>
            {
                MonoSingleton<GlobalUi>.Instance.ShowAlert(ExClass.Text(GlobalEnum.TextKey.exit), string.Empty, () =>
                {
                    MonoSingleton<GlobalUi>.Instance.ShowAlert(ExClass.Text(GlobalEnum.TextKey.mumualert), "ADS.", () =>
                    {
                        Application.OpenURL("market://details?id=com.norbefen.manekipug");
                        MonoSingleton<GlobalUi>.Instance.OpenShutter(() => {
                            MonoSingleton<ChangeSceneManager>.Instance.LoadScene(GlobalEnum.SCENE.Lobby);
                        });

                    }, () =>
                    {
                        MonoSingleton<GlobalUi>.Instance.OpenShutter(() => {
                            MonoSingleton<ChangeSceneManager>.Instance.LoadScene(GlobalEnum.SCENE.Lobby);
                        });
                    });
                }, () => { });
            };

            // Called once here during wiring; Tutorial's last step calls it again when the
            // tutorial ends.
            SetVRBTN();

            // Set once, during wiring, from the saved maxScore.
            Get<TextMeshProUGUI>("highScore").text = "Highscore " + MonoSingleton<PlayingDataSaveManager>.Instance.pData.maxScore;
            ConfigOff();
            IsInitPart = true;
        }
    }

    public void SetVRBTN()
    {
        // The button is visible only when the gyro is enabled and tutorialStep is at least 1.
        Get("resetCamBtn").SetActive(MonoSingleton<GyroCamera>.Instance.enableGyro && MonoSingleton<PlayingDataSaveManager>.Instance.pData.tutorialStep >= 1);
        Get<CommonButton>("resetCamBtn").pointerUpAction = () => {
            MonoSingleton<GyroCamera>.Instance.ToggleVr();
        };
        // Under the same condition ToggleVr is called on each SetVRBTN call, so two calls toggle
        // VR twice.
        if (MonoSingleton<GyroCamera>.Instance.enableGyro && MonoSingleton<PlayingDataSaveManager>.Instance.pData.tutorialStep >= 1)
        {
            MonoSingleton<GyroCamera>.Instance.ToggleVr();
        }
    }

    private void SetScore_(int score) {
        if (lastScore != score) {
            lastScore = score;
            scoreText.text = $"{score}";
        }

    }
    void Start() {
        Init();
        InitParts();
    }

    protected override IEnumerator InitFn() {

        yield return null;
    }

    protected override IEnumerator EndFn() {
        yield return null;
    }

    /// <summary>
    /// Each press of the config button flips between ConfigOn and ConfigOff.
    /// </summary>
    void Config() {
        if (!confToggle) {
            ConfigOn();
        } else {
            ConfigOff();
        }
    }
    void ConfigOn() {
        confToggle = true;
        // Exactly one sound button shows for bgm 0 or above: soundon when bgm is above 0, soundoff
        // when it is 0; a negative bgm would show neither.
        Get("soundon").SetActive(MonoSingleton<PlayingDataSaveManager>.Instance.pData.bgm > 0);
        Get("soundoff").SetActive(MonoSingleton<PlayingDataSaveManager>.Instance.pData.bgm == 0);
        Get("retry").SetActive(true);
        Get("exit").SetActive(true);
    }
    void ConfigOff() {
        confToggle = false;
        Get("soundon").SetActive(false);
        Get("soundoff").SetActive(false);
        Get("retry").SetActive(false);
        Get("exit").SetActive(false);
    }
}
