using UnityEngine;

public class DragLimit : MonoBehaviour
{
    public Transform triggerPos;
    public EdgeCollider2D collider;
    public BoxCollider2D boxCollider;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Logs every frame, so use it only for debugging.
        if (collider.IsTouching(boxCollider))
        {
            Debug.Log("in!!!!");
        }
        else
        {
            Debug.Log("out!");
        }
    }
}
