/*
 * Plays frame-by-frame sprite animation on the button's Image. Each StartAnimation flips isClick,
 * then shows the sprite sheet forward when isClick becomes true or backward when it becomes false,
 * holding each frame for 0.05 s. The optional callback runs after the last frame.
 */
using System.Collections;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ボタンアニメーションの処理
/// </summary>
public class ButtonAnimation : MonoBehaviour
{
	[HideInInspector]
	public UnityEngine.Object[] spriteSheet;// 画像保持用

	private Image img;// アニメさせる対象
	/// <summary>
	/// ボタンアニメーションはアクティブかどうか フラグ
	/// </summary>
	public bool isClick = false;

	void Start()
	{
		img = transform.GetComponent<Image>();
	}

	public void StartAnimation(Action callback = null, bool? forceSetIsClick = null)
	{
		// Without sprites or an Image, the callback still runs at once, so a caller waiting on it
		// (such as CommonButton restoring IsReady) is not left waiting.
		if (spriteSheet == null || img == null)
		{
			if (callback != null)
			{
				callback();
			}
            return;
		}
		
		if (forceSetIsClick != null)
		{
			// The value is stored inverted because DoAnim flips isClick first, so passing true
			// ends with isClick true and the forward play.
			isClick = !forceSetIsClick.Value;
		}

		StartCoroutine(DoAnim(callback));
	}

	IEnumerator DoAnim(Action callback = null)
	{
        isClick = !isClick;
		if (isClick)
		{
			yield return Play();
		}
		else
		{
			yield return Reverse();
		}

        if (callback != null)
		{
			callback();
		}
	}
	/// <summary>
	/// ボタンアニメーション再生する
	/// </summary>
	/// <returns></returns>
	IEnumerator Play()
	{
		foreach (object s in spriteSheet)
		{
			// An entry that is not a Sprite becomes null here, which clears the image for that
			// frame.
			img.sprite = s as Sprite;
			yield return new WaitForSeconds(0.05f);
		}
    }
	/// <summary>
	/// ボタンアニメーション再生する 逆再生
	/// </summary>
    /// <returns></returns>
	IEnumerator Reverse()
	{
		foreach (object s in spriteSheet.Reverse())
		{
			img.sprite = s as Sprite;
			yield return new WaitForSeconds(0.05f);
		}
     }
}
