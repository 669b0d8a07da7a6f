using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The petals set in the lolly: Init shows the chosen flower, numbered from 1 as the flower
/// picker numbers its pictures.
/// </summary>
[RequireComponent(typeof(Image))]
[RequireComponent(typeof(DynamicAsset))]
public class flowerModel : MonoBehaviour
{
    public void Init(int flowerIndex)
    {
        GetComponent<DynamicAsset>().url = "flower/flower" + flowerIndex + ".png";
        gameObject.SetActive(true);
    }
}
