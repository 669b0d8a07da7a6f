using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// A gummy candy the player drags into the mould. Let go over colForDrop, it stays there under
/// parent and is finished; let go anywhere else, it goes back to dropPos.
/// </summary>
[RequireComponent(typeof(UGUIDrag))]
public class gummy : MonoBehaviour
{
    public Transform parent;
    public BoxCollider2D colForDrop;
    public Vector3 dropPos;
    public bool isFinished = false;

    void Start()
    {
        GetComponent<UGUIDrag>().OnEndDragAction += OnDrop;
    }

    private void OnDrop(UGUIDrag drag, PointerEventData eventData)
    {
        if (colForDrop.OverlapPoint(transform.position))
        {
            drag.enabled = false;
            transform.SetParent(parent);
            isFinished = true;
        }
        else
        {
            transform.DOMove(dropPos, 0.5f);
        }
    }
}
