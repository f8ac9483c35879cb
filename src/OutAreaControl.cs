/*
 * Trigger zone that opens the game-over menu when a piece tagged stackobj or dragobj without
 * noDeath enters.
 */
using UnityEngine;

public class OutAreaControl : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "stackobj" || other.gameObject.tag == "dragobj")
        {
             if (!other.gameObject.GetComponent<Monster>().noDeath){
                UI_GameOver.OpenMenu();
            }
        }
    }
}
