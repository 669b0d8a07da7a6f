/*
 * Drives a pouring step. Once the bowl has slid into place, the player drags it onto a target
 * collider. It is then tweened and tilted into pouring position, and an animated stream plays
 * while the upper bowl's water fades out and the lower bowl and filter fade in. Afterwards the
 * bowl slides away and isFinished is set. Update gates each phase on isFinished and _isFalling,
 * while ShowNextButton and hide manage the next button and the UI root.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class FallMixingView : MonoBehaviour
{
    public UGUIDrag drag;
    public Transform bowlPos;
    public Transform fallingWater;
    public Image carrotOnFilter;
    public Image waterInBowl;
    public BoxCollider2D col;
    public HandTips hand;
    public Image waterInUpBowl;
    /// <summary>
    /// Frame counter for the stream animation; together with _durationTime it times a sprite change
    /// every 0.2 seconds.
    /// </summary>
    int _step;
    float _durationTime = 0;
    public bool isFinished = false;
    /// <summary>
    /// True only between the end of the tilt and the end of the fades; while set, Update animates
    /// the stream instead of polling for a drop.
    /// </summary>
    bool _isFalling = false;

    public Button btnNext;
    public Transform UI;

    public void Show()
    {
        gameObject.SetActive(true);
        UI.gameObject.SetActive(true);
    }

    public void ShowNextButton()
    {
        if (btnNext.gameObject.activeSelf == false)
        {
            btnNext.gameObject.SetActive(true);
            // hide leaves the button at zero scale, so this grows it in over half a second.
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

    // Use this for initialization
    void Start()
    {
        // Dragging stays off until the bowl finishes sliding in, so it cannot be grabbed
        // mid-tween.
        drag.enabled = false;
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out", 1.0f, 0);
        drag.transform.DOMove(bowlPos.position, 1.0F, false).OnComplete(() =>
        {
            drag.enabled = true;
            hand.ShowHand();
        });
    }

    public void doBowlMove()
    {
        // Timeline: the move runs 0–1 s and the tilt 1–2 s, so the first sequence's OnComplete
        // fires at 2 s and starts pouring. The second sequence runs alongside with its fades
        // inserted at 2 s for 3 s, so its OnComplete fires about 5 s after this call.
        Sequence mySequence = DOTween.Sequence();
        float t = 0;
        mySequence.Insert(t, drag.transform.DOMove(bowlPos.position, 1.0F, false));
        t += 1.0f;
        mySequence.Insert(t, drag.transform.DORotateQuaternion(bowlPos.rotation, 1.0f)).OnComplete(() =>
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Pouring juice", 1.0f, 0);
            _isFalling = true;
        });
        t += 1f;
        Sequence mySequence2 = DOTween.Sequence();
        mySequence2.Insert(t, waterInUpBowl.DOColor(new Color(1, 1, 1, 0), 3.0f));
        mySequence2.Insert(t, carrotOnFilter.DOColor(new Color(1, 1, 1, 1), 3.0f))
        .Insert(t, waterInBowl.DOColor(new Color(1, 1, 1, 1), 3.0f)).OnComplete(() =>
        {
            _isFalling = false;

            drag.transform.DOMoveX(20, 0.5f);
            isFinished = true;
            AudioManager.Instance.PlaySoundEffect("VO/Great", 1, 0);
            fallingWater.gameObject.SetActive(false);
        });

    }

    public void doFallMix()
    {
        if (!fallingWater.gameObject.activeSelf)
        {
            fallingWater.gameObject.SetActive(true);
        }
        _durationTime += Time.deltaTime;
        // Swaps the frame each time accumulated time passes the next 0.2 s mark; idx cycles 2, 3,
        // 1, 2 as _step goes 1, 2, 3, 4.
        if (_durationTime >= _step * 0.2)
        {
            _step++;
            int idx = _step % 3 + 1;
            fallingWater.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("mixForCarrot/mix_drop" + idx, typeof(Sprite)) as Sprite;
        }
    }

    // Update is called once per frame
    void Update()
    {

        if (!isFinished)
        {
            if (!_isFalling)
            {
                if (Input.GetMouseButton(0))
                {
                    // A drop counts only while the mouse is held and the drag's trigger point lies
                    // inside col; drag is disabled first so the player no longer moves the bowl
                    // during the scripted tween.
                    if (drag.isDragging && col.OverlapPoint(drag.triggerPos.position))
                    {
                        drag.enabled = false;
                        doBowlMove();
                    }
                }
            }
            else
            {
                doFallMix();
            }
        }
    }
}
