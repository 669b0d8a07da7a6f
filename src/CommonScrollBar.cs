/*
 * Drives a horizontal strip of ScrollButtons. Show slides the strip in once. A click highlights
 * the chosen button and passes its index to whichever views the type fields enable. One click can
 * reach more than one view when several of type, doodleType and typeEx are set.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CommonScrollBar : MonoBehaviour
{
    public ScrollButton[] scrollbuttons;
    public DecorateView view;
    public DecorationForYogurtView viewEx;
    public DecorateForSunshineView viewEx1;
    public DoodleView doodleView;
    /// <summary>
    /// Show sets this and nothing here clears it, so the slide-in plays only once per component.
    /// </summary>
    public bool isShowed;
    public enum DecorateType
    {
        sprinkles,
        candies,
        fruits,
        syrup,
        spoon,
        none
    }
    public enum DoodleType
    {
        stiker,
        paper,
        none
    }
    public DecorateType type = DecorateType.none;
    public DecorateType typeEx = DecorateType.none;
    public DoodleType doodleType = DoodleType.none;

    public void Show()
    {
        if (isShowed)
        {
            return;
        }
        isShowed = true;
        // Jumping to the right end before tweening to 0 makes the content slide in over 0.5 s.
        GetComponent<ScrollRect>().horizontalNormalizedPosition = 1;
        GetComponent<ScrollRect>().DOHorizontalNormalizedPos(0, 0.5f);
    }
    // Use this for initialization
    void Start()
    {

    }

    public void OnScrollButtonClick(int nIndex)
    {
        // nIndex must lie inside scrollbuttons; null slots are skipped both when clearing and when
        // highlighting.
        int count = scrollbuttons.Length;
        for (int i = 0;i<count;i++)
        {
            if (scrollbuttons[i] != null)
            {
                scrollbuttons[i].bg.gameObject.GetComponent<Image>().enabled = false;
            }
        }
        if (scrollbuttons[nIndex] != null)
        {
            scrollbuttons[nIndex].bg.gameObject.GetComponent<Image>().enabled = true;
        }
        if (type != DecorateType.none)
        {
            view.OnDecorateChoose(nIndex, type);
        }
        if (doodleType == DoodleType.stiker)
        {
            doodleView.OnStickerChoose(nIndex);
        }
        else if (doodleType == DoodleType.paper)
        {
            doodleView.OnPaperChoose(nIndex);
        }
        // When both views are assigned, viewEx is used and viewEx1 is not told.
        if (typeEx != DecorateType.none)
        {
            if (viewEx != null)
            {
                viewEx.OnDecorateChoose(nIndex, typeEx);
            }
            else if (viewEx1 != null)
            {
                viewEx1.OnDecorateChoose(nIndex, typeEx);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
