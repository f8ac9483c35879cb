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
    private bool isSePlayed;
    [HideInInspector]
    public bool isDragging;
    public bool noDeath;
    public bool isGlue;
    private Rigidbody2D body;
    void Start()
    {
        // ProcessMonster uses this body, so Start must have run first.
        body = gameObject.GetComponent<Rigidbody2D>();
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (!isSePlayed)
        {
            isSePlayed = true;
            MonoSingleton<Sound>.Instance.PlaySe(dropSound, 1f, 0, 1f);
        }
    }
    public void ProcessMonster()
    {
        if (isGlue)
        {
            body.constraints = RigidbodyConstraints2D.FreezePosition;
            body.freezeRotation = true;
        }
    }
}
