/*
 * Moves pieces under the pointer and reports when they come to rest. SetHitTarget snaps a newly
 * deployed piece under the pointer and starts a drag. UpdateMe, called through CorutineManager
 * while the component is enabled, grabs pieces tagged dragobj on press, keeps the dragged piece
 * inside a box, and starts DelaySet on release. DelaySet and DirectDropCore both wait until
 * the body nearly stops, retag it stackobj, zero its motion and call ProcessMonster; only DelaySet
 * then asks DeployMonsterManager for the next piece.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Linq;

public class DragDrop : MonoBehaviour, IUpdatable
{
    /// <summary>
    /// Also serves as the depth when converting the pointer position to world space.
    /// </summary>
    private float monsterDepth = 15f; // z value of monster
    private float maxrange = 5.3f; // maximum allow can drag for left or right

    private Rigidbody2D dragTarget;
    private bool isMouseDragging;
    /// <summary>
    /// Offset from the pointer to the grabbed object, kept so that the object does not jump onto
    /// the pointer.
    /// </summary>
    private Vector3 offsetValue;
    private Vector3 positionOfScreen;
    private Coroutine delaySet;

    private void Start()
    {

    }
    public void SetHitTarget(Rigidbody2D obj)
    {
        obj.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, monsterDepth));
        positionOfScreen = Camera.main.WorldToScreenPoint(obj.transform.position);
        offsetValue = obj.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, positionOfScreen.z));
        dragTarget = obj;
        isMouseDragging = true;
    }

    /// <summary>
    /// Waits a full second first because release zeroes velocity, so the rest check would otherwise
    /// pass at once; then waits until both velocity axes are under 0.1.
    /// </summary>
    IEnumerator DelaySet(Rigidbody2D m)
    {
        MonoSingleton<DeployMonsterManager>.Instance.isDeploAble = false;

        yield return new WaitForSeconds(1f);
        yield return new WaitUntil(() => Mathf.Abs(m.velocity.x) < 0.1 && Mathf.Abs(m.velocity.y) < 0.1);
        m.gameObject.tag = "stackobj";
        m.velocity = Vector2.zero;
        m.angularVelocity = 0;
        m.GetComponent<Monster>().ProcessMonster();


        MonoSingleton<DeployMonsterManager>.Instance.NextMonster();
    }

    void OnEnable()
    {
        CorutineManager.AddUpdatable(this);
    }

    void OnDisable()
    {
        CorutineManager.RemoveUpdatable(this);
    }

    public IEnumerator DirectDropCore(Rigidbody2D m)
    {
        // Spawns 20 units above the pile at an x from ExClass.Random(3f, -3f); the 0.3 second wait
        // gives the piece time to start falling.
        m.transform.position = new Vector3(ExClass.Random(3f, -3f), MonoSingleton<DeployMonsterManager>.Instance.CurrentHeight + 20f, monsterDepth);
        m.velocity = Vector3.zero;
        m.freezeRotation = false;

        yield return new WaitForSeconds(0.3f);
        yield return new WaitUntil(() => Mathf.Abs(m.velocity.x) < 0.1 && Mathf.Abs(m.velocity.y) < 0.1);
        m.gameObject.tag = "stackobj";
        m.velocity = Vector2.zero;
        m.angularVelocity = 0;
        m.GetComponent<Monster>().ProcessMonster();
    }

    public void UpdateMe()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // A miss returns null, so the following release does nothing.
            dragTarget = ReturnClickedObject();
            if (dragTarget != null)
            {
                if (dragTarget.tag == "dragobj")
                {
                    positionOfScreen = Camera.main.WorldToScreenPoint(dragTarget.transform.position);
                    offsetValue = dragTarget.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, positionOfScreen.z));
                    dragTarget.velocity = Vector3.zero;
                    isMouseDragging = true;
                    // A piece grabbed again while it falls drops the wait of its first release, so
                    // the next piece is asked for once.
                    if (delaySet != null)
                    {
                        StopCoroutine(delaySet);
                    }
                }
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            isMouseDragging = false;
            if (dragTarget)
            {
                dragTarget.velocity = Vector3.zero;
                dragTarget.freezeRotation = false;
                delaySet = StartCoroutine(DelaySet(dragTarget));
            }
        }

        if (isMouseDragging)
        {
            if (dragTarget)
            {
                Vector3 currentScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, positionOfScreen.z);
                Vector3 targetpos = Camera.main.ScreenToWorldPoint(currentScreenSpace) + offsetValue;
                // Keeps the held piece at y of at least 4.2 and x within plus or minus 5.3: a
                // pointer at (7, 2) places it at (5.3, 4.2).
                if (targetpos.y < 4.2f)
                {
                    targetpos = new Vector3(targetpos.x, 4.2f, monsterDepth);
                }
                else
                {
                    targetpos = new Vector3(targetpos.x, targetpos.y, monsterDepth);
                }

                if (targetpos.x < -maxrange)
                {
                    targetpos = new Vector3(-maxrange, targetpos.y, monsterDepth);
                }
                else if (targetpos.x > maxrange)
                {
                    targetpos = new Vector3(maxrange, targetpos.y, monsterDepth);
                }
                else
                {
                    targetpos = new Vector3(targetpos.x, targetpos.y, monsterDepth);
                }

                dragTarget.transform.position = targetpos;
                // Zeroing velocity and freezing rotation every frame keeps gravity and collisions
                // from moving the piece while it is held.
                dragTarget.velocity = Vector3.zero;
                dragTarget.freezeRotation = true;
            }
        }

    }
    Rigidbody2D ReturnClickedObject()
    {
        Rigidbody2D target = null;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit2D[] hit = Physics2D.RaycastAll(ray.origin, ray.direction * 10);
        if (hit != null && hit.Any())
        {
            // A default RaycastHit2D has no collider and converts to false, so when nothing tagged
            // dragobj is hit, target stays null.
            var k = hit.Where(xx => xx.collider.gameObject.tag == "dragobj").FirstOrDefault();
            if (k)
            {
                target = k.collider.gameObject.GetComponent<Rigidbody2D>();
            }
        }
        return target;
    }
}
