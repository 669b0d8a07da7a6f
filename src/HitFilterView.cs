/*
 * Runs a mashing step in which the player hits the filter five times. After the masher slides to
 * blenderPos, each drop onto col ends and disables the drag, advances _step, swaps the carrot
 * sprite, lifts the bowl's water and plays anim. Once anim stops, the masher returns to blenderPos
 * and dragging is re-enabled. After the fifth hit, both the filter and the masher slide off and
 * isFinished is set.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HitFilterView : MonoBehaviour
{

    public UGUIDrag drag;
    public Transform filter;
    public BoxCollider2D col;
    public Animation anim;
    public Image carrotOnFilter;
    public Image waterInbowl;
    public Transform blenderPos;
    /// <summary>
    /// Hit count from 0 to 5; it selects the carrot sprite and ends the step at 5.
    /// </summary>
    int _step = 0;
    public bool isFinished = false;
    /// <summary>
    /// True while the hit animation plays; blocks new hits until the masher has been sent back.
    /// </summary>
    bool _isPlaying = false;
    public HandTips hand;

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
        drag.enabled = false;
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out", 1.0f, 0);
        drag.transform.DOMove(blenderPos.position, 1.0F, false).OnComplete(() =>
        {
            drag.enabled = true;
            hand.ShowHand();
        });
    }

    // Update is called once per frame
    void Update()
    {

        if (!isFinished)
        {
            if (!_isPlaying)
            {
                if (Input.GetMouseButton(0))
                {
                    if (drag.isDragging && col.OverlapPoint(drag.triggerPos.position))
                    {
                        drag.OnEndDrag(null);
                        drag.enabled = false;
                        AudioManager.Instance.PlaySoundEffect("Sounds/Mash", 1, 0);
                        _step++;
                        string path = "mixForCarrot/griddle_mix";
                        // Hits 1 and 2 show griddle_mix2, hits 3 and 4 show griddle_mix3, and the
                        // fifth shows griddle_mix4; the initial path only remains for counts
                        // outside 1 to 5.
                        if (_step >= 1 && _step < 3)
                        {
                            path = "mixForCarrot/griddle_mix2";
                        }
                        else if (_step >= 3 && _step < 5)
                        {
                            path = "mixForCarrot/griddle_mix3";
                        }
                        else if (_step == 5)
                        {
                            path = "mixForCarrot/griddle_mix4";
                        }

                        // The water rises 0.08 world units per hit, 0.4 over five hits.
                        waterInbowl.transform.DOMove(new Vector3(waterInbowl.transform.position.x, waterInbowl.transform.position.y + 0.08f, waterInbowl.transform.position.z), 0.3f);
                        carrotOnFilter.overrideSprite = Resources.Load(path, typeof(Sprite)) as Sprite;
                        anim.Play();
                        _isPlaying = true;
                    }
                }
            }
            // Sits outside the hit branch, so the return starts on the frame the animation ends.
            if (_isPlaying && !anim.isPlaying)
            {
                _isPlaying = false;
                drag.transform.DOMove(blenderPos.position, 1.0F, false).OnComplete(() =>
                {
                    drag.enabled = true;
                    if (_step == 5)
                    {
                        AudioManager.Instance.PlaySoundEffect("VO/Good job", 1, 0);
                        isFinished = true;
                        // Disabled again right after the enable above, so no sixth hit can start.
                        drag.enabled = false;
                        filter.DOMoveX(10, 1);
                        drag.transform.DOMoveX(10, 1);
                    }

                });
            }
        }

    }
}
