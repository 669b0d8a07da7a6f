using UnityEngine;

/// <summary>
/// A sprite drag that moves only up and down.
/// </summary>
public class SpriteDragV : SpriteDrag
{
    protected override void MoveTo(Vector3 pos)
    {
        transform.position = new Vector3(transform.position.x, pos.y, transform.position.z);
    }
}
