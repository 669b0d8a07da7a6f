using UnityEngine;

/// <summary>
/// The type of the level lock's touch action field; nothing calls into it.
/// </summary>
public class BtnTouchAction : MonoBehaviour
{
}
