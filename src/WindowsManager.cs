/*
 * Singleton of coroutines that show and hide UI objects: one-axis scale pops, whole-hierarchy
 * alpha fades over Images, Outlines, Texts and SpriteRenderers, a sprite fade-in that resets a
 * shadow to half alpha, a hex color parser and a canvas alpha lerp. FadeCore does the fade work
 * for the FadeIn, FadeOut and sprite wrappers, and each animation ends by calling its callback
 * with true, then may deactivate or destroy the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class WindowsManager : MonoSingleton<WindowsManager>
{
    /// <summary>
    /// Images whose names are listed here fade to full alpha, ignoring the cap a "fadeNN" name
    /// would set.
    /// </summary>
    List<string> ExceptionList = new List<string> { };

	List<string> menu100ExceptionList = new List<string> { };
    void Start()
    {
        ExceptionList.Add("nofadeBg");

		menu100ExceptionList.Add("equipping(Clone)");
    }

    // 스케일 인
    public IEnumerator DoScaleIn(GameObject g, Action<bool> callback = null, float speed = 0.15f, bool IsY = true)
    {
        g.SetActive(true);
        float scale = 0.0f;
        float t = 0.0f;
        while (t < speed)
        {
            // Unscaled time lets the pop run while the game is paused; IsY true scales the Y axis,
            // false the X axis, the other axis staying 1.
            t += Time.unscaledDeltaTime;
            scale = Mathf.Lerp(0.0f, 1.0f, t / speed);
            g.transform.localScale = new Vector3((IsY == false) ? scale : 1.0f, (IsY == true) ? scale : 1.0f, 1.0f);
            yield return null;
        }
        g.transform.localScale = Vector3.one;

        if(callback != null)
        {
            callback(true);
        }
    }

    // 스케일 아웃
    public IEnumerator DoScaleOut(GameObject g, bool deleteAfterEnd = false, float speed = 0.15f, bool IsY = true, Action<bool> callback = null)
    {
        // An already inactive object skips the animation but still gets its callback and is then
        // destroyed or deactivated.
        if (g.activeSelf)
        {
            float scale = 1.0f;
            float t = 0.0f;
            while (t < speed)
            {
                t += Time.unscaledDeltaTime;
                scale = Mathf.Lerp(1.0f, 0.0f, t / speed);
                g.transform.localScale = new Vector3((IsY == false) ? scale : 1.0f, (IsY == true) ? scale : 1.0f, 1.0f);
                yield return null;
            }
            g.transform.localScale = Vector3.zero;
        }

        if(callback != null)
        {
            callback(true);
        }

        // The callback has already run here, while the object was still active and not destroyed.
        if (deleteAfterEnd)
        {
            Destroy(g);
        }
        else
        {
            g.SetActive(false);
        }
    }
    public void FadeInSpriteRenderer(GameObject g)
    {
        StartCoroutine(DoFadeInSpriteRenderer(g));
    }
    IEnumerator DoFadeInSpriteRenderer(GameObject g)
    {
        // A step of 0.15 also raises every SpriteRenderer, the shadow included, to full alpha; the
        // null check covers an object destroyed during the fade.
        yield return FadeCore(g, true, 0.15f, 0, false, false, null, true);

        if (g == null)
        {
            yield break;
        }

        Transform shadow = g.transform.Find("shadow");
        if (shadow != null)
        {
            SpriteRenderer sr = shadow.GetComponent<SpriteRenderer>();
            Color c = sr.color;
            c.a = 0.5f;
            sr.color = c;
        }
    }

    public Color hexToColor(string hex)
    {
        hex = hex.Replace("0x", string.Empty);
        hex = hex.Replace("#", string.Empty);

        byte a = 255;
        // Expects RRGGBB or RRGGBBAA once "0x" and "#" are removed: "#FF8000" gives (255, 128, 0,
        // 255), and fewer than six characters throw.
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);

        if (hex.Length == 8)
        {
            a = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);
        }

        return new Color32(r, g, b, a);
    }
    public void FadeIn(GameObject g, float speed=0.075f, Action action=null)
    {
        // At the default 0.075 per step and one step per 0.03 s, a fade takes 14 steps, about 0.42
        // s.
        StartCoroutine(FadeCore(g, true, speed, 0, false, false, (endProcess) => { if (action != null) { action(); }}));
    }
    public void FadeOut(GameObject g, float speed = 0.075f, Action action = null, bool deleteAfterEnd = false, bool disableIfFadeout = true)
    {
        StartCoroutine(FadeCore(g, false, speed, 0, deleteAfterEnd, false, (endProcess) => { if (action != null) { action(); } }, disableIfFadeout));
    }
    public IEnumerator FadeCore(GameObject g, bool IsFadein, float fadeSpd = 0.15f, float timeout = 0f, bool deleteAfterEnd = false, bool instantProcess = false, Action<bool> callback = null, bool disableIfFadeout = true)
    {
        if(timeout > 0.0f)
        {
            yield return new WaitForSeconds(timeout);
        }


        // Without animation the object is just turned on or off, though deleteAfterEnd and the
        // callback below still apply.
        if (instantProcess)
        {
            g.SetActive(IsFadein);
        }
        else
        {
            g.SetActive(true);

            Image[] image = g.GetComponentsInChildren<Image>();
            Outline[] outline = g.GetComponentsInChildren<Outline>();
            Text[] text = g.GetComponentsInChildren<Text>();
            SpriteRenderer[] spr = g.GetComponentsInChildren<SpriteRenderer>();
            // Alpha starts at 0 or 1 whatever the components show, and fadeSpd must be positive or
            // the loop never ends; the last step overshoots, e.g. steps of 0.15 reach 1.05 on
            // fade-in and -0.05 on fade-out.
            float alpha = (IsFadein) ? 0.0f : 1.0f;

            while (IsFadein ? alpha < 1.0f : alpha > 0.0f)
            {
                alpha += (IsFadein ? fadeSpd : -fadeSpd);

                // Where skips components destroyed during the fade, which compare equal to null in
                // Unity.
                foreach (var a in image.Where((x) => x != null))
                {
                    int maxAlpha = 100;
                    // An Image named "fade60" is capped at 0.6 alpha; a name that doesn't parse
                    // once "fade" is removed keeps the cap at 100, that is 1.0.
                    if (int.TryParse(a.name.Replace("fade", string.Empty), out maxAlpha) == false)
                    {
                        maxAlpha = 100;
                    }

                    if (ExceptionList.Contains(a.transform.name) == false)
                    {
                        float calcMaxAlpha = alpha;
                        if(alpha > (maxAlpha / 100.0f))
                        {
                            calcMaxAlpha = maxAlpha / 100.0f;
                        }

                        a.color = new Color(a.color.r, a.color.g, a.color.b, calcMaxAlpha);
                    }
                    else
                    {
                        a.color = new Color(a.color.r, a.color.g, a.color.b, alpha);
                    }
                }
                foreach (var b in outline.Where((x) => x != null))
                {
                    b.effectColor = new Color(b.effectColor.r, b.effectColor.g, b.effectColor.b, alpha);
                }
                foreach (var c in text.Where((x) => x != null))
                {
                    c.color = new Color(c.color.r, c.color.g, c.color.b, alpha);
                }
                foreach(var d in spr.Where((x) => x != null))
                {
                    d.color = new Color(d.color.r, d.color.g, d.color.b, alpha);
                }

                // WaitForSeconds uses scaled time, unlike the scale pops, so this fade stalls
                // while Time.timeScale is 0.
                yield return new WaitForSeconds(0.03f);
            }

            // With disableIfFadeout false the object stays active, just transparent.
            if(IsFadein == false && disableIfFadeout)
            {
                g.SetActive(false);
            }
        }

        if (IsFadein == false)
        {
            if (deleteAfterEnd)
            {
                Destroy(g);
            }
        }

        if (callback != null)
        {
            callback(true);
        }
    }

    public IEnumerator LerpCanvasGroup(CanvasGroup cv, float from, float to, float time)
    {
        float t = 0.0f;
        while (t < 1.0f)
        {
            // Mathf.Lerp clamps t; a time of 0 makes the step infinite, so alpha reaches its
            // target in one frame.
            t += (Time.deltaTime / time);
            cv.alpha = Mathf.Lerp(from, to, t);
            yield return null;
        }

        cv.alpha = to;
    }
}
