/*
 * Turns a sprite group toward the main camera and sets each named child sprite's sorting order
 * from camera distance, so nearer objects draw over farther ones and the parts of one object stack
 * in a fixed order. Start caches the camera and renderers, scales "top" sprites randomly, then
 * runs Set once.
 */
using System.Collections.Generic;
using UnityEngine;

public class Lookatcamera : MonoBehaviour
{
    SpriteRenderer[] sprites;
    Camera cam;

    void Start()
    {
        cam = Camera.main;
        sprites = gameObject.GetComponentsInChildren<SpriteRenderer>();
        foreach (var item in sprites)
        {
            if (item.name.Equals("top"))
            {
                // A uniform x and y scale from 1.0 to 1.4 varies each "top" sprite's size while z
                // stays 1.
                float rnd = Random.Range(1.0f, 1.4f);
                item.transform.localScale = new Vector3(rnd, rnd, 1);
            }
        }
        Set();
    }

    static Dictionary<string, int> hh;

    public void Set()
    {
        // Targets the camera position at this object's own height, so LookAt only rotates around
        // the vertical axis and the sprites stay upright.
        var target = new Vector3(cam.transform.position.x, transform.position.y, cam.transform.position.z);
        transform.LookAt(target);
        foreach (var item in sprites)
        {
            switch (item.name)
            {
                case "shadow":
                    // The base order is (200 - distance) * 100; at distance 12.5 it is 18750,
                    // giving shadow 18748, tail 18749, body and down 18750, head and img 18751,
                    // and eye 18752.
                    item.sortingOrder = (int)((200f - Vector3.Distance(cam.transform.position, transform.position)) * 100) - 2;
                    break;
                case "headSprite":
                    item.sortingOrder = (int)((200f - Vector3.Distance(cam.transform.position, transform.position)) * 100) + 1;
                    break;
                case "eye":
                    item.sortingOrder = (int)((200f - Vector3.Distance(cam.transform.position, transform.position)) * 100) + 2;
                    break;
                case "body":
                    item.sortingOrder = (int)((200f - Vector3.Distance(cam.transform.position, transform.position)) * 100);
                    break;
                case "tailSprite":
                    item.sortingOrder = (int)((200f - Vector3.Distance(cam.transform.position, transform.position)) * 100) - 1;
                    break;
                case "img":
                    item.sortingOrder = (int)((200f - Vector3.Distance(cam.transform.position, transform.position)) * 100) + 1;
                    break;
                case "down":
                    item.sortingOrder = (int)((200f - Vector3.Distance(cam.transform.position, transform.position)) * 100);
                    break;
            }
        }
    }
}
