/*
 * A stacked piece: it plays its drop sound on its first collision only. Once it settles,
 * ProcessMonster pins it by freezing position and rotation if it carries ice.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;


public class Monster : MonoBehaviour
{
    [HideInInspector]
    public GlobalEnum.SE_ATK dropSound;
    private bool isplaySe;
    [HideInInspector]
    public bool isDragging;
    public bool noDeath;
    public bool isGlue;
    private Rigidbody2D mybody;
    void Start()
    {
        // ProcessMonster uses this body, so Start must have run first.
        mybody = gameObject.GetComponent<Rigidbody2D>();
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (!isplaySe)
        {
            isplaySe = true;
            MonoSingleton<Sound>.Instance.PlaySe(dropSound, 1f, 0, 1f);
        }
    }
    public void ProcessMonster()
    {
        if (isGlue)
        {
            mybody.constraints = RigidbodyConstraints2D.FreezePosition;
            mybody.freezeRotation = true;
        }
    }
}
