/*
 * Destroys its GameObject once the particle system is no longer alive, or after an optional
 * lifetime. It is ticked through CorutineManager's update list while enabled. Reset restores the
 * settings captured in Awake so the object can be reused.
 */
using UnityEngine;

public class ParticleSystemAutoDestroy : MonoBehaviour, IUpdatable
{

    private ParticleSystem ps;
    public float DestroyAfterSec;
    private float mytime = 0.0f;
    private float DestroyAfterSec_;

    private bool isLoop = false;


    private float rad;
    private void Awake()
    {
        // The original lifetime, loop flag and shape radius are kept so Reset can restore them
        // after ForceEnd or other changes.
        DestroyAfterSec_ = DestroyAfterSec;
        ps = GetComponent<ParticleSystem>();
        isLoop = ps.main.loop;
        rad = ps.shape.radius;

    }

    public void Start()
    {
        mytime = 0.0f;
    }

    public void Reset()
    {
        mytime = 0.0f;
        DestroyAfterSec = DestroyAfterSec_;

        var main = ps.main;
        main.loop = isLoop;
        var s = ps.shape;
        s.radius = rad;
    }

    public void ForceEnd()
    {
        var main = ps.main;
        // Turning looping off lets the system run out, so IsAlive later turns false and UpdateMe
        // destroys the object.
        main.loop = false;
    }


    void OnEnable()
    {
        CorutineManager.AddUpdatable(this);
    }
    void OnDisable()
    {
        CorutineManager.RemoveUpdatable(this);
    }

    public void UpdateMe()
    {
        // Zero or less turns the timer off. With 3, the object is destroyed on the first update
        // after 3 s.
        if (DestroyAfterSec > 0.0f)
        {
            mytime += Time.deltaTime;
            if (mytime > DestroyAfterSec)
            {
                Destroy(gameObject);

            }
        }
        // The ps check uses Unity's bool conversion, which is false once the component is
        // destroyed.
        if (ps && !ps.IsAlive())
        {
            Destroy(gameObject);

        }
    }

}
