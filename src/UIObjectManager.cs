/*
 * Scene-wide singleton that drives a full-screen fade panel: a CanvasGroup found under this object
 * in Start is activated, its alpha lerped to 1 to cover the screen and back to 0 to reveal it,
 * then deactivated. It also offers coroutines for canvas alpha and Image fill lerps and for
 * playing a sprite sheet's exit before optional destruction.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIObjectManager : MonoSingleton<UIObjectManager>
{
    CanvasGroup fadeBg;

    void Start()
    {
        // The fade methods read fadeBg, so they need Start to have run first.
        fadeBg = this.gameObject.Parts().Get<CanvasGroup>("fadebg");
    }

    public IEnumerator AniOut(SpriteSheetGroupPlayer sp, bool DeleteAfterEnd = false)
    {
        yield return sp.Off();

        if (DeleteAfterEnd)
        {
            Destroy(sp.gameObject);
        }
    }
    public void Fade(float time = 0.5f, System.Action callback = null)
    {
        StartCoroutine(DoFade(time, callback));
    }
    public IEnumerator DoFade(float time = 0.5f, System.Action callback = null)
    {
        // Only the fade-in receives the callback, so it runs while the screen is fully covered,
        // before the reveal starts.
        yield return DoFadeIn(time, callback);
        yield return DoFadeOut(time);
    }
    public void FadeIn(float time = 0.5f, System.Action callback = null)
    {
        StartCoroutine(DoFadeIn(time, callback));
    }
    public IEnumerator DoFadeIn(float time = 0.5f, System.Action callback = null)
    {
        fadeBg.gameObject.SetActive(true);
        yield return LerpCanvasGroup(fadeBg, fadeBg.alpha, 1.0f, time);

        if(callback != null){ callback(); }
    }
    public void FadeOut(float time = 0.5f, System.Action callback = null)
    {
        StartCoroutine(DoFadeOut(time, callback));
    }
    public IEnumerator DoFadeOut(float time = 0.5f, System.Action callback = null)
    {
        yield return LerpCanvasGroup(fadeBg, fadeBg.alpha, 0.0f, time);
        if (callback != null) { callback(); }
        
        fadeBg.gameObject.SetActive(false);
    }

    public IEnumerator LerpCanvasGroup(CanvasGroup cv, float from, float to, float time)
    {
        float t = 0.0f;
        while (t < 1.0f)
        {
            // With time 0.5 at 60 fps, t reaches 1 after about 30 frames; Mathf.Lerp clamps t, and
            // the line after the loop sets the exact target.
            t += (Time.deltaTime / time);
            cv.alpha = Mathf.Lerp(from, to, t);
            yield return null;
        }

        cv.alpha = to;
    }


    public IEnumerator LerpImgFill(Image gauge, float from, float to, float lerpTime)
    {
        float time = 0.0f;
        while (time < 1.0f)
        {
            time += (Time.deltaTime / lerpTime);
            gauge.fillAmount = Mathf.Lerp(from, to, time);
            yield return null;
        }
        gauge.fillAmount = to;
    }
}
