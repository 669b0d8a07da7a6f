/*
 * Drives the step where a frozen treat is dragged out of its mould onto a plate. Start hooks the
 * drag callbacks and slides the mould into place. During dragging, OnMove watches for the trigger
 * point entering the plate collider, then runs a fixed sequence that settles the treat on the
 * plate, moves the mould away and sets isFinished.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class IceCreamMoveOutView : MonoBehaviour
{
    public UGUIDrag drag;
    public BoxCollider2D colliderForPlate;
    public Transform triggerPos;

    public Transform iceCream;

    public Transform parent;

    public Transform mould;

    public Transform mouldPos;

    public Image[] imgStick;

    public int[] sticks;


    /// <summary>
    /// Set only at the end of the plate sequence in OnMove.
    /// </summary>
    public bool isFinished = false;

    public Transform UI;

    public Button btnNext;
    // Use this for initialization
    void Start()
    {
        drag.OnBeginDragAction += OntouchDown;
        drag.OnDragAction += OnMove;
        drag.OnEndDragAction += moveEnd;
        Init();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        UI.gameObject.SetActive(true);
    }

    public void ShowNextButton()
    {
        if(!btnNext.gameObject.activeSelf)
        {
            btnNext.gameObject.SetActive(true);
            btnNext.transform.DOScale(Vector3.one, 0.5f);
        }
    }

    public void hide()
    {
        btnNext.gameObject.SetActive(false);
        btnNext.transform.localScale = Vector3.zero;
        gameObject.SetActive(false);
        UI.gameObject.SetActive(false);
    }

    /// <summary>
    /// sticksTemp must have at least as many entries as imgStick, since each image reads the entry
    /// at its own position.
    /// </summary>
    public void setStickInfo(int[] sticksTemp)
    {
        sticks = sticksTemp;
        int i = 0;
        foreach(Image img in imgStick)
        {
            img.overrideSprite = Resources.Load("mould/stick/" + sticks[i], typeof(Sprite)) as Sprite;
            img.SetNativeSize();
            img.enabled = true;
            i++;
        }
    }

    private void moveEnd(UGUIDrag drag, PointerEventData pointer)
    {

    }

    /// <summary>
    /// Disabling drag stops further move events, so the sequence runs once; the treat is parented
    /// to parent so it follows parent when that moves to the origin.
    /// </summary>
    void OnMove(UGUIDrag drag, PointerEventData pointer)
    {
        if(colliderForPlate.OverlapPoint(triggerPos.position))
        {
            drag.enabled = false;
            iceCream.SetParent(parent);
            iceCream.DOMove(new Vector3(parent.position.x, parent.position.y + 0.5f, parent.position.z), 1f).OnComplete(() =>
            {
                // Slides the mould to world x 10 while the plate moves to the centre.
                mould.DOMoveX(10, 0.5f);
                parent.DOMove(Vector3.zero, 1f).OnComplete(() =>
                {
                    AudioManager.Instance.PlaySoundEffect("VO/Fabulous", 1f, 0f);
                    isFinished = true;
                });
            });
        }
    }

    void OntouchDown(UGUIDrag drag, PointerEventData pointer)
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Drag corn", 1f, 0f);
    }

    public void Init()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out", 1f, 0f);
        mould.DOMove(mouldPos.position, 1f).OnComplete(() =>
        {

        });
    }

    // Update is called once per frame
    void Update()
    {

    }
}
