/*
 * Serializable helper that switches a UI object's Image or TextMeshProUGUI color between onColor
 * and offColor, either at once or through a timed fade, and can blink it. Coroutines run on the
 * first MonoBehaviour found on gameObject, and co remembers the current fade so a new fade or a
 * forced color stops it first. The generic argument only chooses which of the two components to
 * look up; any other type finds nothing and changes no color.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class UIColorObject
{
    /// <summary>
    /// True only while a Blink sequence runs; callers can poll it to wait for the blink to end.
    /// </summary>
    public bool processing = false;
    public Color onColor;
    public Color offColor;
    public GameObject gameObject;

    /// <summary>
    /// Handle of the last fade started by ChangeColor; Blink does not store its coroutine here, so
    /// forced or new fades cannot stop a running blink.
    /// </summary>
    Coroutine co;

    public void GameObjectOn(float tranTime = 0.2f)
    {
        ChangeColor<Image>(onColor, tranTime);
    }
    public void TextOn(float tranTime = 0.2f)
    {
        ChangeColor<TextMeshProUGUI>(onColor, tranTime);
    }
    public void GameObjectOff(float tranTime = 0.2f)
    {
        ChangeColor<Image>(offColor, tranTime);
    }
    public void TextOff(float tranTime = 0.2f)
    {
        ChangeColor<TextMeshProUGUI>(offColor, tranTime);
    }

    /// <summary>
    /// 즉시 백그라운드 이미지를 Off 처리 한다.
    /// </summary>
    public void ForceGameObjectOff()
    {
        ForceChangeColor<Image>(offColor);
    }
    /// <summary>
    /// 즉시 텍스트 오브젝트를 Off 처리 한다.
    /// </summary>
    public void ForceTextOff()
    {
        ForceChangeColor<TextMeshProUGUI>(offColor);
    }
    /// <summary>
    /// 즉시 백그라운드 이미지를 On 처리 한다.
    /// </summary>
    public void ForceGameObjectOn()
    {
        ForceChangeColor<Image>(onColor);
    }
    /// <summary>
    /// 즉시 텍스트 오브젝트를 On 처리 한다.
    /// </summary>
    public void ForceTextOn()
    {
        ForceChangeColor<TextMeshProUGUI>(onColor);
    }

    void ForceChangeColor<T>(Color c) where T : MonoBehaviour
    {
        if(co != null)
        {
            gameObject.GetComponent<MonoBehaviour>().StopCoroutine(co);
        }

        // While the host component is inactive or disabled the forced color is dropped, not
        // applied later.
        if(gameObject.GetComponent<MonoBehaviour>().isActiveAndEnabled)
        {
            Image img = typeof(T).Equals(typeof(Image)) ? gameObject.GetComponent<Image>() : null;
            TextMeshProUGUI txt = typeof(T).Equals(typeof(TextMeshProUGUI)) ? gameObject.GetComponent<TextMeshProUGUI>() : null;

            if (img != null || txt != null)
            {
                if(img != null)
                {
                    img.color = c;
                }

                if(txt != null)
                {
                    txt.color = c;
                }
            }
        }
    }
    void ChangeColor<T>(Color c, float tranTime = 0.2f) where T : MonoBehaviour
    {
        // These checks guard StartCoroutine, which Unity refuses on an inactive object; a fade
        // requested then is skipped and the color is left unchanged.
        if(!gameObject.activeSelf)
        {
            return;
        }

        if(co != null)
        {
            gameObject.GetComponent<MonoBehaviour>().StopCoroutine(co);
        }

        if (gameObject.GetComponent<MonoBehaviour>().isActiveAndEnabled)
        {
            co = gameObject.GetComponent<MonoBehaviour>().StartCoroutine(DoChangeColor<T>(c, tranTime));
        }
    }
    IEnumerator DoChangeColor<T>(Color c, float tranTime = 0.2f) where T : MonoBehaviour
    {
        Image img = typeof(T).Equals(typeof(Image)) ? gameObject.GetComponent<Image>() : null;
        TextMeshProUGUI txt = typeof(T).Equals(typeof(TextMeshProUGUI)) ? gameObject.GetComponent<TextMeshProUGUI>() : null;

        float dTime = 0.0f;
        Color from = Color.white;
        Color to = c;

        if(img != null)
        {
            from = img.color;
        }
        if(txt != null)
        {
            from = txt.color;
        }

        if (img != null || txt != null)
        {
            while (dTime < tranTime)
            {
                // Unscaled time keeps fades running while Time.timeScale is 0; with tranTime 0.2
                // and 0.05 s frames the ratio goes 0.25, 0.5, 0.75, 1.0 over four frames.
                dTime += Time.unscaledDeltaTime;
                if(img != null)
                {
                    img.color = Color.Lerp(from, to, dTime / tranTime);
                }
                if (txt != null)
                {
                    txt.color = Color.Lerp(from, to, dTime / tranTime);
                }

                yield return null;
            }

            // When tranTime is 0 or less the loop never runs, so these lines apply the color in
            // one step.
            if(img != null)
            {
                img.color = to;
            }
            if (txt != null)
            {
                txt.color = to;
            }
        }
    }

    public void Blink<T>() where T : MonoBehaviour
    {
        gameObject.GetComponent<MonoBehaviour>().StartCoroutine(DoBlink<T>());
    }
    IEnumerator DoBlink<T>() where T : MonoBehaviour
    {
        processing = true;

        // The first yield delays the blink by one frame.
        yield return null;

        // The blink always cycles around onColor, even if offColor is showing: alpha goes to 0 and
        // back twice, 0.1 s per leg, about 0.4 s in all.
        Color from = onColor;
        Color to = from;
        to.a = 0.0f;

        yield return DoChangeColor<T>(to, 0.1f);
        yield return DoChangeColor<T>(from, 0.1f);
        yield return DoChangeColor<T>(to, 0.1f);
        yield return DoChangeColor<T>(from, 0.1f);

        processing = false;
    }
}
