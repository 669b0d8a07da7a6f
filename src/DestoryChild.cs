using UnityEngine;

public class DestoryChild : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Destroy is deferred until the end of the frame, so childCount stays stable while this loop
    /// runs.
    /// </summary>
    public void OnDestroy()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
