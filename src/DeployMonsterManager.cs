/*
 * Runs a round of stacking. ResetGame auto-drops three pieces, and once all are settled it
 * prepares a hidden next piece with NextMonster. DeployMonster then hands that piece to DragDrop,
 * whose DelaySet calls NextMonster again after the piece comes to rest. An ice counter rises by
 * one per deploy up to maxCount and is spent in chunks of maxCount to pin a piece. The pile height
 * is sampled lazily whenever CurrentHeight is read, and a new best score is saved at that point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;

public class DeployMonsterManager : MonoSingleton<DeployMonsterManager>
{
    /// <summary>
    /// True while a prepared piece may be deployed; DeployMonster, ResetGame and DragDrop's
    /// DelaySet clear it, and NextMonster sets it again.
    /// </summary>
    public bool isDeploAble;
    /// <summary>
    /// Set by NextMonster and cleared by DeployMonster or after one sample, so the height is
    /// measured once per settled placement and not while a piece is dragged.
    /// </summary>
    private bool needCalHeight;
    private GameObject ice;
    private UnityEngine.UI.Image icecount;
    private TMPro.TextMeshProUGUI icetext;
    private bool playHighScoreSe;

    List<Monster> monsterList = new List<Monster>();

    #region Properties

    public float CurrentHeight => GetCurrentHeight();
    /// <summary>
    /// Two points per unit of best height, truncated: a best height of 3.7 gives 7.
    /// </summary>
    public int CurrentScore => (int)(MaxHeight_ * 2);
    /// <summary>
    /// Four units above the pile, never below 7: height 2 gives 7, and height 5 gives 9.
    /// </summary>
    public float CameraHeight => CurrentHeight + 4 < 7 ? 7 : CurrentHeight + 4;
    public int CurrentStack => CurrentStack_;

    #endregion

    #region Private By Design

    private float Height_;
    private float MaxHeight_;
    public UnityEngine.UI.Image btnImg;
    private CommonButton iceplus;
    /// <summary>
    /// Ice needed to pin one piece, and also the cap that ordinary deploys can reach.
    /// </summary>
    private float maxCount = 6;
    #endregion

    #region Private

    public GameObject mon001;
    public DragDrop dg;

    private int_ iceCount;
    private int CurrentStack_;

    private List<MonsterData.MonsterDatabase> monData;

    #endregion

    private Monster NextDrop;

    private float nextCal;

    void Start()
    {
        btnImg = MonoSingleton<UI_Manager>.Instance.gameObject.Parts().Get<UnityEngine.UI.Image>("deploy_btn");
        iceplus = MonoSingleton<UI_Manager>.Instance.gameObject.Parts().Get<CommonButton>("iceplus");
        icetext = MonoSingleton<UI_Manager>.Instance.gameObject.Parts().Get<TMPro.TextMeshProUGUI>("icetext");
        ice = MonoSingleton<UI_Manager>.Instance.gameObject.Parts().Get("ice");
        icecount = MonoSingleton<UI_Manager>.Instance.gameObject.Parts().Get<UnityEngine.UI.Image>("icecount");
        MonoSingleton<UI_Manager>.Instance.gameObject.Parts().Get<CommonButton>("deploy_btn").pointerDownAction = DeployMonster;
        monData = MonoSingleton<LocalData>.Instance.monsterData.monsterList.ToList();
        // Ice button: after the alert's first action and a finished ad, adds maxCount * 10 (60)
        // ice, which is ten pins.
        iceplus.pointerUpAction = () =>
        {
            MonoSingleton<GlobalUi>.Instance.ShowAlert(ExClass.Text(GlobalEnum.TextKey.ads_alert), string.Empty,
                () =>
                {
                    MonoSingleton<AdsManager>.Instance.ShowAds(
                        () =>
                        {
                            iceCount = (int)iceCount + (int)maxCount * 10;
                            SetCountText();
                        });
                },
                () =>
                {

                });
        };
        ResetGame();
    }
    public void ResetGame()
    {
        (monsterList.Count()).For(x =>
        {
            Destroy(monsterList[x].gameObject);
            monsterList[x] = null;
        });
        monsterList.Clear();
        playHighScoreSe = false;
        isDeploAble = false;
        Height_ = 0;
        MaxHeight_ = 0;
        iceCount = 0;
        CurrentStack_ = 0;
        SetCountText();
        // The callback runs only after all three pieces are tagged stackobj, so the first playable
        // piece appears on a settled pile.
        StartCoroutine(AutoDeployMonster(3, () =>
        {
            NextMonster();
            UI_GameStatusMenu.OpenMenu();
        }));
    }
    public void NextMonster()
    {
        needCalHeight = true;
        // Shuffling makes the first entry that passes its appearRate check vary between calls; if
        // none passes, NextDrop and isDeploAble keep their old values.
        monData = monData.Shuffle().ToList();
        for (int i = 0; i < monData.Count(); i++)
        {
            if (monData[i].appearRate.IsPercentPass(100))
            {
                var currentMonster = Instantiate(monData[i].monster);
                var currentScale = ExClass.Random(monData[i].scaleTo, monData[i].scale);
                currentMonster.gameObject.SetActive(false);
                currentMonster.transform.SetParent(transform);
                currentMonster.dropSound = monData[i].dropSound;
                currentMonster.transform.localScale = new Vector3(currentScale, currentScale, 1);
                btnImg.gameObject.SetActive(true);
                btnImg.sprite = currentMonster.GetComponent<SpriteRenderer>().sprite;

                // A full charge is spent on this piece: with 7 ice, 6 are taken, leaving 1, and
                // the piece becomes glue; the blue button tint marks it.
                if ((int)iceCount >= maxCount)
                {
                    iceCount = (int)iceCount - (int)maxCount;
                    btnImg.color = new Color(0, 0, 1);
                    currentMonster.gameObject.GetComponent<Monster>().isGlue = true;
                    ice.gameObject.SetActive(true);
                }
                else
                {
                    btnImg.color = Color.white;
                    ice.gameObject.SetActive(false);
                }

                NextDrop = currentMonster;
                // When the check passes, a half turn about y mirrors the sprite.
                if (50.IsPercentPass(100))
                {
                    NextDrop.transform.Rotate(new Vector3(0, 180, 0));
                }

                isDeploAble = true;
                break;
            }
        }
    }

    public void DeployMonster()
    {
        // NextMonster must have prepared NextDrop first; this flag stops a second deploy before
        // DelaySet finishes.
        if (!isDeploAble)
        {
            return;
        }
        isDeploAble = false;
        btnImg.gameObject.SetActive(false);
        NextDrop.gameObject.SetActive(true);
        needCalHeight = false;
        var m = NextDrop.GetComponent<Rigidbody2D>();

        NextDrop.transform.SetParent(transform);

        var k = m.GetComponent<Monster>();

        if (k.isGlue)
        {
            k.GetComponent<SpriteRenderer>().color = new Color(0, 0, 1);
        }


        // Each deploy adds one ice only while below the cap, so stock granted by an ad is not
        // raised further.
        if ((int)iceCount < maxCount)
        {
            iceCount = (int)iceCount + 1;
        }
        SetCountText();
        // DragDrop snaps the piece under the pointer and drags it until release.
        dg.SetHitTarget(m);
        monsterList.Add(k);
    }
    /// <summary>
    /// Drops pieces one at a time at their base scale, each settling before the next spawns, then
    /// waits until every tracked piece is tagged stackobj.
    /// </summary>
    IEnumerator AutoDeployMonster(int count = 1, System.Action callback = null)
    {
        for (int i = 0; i < count; i++)
        {
            var index = ExClass.RandomBetweenMeFrom0(monData.Count());
            var gen = Instantiate(monData[index].monster);
            gen.transform.SetParent(transform);
            gen.gameObject.SetActive(true);
            gen.dropSound = monData[index].dropSound;
            gen.transform.localScale = new Vector3(
                monData[index].scale,
                monData[index].scale,
                1
                );
            var m = gen.GetComponent<Rigidbody2D>();
            yield return dg.DirectDropCore(m);
            monsterList.Add(gen.GetComponent<Monster>());
        }
        yield return new WaitUntil(() =>
            !monsterList.Where(x => x.gameObject.tag != "stackobj").Any()
        );

        callback?.Invoke();
    }
    void SetCountText()
    {
        // With 66 ice, a is 11 and the ring is full, since fillAmount caps at 1; the number only
        // shows from 12 ice upward.
        int a = (int)((int)iceCount / maxCount);
        icecount.fillAmount = (int)iceCount / maxCount;
        icetext.gameObject.SetActive(a > 1);
        if (a > 1)
        {
            icetext.text = a.ToString();
        }
    }
    private float GetCurrentHeight()
    {
        // Samples at most once per 0.2 seconds and only while needCalHeight is set; sampling
        // clears the flag.
        if (Time.time > nextCal && needCalHeight)
        {
            needCalHeight = false;
            nextCal = Time.time + 0.2f;
            if (monsterList.Any())
            {
                CurrentStack_ = monsterList.Count();
                var k = monsterList.Where(x => x != null && x.tag.Equals("stackobj"));
                if (k.Any())
                {
                    // Height is the highest pivot y among settled pieces; a piece that is still
                    // being placed is ignored.
                    Height_ = k.OrderByDescending(x => x.transform.position.y).FirstOrDefault().transform.position.y;
                }
            }
            if (Height_ < 0)
            {
                Height_ = 0;
            }
            // MaxHeight_ only grows, so the score never drops when the pile sinks.
            if (MaxHeight_ < Height_)
            {
                MaxHeight_ = Height_;
            }
        }

        // Runs on every read; after saving, maxScore equals CurrentScore, so the save repeats only
        // when the score rises again.
        if (CurrentScore > MonoSingleton<PlayingDataSaveManager>.Instance.pData.maxScore)
        {
            if (!playHighScoreSe)
            {
                playHighScoreSe = true;
                MonoSingleton<Sound>.Instance.PlaySe(GlobalEnum.SE_GAME.playerlevelup, 1, 0);
            }
            MonoSingleton<PlayingDataSaveManager>.Instance.pData.maxScore = CurrentScore;
            MonoSingleton<PlayingDataSaveManager>.Instance.Save();
        }

        return Height_;
    }
}
