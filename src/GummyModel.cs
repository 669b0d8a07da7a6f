using UnityEngine;
using UnityEngine.UI;

public class GummyModel : MonoBehaviour
{
    public GameObject[] gummies;
    public void Init(int index)
    {
        foreach(GameObject go in gummies)
        {
            // Each call loads "gummycandies/coating" + index. A missing sprite gives null, which
            // clears the override.
            go.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("gummycandies/coating" + index);
        }
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
