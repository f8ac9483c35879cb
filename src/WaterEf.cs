using UnityEngine;

public class WaterEf : MonoBehaviour
{
    private bool isReady;
    public Renderer rend;
    private float scrollSpeed = 0.1f;
    // Start is called before the first frame update
    void Start()
    {
        rend = GetComponent<Renderer>();
        isReady = true;
    }

    // Update is called once per frame
    public void Update()
    {
        if (!isReady)
        {
            return;
        }

       float offset = Time.time * scrollSpeed;
        rend.material.SetTextureOffset("_MainTex", new Vector2(offset, 0));
    }
}
