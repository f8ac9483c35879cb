using UnityEngine;
using UnityEngine.Advertisements;
using System;

public class AdsManager : MonoSingleton<AdsManager>
{
    Action bufferCallBack;

    // Use this for initialization
    void Start()
    {
        Advertisement.Initialize("1234");
    }

    public void ShowAds(Action callBackOnSuccess)
    {
        if (Advertisement.IsReady())
        {
            bufferCallBack = callBackOnSuccess;
            ShowRewardedVideo();
        }
        else
        {
#if UNITY_EDITOR
            callBackOnSuccess();
#endif
        }
    }

    public bool IsAdsReady()
    {
        return Advertisement.IsReady();
    }

    void ShowRewardedVideo()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;
        Advertisement.Show("rewardedVideo", options);
    }

    void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            if (bufferCallBack != null)
            {
                bufferCallBack();
                bufferCallBack = null;
            }
        }
        else if (result == ShowResult.Skipped)
            Debug.LogWarning("Video was skipped - Do NOT reward the player");
        else if (result == ShowResult.Failed)
            Debug.LogError("Video failed to show");
    }
}
