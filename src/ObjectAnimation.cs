/*
 * Tweens its own scale, rotation, local position, CanvasGroup alpha and Image fill by sampling
 * designer curves over AnimationTime. It runs either as a timed coroutine or as an instant jump to
 * the start or end pose. Awake and Start record the starting pose, which acts as the origin for
 * rotation and movement and as the reset value for ReInit. A group player calls Play, On, Off or
 * ForceOff and polls IsProcessing to see when the work is done. Forward and Backward change the
 * speed of a running play through fields that DoPlay reads every frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ObjectAnimation : MonoBehaviour, IUIPlayableObject
{
    [SerializeField]
    private bool DontWaitForMe;

    [SerializeField]
    private bool LoopOn;

    [SerializeField]
    private float delay;

    [SerializeField]
    private bool autoStartAni;

    [SerializeField] private float AnimationTime = 1.0f;

    [SerializeField] private AnimationCurve scale;
    [SerializeField] private bool DoScale;

    [SerializeField] private bool ScaleX = true;
    [SerializeField] private bool ScaleY = true;

    [SerializeField] private AnimationCurve fade;
    [SerializeField] private bool DoFade;

    [SerializeField] private AnimationCurve imgFill;
    [SerializeField] private bool DoImgFill;

    [SerializeField] private AnimationCurve rotateCurve;
    [SerializeField] private bool DoRotate;
    [SerializeField] private Vector3 rotateVector = new Vector3(0, 0, 0);

    [SerializeField] private AnimationCurve translateCurve;
    [SerializeField] private bool DoTranslate;
    [SerializeField] private Vector3 targetVector = new Vector3(0, 0, 0);
    /// <summary>
    /// Absolute end point for movement: the recorded start position plus targetVector.
    /// </summary>
    private Vector3 CalTargetVector;

    private CanvasGroup Cvg_;
    private UnityEngine.UI.Image Img_;

    private float bufferScale = 1.0f;
    private float bufferFade = 1.0f;
    private float bufferFill = 1.0f;

    private Vector3 bufferRotation = Vector3.zero;
    private Vector3 bufferPosition = Vector3.zero;

    private bool directPlaying = false;
    private Coroutine co = null;

    private bool isSetCvG = false;
    private CanvasGroup CvG
    {
        get
        {
            if (!isSetCvG)
            {
                Cvg_ = gameObject.GetComponent<CanvasGroup>();
            }
            return Cvg_;
        }
    }

    private bool isSetImg = false;
    private UnityEngine.UI.Image Img
    {
        get
        {
            if (!isSetImg)
            {
                Img_ = gameObject.GetComponent<UnityEngine.UI.Image>();
            }
            return Img_;
        }
    }

    /// <summary>
    /// Returns the nearest group on an ancestor and skips any group on this same object.
    /// </summary>
    public SpriteSheetGroupPlayer MyFirstSpPlayer()
    {
        // 自身も含んでる可能性が高いのでparentからやる
        if (transform.parent!= null)
        {
            return transform.parent.GetComponentInParent<SpriteSheetGroupPlayer>();
        }
        return null;
    }

    public bool IsProcessing()
    {
        if (DontWaitForMe) { return false; }
        return (directPlaying || (co != null));
    }


    private bool isReady = false;

    /// <summary>
    /// Records the pose again and snaps to curve time 0 before any autoplay, so the start pose
    /// shows first.
    /// </summary>
    private void Start()
    {
        ReInitDefaultValue();
        if (autoStartAni)
        {
            Play();
        }
        isReady = true;
    }

    private void OnEnable()
    {
        if (isReady)
        {
            if (autoStartAni)
            {
                Play();
            }
        }
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        co = null;
    }

    private void Awake()
    {
        SetBuffer();
    }

    // Startの前に強制的にステータスを戻す
    public void ReInitDefaultValue()
    {
        SetBuffer();
        DirectPlay(true);
    }

    private void SetBuffer()
    {
        // Only the x scale is kept, and it is reused for every axis.
        bufferScale = transform.localScale.x;
        if (CvG) { bufferFade = CvG.alpha; }
        if (Img != null) { bufferFill = Img.fillAmount; }
        bufferRotation = transform.eulerAngles;
        bufferPosition = transform.localPosition;
        // Example: a start of (0,0,0) with targetVector (0,100,0) ends at (0,100,0), and a curve
        // value of 0.5 places the object at (0,50,0).
        CalTargetVector = bufferPosition + targetVector;
    }

    public void Play()
    {
        if(co!=null)
        {
            StopCoroutine(co);
        }
        co = StartCoroutine(DoPlay());
    }

    public void ReInit()
    {
        if (DoScale) { transform.localScale = new Vector3(bufferScale, bufferScale, bufferScale); }
        if (DoFade && CvG != null) { CvG.alpha = bufferFade; }
        if (DoImgFill && Img != null) { Img.fillAmount = bufferFill; }
        if (DoRotate) { transform.eulerAngles = bufferRotation; }
        if (DoTranslate) { transform.localPosition = bufferPosition; }
    }

    private IEnumerator DoPlay(bool IsReverse = false)
    {
        // WaitForSeconds follows scaled time, while the loop below runs on unscaled time.
        yield return new WaitForSeconds(delay);
        float timer = 0.0f;
        float s = 0;
        float f = 0;
        float imgf = 0;
        float r = 0;
        float tr = 0;
        while (timer <= AnimationTime)
        {
            if(forceBreak)
            {
                forceBreak = false;
                co = null;
                yield break;
            }

            // After a Forward or Backward call, factor drops by 0.05 each frame; once it reaches
            // -2, normal forward speed returns.
            if(extraControl)
            {
                if(factor > -2.0f) {
                    factor -= 0.05f;
                }
                if(factor <= -2.0f)
                {
                    direction = 1.0f;
                    factor = 1.0f;
                    extraControl = false;
                }
            }

            float t = timer / AnimationTime;
            if (IsReverse) { t = 1.0f - t; }
            if (DoScale) { s = scale.Evaluate(t); transform.localScale = new Vector3(ScaleX ? s:bufferScale, ScaleY ? s: bufferScale, s); }
            if (DoFade) { f = fade.Evaluate(t); CvG.alpha = f; }
            if (DoImgFill) { imgf = imgFill.Evaluate(t); Img.fillAmount = imgf; }
            // Rotation and movement curves are blend weights between the recorded start and the
            // target, not absolute values.
            if (DoRotate) { r = rotateCurve.Evaluate(t); transform.eulerAngles = Vector3.Lerp(bufferRotation, rotateVector, r); }
            if (DoTranslate) { tr = translateCurve.Evaluate(t); transform.localPosition = Vector3.Lerp(bufferPosition, CalTargetVector, tr); }
            // Example: one Backward call sets direction to -1 and factor to 1, so the timer runs
            // back at 0.95 speed on the next frame. It stops after about 20 frames, when factor
            // reaches 0, and runs forward at speed 1 about 40 frames later.
            timer += Time.unscaledDeltaTime * direction * (extraControl ? (factor <= 0.0f ? 0.0f:factor) :1.0f);
            // Running backward holds the timer at the start; the loop ends only when the timer
            // passes AnimationTime.
            if (timer < 0) { timer = 0; }
            yield return null;
        }

        // Lands exactly on the last curve sample, because the final loop frame can stop short of t
        // = 1.
        float t2 = 1.0f;
        if (IsReverse) { t2 = 1.0f - t2; }
        if (DoScale) { s = scale.Evaluate(t2); transform.localScale = new Vector3(ScaleX ? s : bufferScale, ScaleY ? s : bufferScale, s); }
        if (DoFade) { f = fade.Evaluate(t2); CvG.alpha = f; }
        if (DoImgFill) { imgf = imgFill.Evaluate(t2); Img.fillAmount = imgf; }
        if (DoRotate) { transform.eulerAngles = Vector3.Lerp(bufferRotation, rotateVector, rotateCurve.Evaluate(t2)); }
        if (DoTranslate) { transform.localPosition = Vector3.Lerp(bufferPosition, CalTargetVector, translateCurve.Evaluate(t2)); }

        yield return null;

        if (LoopOn)
        {
            yield return DoPlay();
        }

        // Clearing co is what makes IsProcessing return false for plays started by Play.
        co = null;
    }

    /// <summary>
    /// Snaps to the start pose first. A looping object is started without waiting, so On returns at
    /// once; any other object waits for one full forward play.
    /// </summary>
    public IEnumerator On()
    {
        directPlaying = true;
        DirectPlay(true);
        if (LoopOn)
        {
            forceBreak = false;
            StartCoroutine(DoPlay());
        } else
        {
            yield return DoPlay();
        }
        directPlaying = false;

    }

    /// <summary>
    /// Looping plays are stopped through forceBreak, which the loop checks on its next frame; other
    /// objects play the curves back from end to start.
    /// </summary>
    public IEnumerator Off()
    {
        directPlaying = true;
        if (LoopOn)
        {
            forceBreak = true;
        } else
        {
            yield return DoPlay(true);
        }
        directPlaying = false;
    }

    // yield取りたくないときはいわゆる純粋な関数のノリで
    public void On_()
    {
        directPlaying = true;
        DirectPlay();
        directPlaying = false;
    }

    public void Off_()
    {
        directPlaying = true;
        if (LoopOn)
        {
            forceBreak = true;
        }
        else
        {
            DirectPlay(true);
        }
        directPlaying = false;
    }


    public IEnumerator ForceOff()
    {
        directPlaying = true;
        if (LoopOn)
        {
            forceBreak = true;
        }
        else
        {
            DirectPlay(true);
            yield return null;
        }
        directPlaying = false;
    }

    private bool forceBreak = false;
    private bool extraControl = false;
    private float direction = 1.0f;
    private float factor = 1.0f;

    /// <summary>
    /// Repeated calls while already moving backward add 0.1 to factor, up to a limit of 5. The
    /// first call after forward play resets factor to 1, so three calls with no frames between them
    /// give direction -1.2.
    /// </summary>
    public void Backward()
    {
        extraControl = true;
        if (direction < 0)
        {
            factor += 0.1f;
            if (factor > 5.0f) { factor = 5.0f; }
        } else
        {
            factor = 1.0f;
        }

        direction = -1.0f * factor;


    }

    public void Forward()
    {
        extraControl = true;
        if (direction > 0)
        {
            factor += 0.1f;
            if (factor > 5.0f) { factor = 5.0f; }
        }
        else
        {
            factor = 1.0f;
        }

        direction = 1.0f * factor;

    }

    /// <summary>
    /// Applies every curve at t = 1, or at t = 0 when reversed, in a single step; the fade is
    /// skipped if there is no CanvasGroup.
    /// </summary>
    public void DirectPlay(bool IsReverse = false)
    {
        float s = 0;
        float f = 0;
        float imgf = 0;
        float t = 1.0f;
        if (IsReverse) { t = 1.0f - t; }
        if (DoScale) { s = scale.Evaluate(t); transform.localScale = new Vector3(ScaleX ? s : bufferScale, ScaleY ? s : bufferScale, s); }
        if (DoFade && CvG) { f = fade.Evaluate(t); CvG.alpha = f; }
        if (DoImgFill) { imgf = imgFill.Evaluate(t); Img.fillAmount = imgf; }
        if (DoRotate) { transform.eulerAngles = Vector3.Lerp(bufferRotation, rotateVector, rotateCurve.Evaluate(t)); }
        if (DoTranslate) { transform.localPosition = Vector3.Lerp(bufferPosition, CalTargetVector, translateCurve.Evaluate(t)); }
    }
}
