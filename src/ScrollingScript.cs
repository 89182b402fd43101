using UnityEngine;

public class ScrollingScript : MonoBehaviour
{
    public bool isLinkedToCamera;
    public float parallaxFactor;

    float x;

    // Use this for initialization
    void Start()
    {
        x = Camera.main.transform.position.x;
    }

    // Update is called once per frame
    void Update()
    {
        if (isLinkedToCamera)
        {
            // Vector3(x, y) sets z to 0, so the background keeps z 0 whatever the camera's depth.
            transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y);
        }
    }
}
