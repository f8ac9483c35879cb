/*
 * Base class for menu panels that open and close with an optional sound and either a fade or a
 * grouped animation, with hook methods for subclasses. Open and Close each run one coroutine
 * stored in co, so a new request stops the one in progress. Opening runs InitFn, the open sound,
 * the fade or group On, then AfterFadeInFn and the callback. Closing runs the close sound, EndFn,
 * the fade or group Off and the callback, then the deactivation hooks, and finally switches the
 * object off.
 */
using System.Collections;
using UnityEngine;
using System;

public class UI_ManagerCore : ObjectPart
{
    [SerializeField]
    private bool PlaySoundOnOpen;
    [SerializeField]
    private string openSound = "none";
    private GlobalEnum.SE_UI? openSoundValue_;
    private GlobalEnum.SE_UI openSoundValue
    {
        get
        {
            if(!openSoundValue_.HasValue)
            {
                // Parsed once on first use, ignoring case; an empty name means NONE, and a name
                // missing from GlobalEnum.SE_UI makes Enum.Parse throw.
                openSoundValue_ = !string.IsNullOrEmpty(openSound) ? (GlobalEnum.SE_UI)System.Enum.Parse(typeof(GlobalEnum.SE_UI), openSound, true) : GlobalEnum.SE_UI.NONE;
            }
            return openSoundValue_.Value;
        }
    }

    [SerializeField]
    private bool PlaySoundOnClose;
    [SerializeField]
    private string closeSound = "none";
    private GlobalEnum.SE_UI? closeSoundValue_;
    private GlobalEnum.SE_UI closeSoundValue
    {
        get
        {
            if (!closeSoundValue_.HasValue)
            {
                closeSoundValue_ = !string.IsNullOrEmpty(closeSound) ? (GlobalEnum.SE_UI)System.Enum.Parse(typeof(GlobalEnum.SE_UI), closeSound, true) : GlobalEnum.SE_UI.NONE;
            }
            return closeSoundValue_.Value;
        }
    }

    protected bool DoFadeIn = false;

    protected Coroutine co;
    protected bool IsInitPart = false;

    //保留しとく
    private float aliveTime = 0;
    //保留しとく
    protected float minAliveTime = 0;

    //末端の誰かが気づいてくれるのでここでのSE再生はスキップ
    protected bool SkipEndSound1time = false;

    /// <summary>
    /// Static, so every panel shares this one flag.
    /// </summary>
    private static bool datachange = true;

    protected virtual string mainbox_key => "main_box";
    // win版UIとの共通処理

    public void Close(System.Action callback = null,float delay=0f)
    {
        // Requests go through TaskRunner's ThrottleFirstTask, keyed by this object's instance id.
        MonoSingleton<TaskRunner>.Instance.ThrottleFirstTask(()=>Close_(callback,delay), 1f, gameObject.GetInstanceID());
    }

    private void Close_(System.Action callback = null, float delay = 0f)
    {
        if (!gameObject.activeSelf) { return; }
        // With minAliveTime left at 0, this check never blocks.
        if (Time.time - aliveTime < minAliveTime) { return; }
        
        aliveTime = Time.time;
        if (co!=null)
        {
            StopCoroutine(co);
        }

        datachange = true;
        co = StartCoroutine(DoClose(callback,delay));
    }

    private bool isSetAniGr = false;
    private SpriteSheetGroupPlayer aniGroup_;
    
    protected SpriteSheetGroupPlayer aniGroup
    {
        get
        {
            if (!isSetAniGr)
            {
                isSetAniGr = true;
                // Looked up only once; a missing group is cached as null, and the panel then uses
                // the CanvasGroup fade instead.
                aniGroup_ = ExClass.Parts(gameObject).Get<SpriteSheetGroupPlayer>(mainbox_key);
            }
            return aniGroup_;
        }
    }

    protected CanvasGroup cv;

    protected virtual IEnumerator DoClose(System.Action callback=null, float delay = 0f)
    {
        yield return new WaitUntil(() => MonoSingleton<UIObjectManager>.Instance != null);
        // The skip flag applies to one close only and is cleared here.
        if (SkipEndSound1time)
        {
            SkipEndSound1time = false;
        } else
        {
            EndSound();
        }
        yield return EndFn();

        if (aniGroup)
        {
            yield return aniGroup.Off();
        }
        if(cv && !aniGroup) { yield return MonoSingleton<UIObjectManager>.Instance.LerpCanvasGroup(cv,cv.alpha,0.0f, DoFadeIn ? 0.4f:0f); }
        if(delay>0f) { yield return new WaitForSeconds(delay); }
        if(callback!=null) { callback(); }
        // co is cleared before the deactivation hooks run.
        co = null;
        yield return BeforeDeactive();
        yield return DeactiveProcess();
    }

    private bool isOnlineOnly = false;

    public void SwitchToOnlineOnlyMode()
    {
        isOnlineOnly = true;
    }

    public void SwitchToOfflineMode()
    {
        isOnlineOnly = false;
    }


    /// 生きた時間が保留保留じゃない場合は前回のAnimation中でも開きます
    public void Open(System.Action callback = null)
    {
        // Opening while an earlier open or close is still running first snaps the group to its off
        // state.
        if (co != null)
        {
            if (aniGroup) { aniGroup.ForceOff_(); }
            StopCoroutine(co);
        }
        aliveTime = Time.time;

        // StartCoroutine needs an active object, so the panel must be enabled before Open is
        // called.
        co = StartCoroutine(DoOpen(callback));
    }

    /// <summary>
    /// For callers that want to yield on the open; it neither stops nor stores co.
    /// </summary>
    public IEnumerator Open_(Action callback = null)
    {
        aliveTime = Time.time;
        yield return DoOpen(callback);
    }

    protected virtual IEnumerator DoOpen(System.Action callback=null)
    {
        yield return new WaitUntil(() => MonoSingleton<UIObjectManager>.Instance != null);
        yield return InitFn();
        OpenSound();
        if (cv && !aniGroup) { yield return MonoSingleton<UIObjectManager>.Instance.LerpCanvasGroup(cv, cv.alpha, 1.0f, DoFadeIn ? 0.4f : 0f); }
        if (aniGroup)
        {
            yield return aniGroup.On();
        }
        yield return AfterFadeInFn();
        if (callback!=null) { callback(); }
        datachange = true;
        co = null;
    }

    protected void OpenSound()
    {
        if(PlaySoundOnOpen && openSoundValue != GlobalEnum.SE_UI.NONE)
        {
            MonoSingleton<Sound>.Instance.PlaySe(openSoundValue);
        }
    }

    protected void EndSound()
    {
        if (PlaySoundOnClose && closeSoundValue != GlobalEnum.SE_UI.NONE)
        {
            MonoSingleton<Sound>.Instance.PlaySe(closeSoundValue);
        }
    }

    protected virtual IEnumerator InitFn()
    {
        yield return null;
    }

    protected virtual IEnumerator AfterFadeInFn()
    {
        yield return null;
    }

    protected virtual IEnumerator EndFn()
    {
        yield return null;
    }

    protected virtual IEnumerator BeforeDeactive()
    {
        yield return null;
    }

    protected virtual IEnumerator DeactiveProcess()
    {
        yield return null;
        gameObject.SetActive(false);
    }


    /// <summary>
    /// Override時は`Init();を`したに
    /// </summary>
    protected void Init()
    {
        // Subclasses call this so that cv points to the CanvasGroup under mainbox_key; until then
        // cv is null and no fade runs.
        cv = ExClass.Parts(gameObject).Get<CanvasGroup>(mainbox_key);
    }
}
