using UnityEngine;

/// <summary>
/// The peeling knife of the skin step. Each stroke the player drags it at least strokeLength world
/// units counts one step of peel.
/// </summary>
[RequireComponent(typeof(SpriteDrag))]
public class Sword : MonoBehaviour
{
    public float strokeLength = 1f;

    private int _step = 0;
    private Vector3 _strokeStart;

    void Start()
    {
        SpriteDrag drag = GetComponent<SpriteDrag>();
        drag.OnBeginDragAction += OnStrokeBegin;
        drag.OnEndDragAction += OnStrokeEnd;
    }

    private void OnStrokeBegin(SpriteDrag drag)
    {
        _strokeStart = transform.position;
    }

    private void OnStrokeEnd(SpriteDrag drag)
    {
        if ((transform.position - _strokeStart).magnitude >= strokeLength)
            _step++;
    }

    public int getStep()
    {
        return _step;
    }
}
