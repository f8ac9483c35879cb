/*
 * Steps through an array of sprites on an Image, a SpriteRenderer or both, turning elapsed
 * unscaled time into a frame index, and can then play the frames back to the first. It implements
 * the same group interface as ObjectAnimation, but only Play does anything: On, Off and ForceOff
 * finish after one frame, and ReInit is empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpriteSheetPlayer : MonoBehaviour, IUIPlayableObject
{
    public float animationTime = 1f;

    public float delay = 0;

    public bool reversePlay = false;

    //先にSprite配列内にシートで保存
    [HideInInspector]
    public Sprite[] spriteList = null;
    private Image myImage;
    private SpriteRenderer mySpriteRenderer;

    private Coroutine co = null;
    private int currentIndex = 0;

    private float t = 0;
    // Start is called before the first frame update
    void Start()
    {
        myImage = this.gameObject.GetComponent<Image>();
        mySpriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
    }

    private void OnDestroy()
    {
        spriteList = null;
    }

    public bool IsProcessing()
    {
        return co != null;
    }

    public SpriteSheetGroupPlayer MyFirstSpPlayer()
    {
        // GetComponentInParent also checks this object, so a group on the same object counts as
        // the owner.
        return this.gameObject.GetComponentInParent<SpriteSheetGroupPlayer>();
    }

    public void Play()
    {
        if (co != null)
        {
            StopCoroutine(co);

        }
        // Without sprites DoPlay ends before StartCoroutine returns, so no routine is kept.
        co = spriteList == null ? null : StartCoroutine(DoPlay());
    }

    public IEnumerator DoPlay()
    {
        if (spriteList != null)
        {
            // The delay follows scaled time, while the frames advance on unscaled time.
            yield return new WaitForSeconds(delay);
            t = 0.0f;
            while (t < 1.0f)
            {
                t += Time.unscaledDeltaTime / animationTime;
                if (!this.gameObject) { yield break; }

                // Lerp clamps t and the cast truncates. Example: with 10 sprites and t = 0.5 the
                // index is 4; index 9 comes only when t reaches 1, which is why the last frame is
                // set again after the loop.
                currentIndex = (int)Mathf.Lerp(0, spriteList.Length - 1, t);
                if (myImage) { myImage.sprite = spriteList[currentIndex]; }
                if (mySpriteRenderer) { mySpriteRenderer.sprite = spriteList[currentIndex]; }
                yield return null;
            }

            if (myImage) { myImage.sprite = spriteList[spriteList.Length - 1]; }
            if (mySpriteRenderer) { mySpriteRenderer.sprite = spriteList[spriteList.Length - 1]; }


            if (reversePlay)
            {
                t = 0.0f;
                while (t < 1.0f)
                {
                    t += Time.unscaledDeltaTime / animationTime;
                    if (!this.gameObject) { yield break; }
                    currentIndex = (int)Mathf.Lerp(spriteList.Length - 1, 0, t);
                    if (myImage) { myImage.sprite = spriteList[currentIndex]; }
                    if (mySpriteRenderer) { mySpriteRenderer.sprite = spriteList[currentIndex]; }
                    yield return null;
                }
                if (myImage) { myImage.sprite = spriteList[0]; }
                if (mySpriteRenderer) { mySpriteRenderer.sprite = spriteList[0]; }
            }
        }

        // Also reached when spriteList is null; Play then keeps no routine, so such a player
        // reports that it is finished at once.
        co = null;
    }

    public void ReInit()
    {

    }

    public IEnumerator On()
    {
        yield return null;
    }

    public IEnumerator Off()
    {
        yield return null;
    }

    public IEnumerator ForceOff()
    {
        yield return null;
    }

}
