using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A UI element the player drags: it follows the pointer from where it was taken and stays where it
/// is dropped. triggerPos is the point the views test against their colliders. Views may end a drag
/// themselves with OnEndDrag(null); while disabled it neither drags nor reports dragging.
/// </summary>
[RequireComponent(typeof(Image))]
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Transform triggerPos;
    public bool isDragging;

    public Action<UGUIDrag, PointerEventData> OnBeginDragAction;
    public Action<UGUIDrag, PointerEventData> OnDragAction;
    public Action<UGUIDrag, PointerEventData> OnEndDragAction;

    private Vector3 _offset;

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!enabled)
            return;
        isDragging = true;
        _offset = transform.position - PointerToWorld(eventData.position);
        if (OnBeginDragAction != null)
            OnBeginDragAction(this, eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!isDragging)
            return;
        transform.position = PointerToWorld(eventData.position) + _offset;
        if (OnDragAction != null)
            OnDragAction(this, eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!isDragging)
            return;
        isDragging = false;
        if (OnEndDragAction != null)
            OnEndDragAction(this, eventData);
    }

    void OnDisable()
    {
        isDragging = false;
    }

    private Vector3 PointerToWorld(Vector2 screenPos)
    {
        Vector3 pos = Camera.main.ScreenToWorldPoint(screenPos);
        pos.z = transform.position.z;
        return pos;
    }
}
