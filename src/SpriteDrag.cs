using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A world sprite the player drags: a press on its collider takes it, it follows the pointer while
/// held and is let go on release or by OnStopDrag. With releaseAutoBack it then goes back to where
/// the drag began. triggerPos is the point the views test against their colliders; while disabled
/// it neither drags nor reports dragging.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class SpriteDrag : MonoBehaviour
{
    public enum DragBackEffect
    {
        Immediately,
        TweenPosition,
    }

    public Camera rayCastCamera;
    public Transform triggerPos;
    public bool releaseAutoBack = false;
    public DragBackEffect backEffect = DragBackEffect.Immediately;
    public bool isDragging;

    public Action<SpriteDrag> OnBeginDragAction;
    public Action<SpriteDrag> OnDragAction;
    public Action<SpriteDrag> OnEndDragAction;

    private Vector3 _offset;
    private Vector3 _startPos;

    void Awake()
    {
        if (rayCastCamera == null)
            rayCastCamera = Camera.main;
    }

    void Update()
    {
        Vector3 pointer = rayCastCamera.ScreenToWorldPoint(Input.mousePosition);
        pointer.z = transform.position.z;
        if (!isDragging)
        {
            if (Input.GetMouseButtonDown(0) && GetComponent<Collider2D>().OverlapPoint(pointer))
            {
                isDragging = true;
                _startPos = transform.position;
                _offset = transform.position - pointer;
                if (OnBeginDragAction != null)
                    OnBeginDragAction(this);
            }
        }
        else if (Input.GetMouseButton(0))
        {
            MoveTo(pointer + _offset);
            if (OnDragAction != null)
                OnDragAction(this);
        }
        else
        {
            OnStopDrag();
        }
    }

    protected virtual void MoveTo(Vector3 pos)
    {
        transform.position = pos;
    }

    public void OnStopDrag()
    {
        if (!isDragging)
            return;
        isDragging = false;
        if (OnEndDragAction != null)
            OnEndDragAction(this);
        if (releaseAutoBack)
        {
            if (backEffect == DragBackEffect.TweenPosition)
                transform.DOMove(_startPos, 0.3f);
            else
                transform.position = _startPos;
        }
    }

    void OnDisable()
    {
        isDragging = false;
    }
}
