/*
 * Snaps a horizontal ScrollRect so that an item sits in the middle of the view after each drag.
 * OnEndDrag picks a target index from the drag direction and the current offset, turns it into a
 * content x and sets a flag. Update then eases the content there, calling changeAction each frame
 * and chengeEndAction with the index on arrival. OnBeginDrag clears the flag so the easing does
 * not fight a new drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public class ScollViewChange : MonoBehaviour, IBeginDragHandler, IEndDragHandler {
    public float itemSize;
    public float maginLeft;
    public float space;
    public float smooting = 4f; //value for controlling the speed.

    private ScrollRect rect;
    private RectTransform centent;
    private float cententPosX;

    private float scrollMoveLength;

    private bool neeUpdate;

    private int currentIndex;

    private int maxIndex;

    public Action changeAction;
    public Action<int> chengeEndAction;

    public RectTransform Content
    {
        get { return centent; }
    }

    public ScrollRect Rect
    {
        get { return rect; }
    }

    void Start()
    {
        currentIndex = 0;
        rect = transform.GetComponent<ScrollRect>();
        centent = rect.content;
        float width = rect.GetComponent<RectTransform>().rect.width;
        // Content width minus view width is the farthest left the content may go, so targets are
        // kept between -scrollMoveLength and 0.
        scrollMoveLength = centent.rect.width - width;
        // With item 200, space 20, margin 50, view 1000 and content 3000: (2000 + 800 - 50) / 220
        // truncates to 12.
        maxIndex = (int)(((scrollMoveLength + width * 0.8f) - maginLeft) / (itemSize + space));
    }

    void Update()
    {
        if (neeUpdate)
        {
            if (changeAction != null)
            {               
                changeAction();
            }
            Vector2 anchoredPos = centent.anchoredPosition;
            // Each frame closes a share of the gap equal to deltaTime times smooting, an easing
            // that slows near the end; it snaps once within 1 unit.
            anchoredPos.x = Mathf.Lerp(anchoredPos.x, cententPosX, Time.deltaTime * smooting);
            if (Mathf.Abs(cententPosX - anchoredPos.x) < 1)
            {
                anchoredPos.x = cententPosX;
                neeUpdate = false;
                if(chengeEndAction != null)
                {
                    chengeEndAction(currentIndex);
                }
            }
            centent.anchoredPosition = anchoredPos;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        neeUpdate = false;

        if (changeAction != null)
        {
            changeAction();
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {        
        Vector3 nowpos = Camera.main.ScreenToWorldPoint(eventData.position);
        Vector3 pressPos = Camera.main.ScreenToWorldPoint(eventData.pressPosition);
        // The gap is in world units of the main camera, so the 0.5 no-move threshold below depends
        // on that camera.
        float gap = nowpos.x - pressPos.x;

        neeUpdate = true;
        float distance = -centent.anchoredPosition.x;
        float sizeRectWidth = rect.GetComponent<RectTransform>().rect.width;
        // posX is the view centre in content coordinates, and magin is its distance from the left
        // margin.
        float posX = distance + sizeRectWidth * 0.5f;
        float magin = posX - maginLeft;
        if (gap > -0.5f && gap < 0.5f)
        { //cancel the effect when you just clicked the scrollRect with small moments.
        }
        else if (gap > 0)
        {
            // A right drag rounds toward the previous item and a left drag toward the next. With
            // magin 1050 and a step of 220, (1050 - 110) / 220 gives 4 and (1050 + 110) / 220
            // gives 5.
            currentIndex = (int)((magin - (itemSize + space) * 0.5f) / (itemSize + space));
        }
        else
        {
            currentIndex = (int)((magin + (itemSize + space) * 0.5f) / (itemSize + space));
        }
        float currentPos = (maginLeft + itemSize * 0.5f + (itemSize + space) * currentIndex);
        // Puts the centre of item currentIndex in the middle of the view: index 5 centres at 50 +
        // 100 + 1100 = 1250, so the content x is 500 - 1250 = -750.
        cententPosX = sizeRectWidth * 0.5f - currentPos;

        if (cententPosX < -scrollMoveLength)
        {
            currentIndex = maxIndex;
            cententPosX = -scrollMoveLength;
        }
        else if (cententPosX > 0)
        {
            currentIndex = 0;
            cententPosX = 0;
        }
    }

    public void showIndex(int index, bool hasAnimaition)
    {
        // Needs Start to have run, since rect and maxIndex are set there; an index outside 0 to
        // maxIndex is ignored.
        if(index >= 0 && index <= maxIndex)
        {
            currentIndex = index;
            float sizeRectWidth = rect.GetComponent<RectTransform>().rect.width;
            float currentPos = (maginLeft + itemSize * 0.5f + (itemSize + space) * currentIndex);
            cententPosX = sizeRectWidth * 0.5f - currentPos;

            if (cententPosX < -scrollMoveLength)
            {
                currentIndex = maxIndex;
                cententPosX = -scrollMoveLength;
            }
            else if (cententPosX > 0)
            {
                currentIndex = 0;
                cententPosX = 0;
            }
            if (hasAnimaition)
            {
                neeUpdate = true;
            }
            else
            {
                // The jump skips Update, so chengeEndAction is not called.
                Vector2 anchoredPos = centent.anchoredPosition;                
                anchoredPos.x = cententPosX;
                centent.anchoredPosition = anchoredPos;
            }
        }        
    }
}
