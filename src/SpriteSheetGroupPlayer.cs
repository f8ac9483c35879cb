/*
 * Collects the playable UI objects beneath it and runs them as one unit: it starts every member,
 * then waits until none reports IsProcessing. Play runs a full show-and-hide cycle with a short
 * canvas fade around it, while On, Off and ForceOff only pass the call on to each member. One
 * coroutine handle makes each public starter cancel the one before it.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

public class SpriteSheetGroupPlayer : MonoBehaviour
{
    [SerializeField]
    private bool privateGroup;

    private List<IUIPlayableObject> spPlayerList;

    [SerializeField]
    private bool InitWithOff;

    private Coroutine co;

    void Awake()
    {
        ReCheckChild();
    }

    private IEnumerator Start()
    {
        if(InitWithOff)
        {
            yield return ForceOff();
        }
    }

    public void ReCheckChild()
    {
        // Keeps a child when it has no owning group, when this group owns it, or when its owner is
        // not private. By default only active children are found.
        spPlayerList = gameObject.GetComponentsInChildren<IUIPlayableObject>().Where(x => !x.MyFirstSpPlayer() || x.MyFirstSpPlayer().gameObject == gameObject || !x.MyFirstSpPlayer().privateGroup).ToList();
    }

    public void Play(Action callback=null)
    {
        if(co!=null)
        {
            StopCoroutine(co);
        }
        co = StartCoroutine(DoPlay(callback));
    }

    private IEnumerator DoPlay(Action callback=null)
    {
        // Expects a CanvasGroup on this object, which is faded in before the members start and
        // faded out after they all finish.
        CanvasGroup cv = this.GetComponent<CanvasGroup>();
        yield return MonoSingleton<UIObjectManager>.Instance.LerpCanvasGroup(cv, 0, 1, 0.05f);
        foreach (var v in spPlayerList)
        {
            v.Play();
        }

        yield return new WaitUntil(() => !spPlayerList.Where(x => x.IsProcessing()).Any());

        yield return MonoSingleton<UIObjectManager>.Instance.LerpCanvasGroup(cv, cv.alpha, 0, 0.1f);

        foreach (var v in spPlayerList)
        {
            v.ReInit();
        }

        if(callback!=null)
        {
            callback();
        }
    }

    public void On_()
    {
        if (co != null)
        {
            StopCoroutine(co);
        }
        co = StartCoroutine(On());
    }

    public void Off_()
    {
        if (co != null)
        {
            StopCoroutine(co);
        }
        co = StartCoroutine(Off());
    }

    public void Terminate()
    {
        if (co != null)
        {
            StopCoroutine(co);
        }
    }

    public IEnumerator On()
    {
        // The list stays null until Awake has run.
        if (spPlayerList == null) { yield break; }
        foreach (var v in spPlayerList)
        {
            // Member coroutines run on this group's object, so stopping co does not stop them.
            StartCoroutine(v.On());
        }

        yield return new WaitUntil(() => !spPlayerList.Where(x => x.IsProcessing()).Any());

    }

    public IEnumerator Off()
    {
        if (spPlayerList == null) { yield break; }
        foreach (var v in spPlayerList)
        {
            StartCoroutine(v.Off());
        }

        yield return new WaitUntil(() => !spPlayerList.Where(x => x.IsProcessing()).Any());
    }

    public IEnumerator ForceOff()
    {
        if (spPlayerList == null) { yield break; }
        foreach (var v in spPlayerList)
        {
            StartCoroutine(v.ForceOff());
        }

        yield return new WaitUntil(() => !spPlayerList.Where(x => x.IsProcessing()).Any());
    }

    /// <summary>
    /// Same as ForceOff, but it does not wait for the members.
    /// </summary>
    public void ForceOff_()
    {
        if (spPlayerList == null) { return; }
        foreach (var v in spPlayerList)
        {
            StartCoroutine(v.ForceOff());
        }
    }
}
