/*
 * Handles pointer down, up and exit on a UI element. An accepted press scales the element along a
 * shared curve and turns its colour targets on. Release scales it back, reloads the parent
 * ButtonGroup with this button selected, and then runs an optional sprite animation, a sound
 * effect and the registered up actions. IsReady blocks new presses while such a chain runs, and
 * each branch of the chain sets it back to true. touched records that a press was accepted, so the
 * matching release fires. allowActive and IsActived pick the resting colour.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//
// 汎用ボタンコンポーネント
//

//boolで何かしたい場合は、clickGameObjectColorList/clickTextColorListに格納された、GameObject、Textコンポーネントを取得してそれぞれの場所でやる

public class CommonButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
	[SerializeField]
	public List<UIColorObject> clickGameObjectColorList;
	[SerializeField]
	public List<UIColorObject> clickTextColorList;
	[HideInInspector]
	public bool ControlByGroup = false;
    [HideInInspector]
	public bool IsReady = true; // ボタン使用可能時のフラグ
	/// <summary>
	/// Only the scale-up coroutine is held here, so a new press can stop it. Scale-down coroutines
	/// are not tracked.
	/// </summary>
	private Coroutine tweenInCo;
	public bool ParentControlOnly = false; // すべての子ボタンをコントロールする

	/// <summary>
	/// This is set on an accepted press when there is no down action or there is an up action.
	/// Release runs the up chain only while it is set.
	/// </summary>
	private bool touched;
	private ButtonAnimation btnAnim;

	/// <summary>
	/// ボタンid
	/// </summary>
	public Action pointerUpAction;
	/// <summary>
	/// ボタンid レイ取り出し
	/// </summary>
	public Action pointerUpAction_force;
	/// <summary>
	/// ボタンid ブリンク前
	/// </summary>
	public Action beforeBlinkAction;
	/// <summary>
	/// ボタンid アップ後
	/// </summary>
	public Action afterUpAction;
	/// <summary>
	/// ボタンid アップ前
	/// </summary>
	public Action beforeUpAction;
	/// <summary>
	/// 変数1
	/// </summary>
	[HideInInspector]
	public int value1;
	/// <summary>
	/// 変数2
	/// </summary>
	[HideInInspector]
	public int value2;
	/// <summary>
	/// 変数3
	/// </summary>
	[HideInInspector]
	public int value3;
	/// <summary>
	/// ボタンid DOWN
	/// </summary>
	public Action pointerDownAction;
	/// <summary>
	/// ボタンid EXIT
	/// </summary>
	public Action pointerExitAction;
	/// <summary>
	/// ボタン有効
	/// </summary>
	[HideInInspector]
	public bool allowActive = false;

	/// <summary>
	/// アクティブステータス
	/// </summary>
	[HideInInspector]
	public bool IsActived = false;

	/// <summary>
	/// アニメーションを止める
	/// </summary>
	[SerializeField]
	public bool NoAnim = false;

	/// <summary>
	/// ボタンドガループコントロール
	/// </summary>
	public bool isClick_buttonGroup = false;
	/// <summary>
	/// null means no animated colour change has happened yet, so the first OnColor or OffColor
	/// always runs. true and false let repeated calls return early.
	/// </summary>
	protected bool? IsOn = null;

	public float animTime = 0.2f; // アニメ速度

	// global.dataのanimationCurve
	private float timeToLerp; // アニメ速度
	private float toScale; // target scale
	private AnimationCurve curve; // アニメーションカーブ

	private Coroutine blinkCo;

	/// <summary>
	/// 次クリック可能までのタイム
	/// </summary>
	[HideInInspector]
	public float AllowNextClick = 0.2f;



    /// <summary>
    /// 現在のボタンアニメ状態です
    /// </summary>
	public bool IsBtnAnimationOn
	{
		get
		{
			// This needs a ButtonAnimation on the same object; otherwise btnAnim is null here.
			return btnAnim.isClick;
		}
	}

	// shard data を読む
	void OnEnable()
	{
		// The curve settings are read again on each enable, so changes to the shared data take
		// effect the next time the button is enabled.
		timeToLerp = LocalData.Instance.commonData.commonButtonCurveTime;
		toScale = LocalData.Instance.commonData.commonButtonCurveToScale;
		curve = LocalData.Instance.commonData.commonButtonCurve;
	}

	private void Awake()
	{
		// animation script get
		btnAnim = transform.GetComponent<ButtonAnimation>();
		// A button outside a group starts with every colour target forced off. Group members get
		// their colours from ButtonGroup instead.
		if (!ControlByGroup)
		{
			ForceOffColor();
		}
	}

	void OnDisable()
	{
		// Only a button left on is reset when disabled, so it comes back off and at normal size.
		if (IsOn != null && (bool)IsOn)
		{
			IsOn = null;
			ForceOffColor();
			ResetSize();
		}
	}
	/// <summary>
	/// オフ色強制
	/// </summary>
	public virtual bool ForceOffColor()
	{
		// The forced variants act on every target that has a GameObject, even inactive ones. They
		// ignore IsOn and always return false.
		clickGameObjectColorList.Where(x => x.gameObject != null).ToList().ForEach(y =>
		{
			y.ForceGameObjectOff();
		});

		clickTextColorList.Where(x => x.gameObject != null).ToList().ForEach(y =>
		{
			y.ForceTextOff();
		});

		return false;
	}
	/// <summary>
	/// オン色強制
	/// </summary>
	public virtual bool ForceOnColor()
	{
		clickGameObjectColorList.Where(x => x.gameObject != null).ToList().ForEach(y =>
		{
			y.ForceGameObjectOn();
		});

		clickTextColorList.Where(x => x.gameObject != null).ToList().ForEach(y =>
		{
			y.ForceTextOn();
		});

		return false;
	}
	/// <summary>
	/// オフ
	/// </summary>
	public virtual bool OffColor()
	{
		// Returns true when the button is already off and skips the fade. Otherwise only targets
		// active in the hierarchy fade, over animTime seconds.
		if (IsOn != null && !(bool)IsOn)
		{
			return true;
		}

		clickGameObjectColorList.Where(x => x.gameObject != null && x.gameObject.activeInHierarchy).ToList().ForEach(y =>
		{
			y.GameObjectOff(animTime);
		});

		clickTextColorList.Where(x => x.gameObject != null && x.gameObject.activeInHierarchy).ToList().ForEach(y =>
		{
			y.TextOff(animTime);
		});

		IsOn = false;

		return false;
	}
	/// <summary>
	/// オン
	/// </summary>
	public virtual bool OnColor()
	{
		// Returns true when the button is already on. Otherwise active targets fade in over
		// animTime seconds and IsOn is recorded.
		if (IsOn != null && (bool)IsOn)
		{
			return true;
		}

		clickGameObjectColorList.Where(x => x.gameObject != null && x.gameObject.activeInHierarchy).ToList().ForEach(y =>
		{
			y.GameObjectOn(animTime);
		});

		clickTextColorList.Where(x => x.gameObject != null && x.gameObject.activeInHierarchy).ToList().ForEach(y =>
		{
			y.TextOn(animTime);
		});

		IsOn = true;

		return false;
	}
	/// <summary>
	/// 全て点滅
	/// </summary>
	public virtual IEnumerator BlinkColor()
	{
		clickGameObjectColorList.Where(x => x.gameObject != null).ToList().ForEach(y =>
		{
			y.Blink<Image>();
		});

		clickTextColorList.Where(x => x.gameObject != null).ToList().ForEach(y =>
		{
			y.Blink<TextMeshProUGUI>();
		});

		// Finishes only when no target still reports processing, so code after the yield sees the
		// blink done.
		yield return new WaitUntil(() =>
		   !clickGameObjectColorList.Where(x => x.gameObject != null && x.processing).Any()
		   && !clickTextColorList.Where(x => x.gameObject != null && x.processing).Any());
	}

	/// <summary>
	/// ActionをNullに戻す
	/// </summary>
	public void ResetAction()
	{
		// beforeBlinkAction and pointerExitAction are not cleared here. touched and IsReady are
		// reset so the button accepts the next press.
		pointerUpAction = null;
		pointerDownAction = null;
		pointerUpAction_force = null;
		afterUpAction = null;
        beforeUpAction = null;

        touched = false;
        IsReady = true;

    }

    static float globalDelayTime = 0;

    /// <summary>
    ///  pressing 中に 次クリック可能になるまでの時間を延長させます デフォルトは 2秒
    /// </summary>
    public static void Delay(float time = 2)
    {
        // This is shared by every CommonButton: Delay(2) called at time 10 blocks all presses
        // until Time.time reaches 12.
        globalDelayTime = Time.time + time;
    }


    // ボタンDown時の処理
	public void OnPointerDown(PointerEventData eventData)
	{
		if (touched)
		{
			touched = false;
		}

		// The press is ignored while a chain is running, or before either time gate has passed.
		if (touched || !IsReady || Time.time < AllowNextClick || Time.time < globalDelayTime)
		{
			return;
		}
        if (!NoAnim)
		{
			// アニメーション処理
			TweenAnimation(true, () =>
			{
				if (pointerDownAction != null)
				{
					DoDownAction();
				}
			});
		}
		else
		{
			if (pointerDownAction != null)
			{
				DoDownAction();
			}
		}

		// A button with only a down action does not set touched, so its release does nothing. A
		// button with an up action is set.
		if (pointerDownAction == null || pointerUpAction != null) // ボタンクリック続行可能
		{
			touched = true;
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
        if (!IsReady)
        {
            return;
        }
        // The forced up action runs on every release while the button is ready, whether or not the
        // press was accepted.
        if (pointerUpAction_force != null)
		{
			pointerUpAction_force();
		}

		if (touched)
		{
			DoUpAction();
		}
		else // ボタンドアニメを戻す
		{
			if (touched && !NoAnim)
			{
				TweenAnimation(false, () =>
				{
                    ReloadButtonGroup();
				});
			}
			touched = false;
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (pointerExitAction != null)
		{
			pointerExitAction();
		}

		// Leaving after an accepted press cancels the click. The button scales back, the group
		// reloads and the resting colour returns, and clearing touched makes the later release do
		// nothing.
		if (!touched || !IsReady)
		{
			return;
		}

        if (!NoAnim)
		{
			TweenAnimation(false, () =>
			{
                ReloadButtonGroup();
			});
        }
        ReInitClickColor();
        touched = false;
	}

	public void ReInitClickColor(bool force = false)
	{
		// Does nothing unless allowActive is set. IsActived then picks on or off, and force picks
		// instant over animated.
		if (allowActive)
		{
			if (IsActived)
			{
				if (force)
				{
					ForceOnColor();
				}
				else
				{
					OnColor();
				}
			}
			else
			{
				if (force)
				{
					ForceOffColor();
				}
				else
				{
					OffColor();
				}
			}
		}
	}

	void ReloadButtonGroup(CommonButton ev = null)
	{
		// The button must have a parent transform. Passing this as ev clears the selection of the
		// other buttons in the group.
		var grp = transform.parent.GetComponent<ButtonGroup>();
		if (grp != null)
		{
			grp.ReloadButtonGroup(ev);
		}

		ReInitClickColor();
	}

	void DoUpAction()
	{
		// Blocks further presses until the chain below sets IsReady back to true in each of its
		// branches.
		IsReady = false;
		isClick_buttonGroup = true;

		TweenAnimation(false, () =>
		{
			ReloadButtonGroup(this);
		    
			if (!NoAnim)
			{
                // アニメーション処理
                if (btnAnim != null)
				{
                    // The sound, beforeUpAction, pointerUpAction and afterUpAction run only after
                    // the sprite animation completes.
                    btnAnim.StartAnimation(() =>
					{
						if (pointerUpAction != null)
						{
							// se
							if (MonoSingleton<Sound>.Instance && MonoSingleton<Sound>.Instance.IsInitSound)
							{
								MonoSingleton<Sound>.Instance.PlaySe(clickSoundValue);
							}
                            if (beforeUpAction != null)
                            {
                                beforeUpAction();
                            }
                            pointerUpAction();

							if (afterUpAction != null)
							{
								afterUpAction();
							}

							ReInitClickColor();
						}
                        IsReady = true;
					});
				}
				else
				{
					if (pointerUpAction != null)
					{
						// se
						if (MonoSingleton<Sound>.Instance && MonoSingleton<Sound>.Instance.IsInitSound)
						{
							MonoSingleton<Sound>.Instance.PlaySe(clickSoundValue);
						}
                        if (beforeUpAction != null)
                        {
                            beforeUpAction();
                        }
                        pointerUpAction();
						
						if (afterUpAction != null)
						{
							afterUpAction();
						}

						IsReady = true;
                    }
					else
					{
						IsReady = true;
                    }
				}
			}
			else
			{
				// アニメーション処理
				if (pointerUpAction != null)
				{
					// se
					if (MonoSingleton<Sound>.Instance && MonoSingleton<Sound>.Instance.IsInitSound)
					{
						MonoSingleton<Sound>.Instance.PlaySe(clickSoundValue);
					}
                    if (beforeUpAction != null)
                    {
                        beforeUpAction();
                    }
                    pointerUpAction();

					if (afterUpAction != null)
					{
						afterUpAction();
					}
                }
				IsReady = true;
			}
            
            // These run as soon as the branch above returns. When the sprite animation path is
            // taken, touched is therefore cleared and the colour reset before the up action runs.
            touched = false;
			ReInitClickColor();

		}
		);
	}
	/// <summary>
	/// 色点滅する アクションする
	/// </summary>
	public void pointerUpActionWithBlink( bool partialProcess = false )
	{
		// While a blink is running, further calls are ignored completely, including
		// beforeBlinkAction.
		if (blinkCo != null)
		{
			return;
		}
		if (beforeBlinkAction != null)
		{
			beforeBlinkAction();
		}
		if (pointerUpAction != null)
		{
            // With partialProcess the action runs at once, alongside the blink; otherwise it waits
            // for the blink to finish.
            if (partialProcess) {
                blinkCo = StartCoroutine(Blink());
                pointerUpAction();
            } else {
                blinkCo = StartCoroutine(Blink(() =>
			    {
				        pointerUpAction();
                }));
            }
		}
	}

	IEnumerator Blink( Action callback = null )
	{
		yield return BlinkColor();
		if (callback != null)
		{
			callback();
		}
		// Cleared after the callback so the next call can blink again.
		blinkCo = null;
	}

	void DoDownAction()
	{
		if (pointerDownAction == null)
		{
			return;
		}

		IsReady = false;
		isClick_buttonGroup = true;

		// Unlike the up chain, with animation the down action runs before the sprite animation,
		// and IsReady returns only when that animation ends.
		TweenAnimation(false, () =>
		{
			ReloadButtonGroup(this);

			if (!NoAnim)
			{
				if (pointerDownAction != null)
				{
					pointerDownAction();
				}
                // アニメーション処理
                if (btnAnim != null)
				{
					btnAnim.StartAnimation(() =>
					{
						IsReady = true;
					});
				}
				else
				{
					IsReady = true;
				}
			}
			else
			{
				// アニメーション処理
				if (pointerDownAction != null)
				{
					pointerDownAction();
				}

				IsReady = true;
			}

			touched = false;
		}
		);
	}
    /// <summary>
    /// ボタンアニメ 再生
    /// </summary>
    public void TweenAnimation(bool isTweenIn, Action callback = null) {
        // Unity's overloaded null check makes calls on a destroyed button do nothing.
        if (null != this) {
            if (NoAnim) {
                if (callback != null) {
                    callback();
                }

                return;
            }

            // Stopping a running scale-up also drops its callback, so a newer tween replaces the
            // older one.
            if (tweenInCo != null) {
                StopCoroutine(tweenInCo);
                tweenInCo = null;
            }

            if (isTweenIn) {
                tweenInCo = StartCoroutine(DoTweenInByCurve(callback));
            }
            else {
                // This coroutine is not stored in tweenInCo, so later TweenAnimation calls do not
                // stop it.
                StartCoroutine(DoTweenOutByCurve(callback));
            }
        }
    }

    IEnumerator DoTweenInByCurve( Action callback = null ) {
        if (gameObject == null) {
            yield break;
        }

        OnColor();
        float t = 0;

        Vector3 targetV = new Vector3(toScale, toScale, 1);
        Vector3 baseV = Vector3.one;
        // Uses unscaled time, so it also runs while Time.timeScale is 0. With timeToLerp 0.1 and
        // toScale 0.9, at t = 0.05 the scale is LerpUnclamped(1, 0.9, curve(0.5)). LerpUnclamped
        // lets curve values outside 0..1 overshoot. A timeToLerp of 0 skips the loop.
        while (t < timeToLerp ) {
            t += Time.unscaledDeltaTime;
            if (gameObject == null) {
                yield break;
            }

            transform.localScale = Vector3.LerpUnclamped(baseV, targetV, curve.Evaluate(t / timeToLerp));

            yield return null;
        }

        // Snaps to the target even when the curve does not end at 1.
        transform.localScale = targetV;

        if (callback != null) {
            callback();
        }
        tweenInCo = null;
    }

    IEnumerator DoTweenOutByCurve( Action callback = null ) {
        if (gameObject == null) {
            yield break;
        }

        // The colour switches off and the callback fires at once, before the 0.1 s shrink back to
        // 1.
        OffColor();

        if (callback != null) {
            callback();
        }

        if (null == this) {
            yield break;
        }

        float t = 0;
        Vector3 baseV = transform.localScale;
        Vector3 targetV = Vector3.one;
        while (t < 0.1f) {
            t += Time.unscaledDeltaTime;
            if (gameObject == null) {
                yield break;
            }

            // Linear easing: starting from 0.9, after 0.05 s the scale is 0.95.
            transform.localScale = Vector3.Lerp(baseV, targetV, t / 0.1f);
            yield return null;
        }

        transform.localScale = targetV;
    }

    /// <summary>
    /// サイズをリセットする
    /// </summary>
    public void ResetSize()
	{
		Vector3 v = Vector3.one;
		transform.localScale = v;
	}

	GlobalEnum.SE_UI? clickSoundValue_;

	/// <summary>
	/// SE番号
	/// </summary>
	[SerializeField]
	string clickSound = "ui_select";
	GlobalEnum.SE_UI clickSoundValue
	{
		get
		{
			if (!clickSoundValue_.HasValue)
			{
				// Parsed once and cached. Matching ignores case, and an empty name gives NONE. A
				// name missing from the enum makes Enum.Parse throw on first access.
				clickSoundValue_ = !string.IsNullOrEmpty(clickSound) ? (GlobalEnum.SE_UI)System.Enum.Parse(typeof(GlobalEnum.SE_UI), clickSound, true) : GlobalEnum.SE_UI.NONE;
			}

			return clickSoundValue_.Value;
		}
	}
}
