/*
 * Debug button that, on release, captures the screen to a file under the persistent data path. It
 * then passes a preset text, a link and that image path to the share call.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Utilityのデバッグで使っているボタン
/// バナー広告から、Twitterに投稿する処理
/// </summary>
public class ShareButton : CommonButton
{
    public Text t;
    string tweetText = "2DRPG ゲーム あの嫌な顔している猫を倒しましょ！。#ぴょんぴょんしよう #TorveraTorveraMonster ";
    string tweetURL = "https://twitter.com/ExampleGameAccount";

    string imagePath
    {
        get
        {
            return Application.persistentDataPath + "/screnshot.png"; // iPhone
        }
    }


    void Start()
    {
        // Assigned in Start, so a later ResetAction call removes the share behaviour.
        pointerUpAction = () =>
        {
            StartCoroutine(Share());
        };
    }

    IEnumerator Share()
    {
        // time same
        yield return new WaitForEndOfFrame();

        // A relative file name is written under persistentDataPath on mobile platforms, matching
        // imagePath. The capture finishes asynchronously, so the extra frames give it time before
        // sharing.
        ScreenCapture.CaptureScreenshot("screnshot.png");

        yield return new WaitForEndOfFrame();
        // time same
        yield return new WaitForEndOfFrame();

        SocialConnector.SocialConnector.Share(tweetText, tweetURL, imagePath);
    }
}
