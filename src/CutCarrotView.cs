/*
 * Runs a five-cut carrot chopping step followed by tipping the pieces into a bowl. Start moves the
 * knife in and enables dragging when it arrives. While _step is 0 to 4, Update tests the dragged
 * knife's trigger point against that step's collider. A hit plays the matching cut animation; when
 * the animation ends, the knife returns for the next cut, or, after the last cut, slides off and
 * starts DoFall. DoFall chains tweens that clear the board, bring in the bowl, tip the board and
 * drop the carrots, and only its final callback sets isFinished.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CutCarrotView : MonoBehaviour
{
    /// <summary>
    /// One collider per cut, indexed by _step, so Update needs entries 0 through 4.
    /// </summary>
    public BoxCollider2D[] cols;
    public SpriteDrag drag;
    public Animation anim;
    /// <summary>
    /// True from the start of a cut animation until Update sees that it has stopped.
    /// </summary>
    private bool _isPlaying = false;
    /// <summary>
    /// Counts completed cuts; once it reaches 5, Update stops doing anything.
    /// </summary>
    private int _step = 0;
    public Transform knifePos;
    public Transform choppingBoard;
    public Transform choppingBoardHidePos;
    public Transform choppingBoardFallPos;
    public Transform bowl;
    public Transform bowlPos;
    public Transform[] carrots;
    public SpriteRenderer bowlInBowl;
    public HandTips hand;
    public bool isFinished = false;
    public UnityEngine.UI.Button btnNext;
    public Transform UI;
    private int _sortingOrder;

    public void Show()
    {
        gameObject.SetActive(true);
        UI.gameObject.SetActive(true);
    }

    public void ShowNextButton()
    {
        if (!btnNext.gameObject.activeSelf)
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

    void Start()
    {
        // Dragging stays off until the knife reaches knifePos, so the player cannot grab it
        // mid-tween.
        drag.enabled = false;
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
        // Saves the knife's layer plus 2 before lifting it to 20 so it draws above everything
        // while dragged; Update later subtracts the 2 again.
        _sortingOrder = drag.gameObject.transform.GetComponent<SpriteRenderer>().sortingOrder + 2;
        drag.gameObject.transform.GetComponent<SpriteRenderer>().sortingOrder = 20;
        drag.transform.DOMove(knifePos.position, 0.5f).OnComplete(() =>
        {
            AudioManager.Instance.PlaySoundEffect("VO/Firstly cut 200-gram carrot into small pieces");
            AudioManager.Instance.PlaySoundEffect("VO/Be careful. Don't cut your fingers", 1, 3);
            drag.enabled = true;
            hand.ShowHand();
        });

        //关闭碰撞器
        foreach (var item in cols)
        {
            item.enabled = false;
        }
    }

    public void DoFall()
    {
       
        // The nested OnComplete callbacks force the order: board out, bowl in, board to the
        // tipping point, then the carrots drop.
        choppingBoard.DOMove(choppingBoardHidePos.position, 1f).OnComplete(() =>
        {
            bowl.DOMove(bowlPos.position, 1f).OnComplete(() =>
            {
                choppingBoard.DOMove(choppingBoardFallPos.position, 1f).OnComplete(() =>
                {
                    foreach (var item in carrots)
                    {
                        // Adding a Rigidbody2D lets each carrot fall under physics while it fades
                        // to alpha 0 over 1.5 seconds.
                        item.gameObject.AddComponent<Rigidbody2D>();
                        item.GetComponent<SpriteRenderer>().DOColor(new Color(1, 1, 1, 0), 1.5f);
                    }
                    // The carrots in the bowl fade to fully opaque over 2 seconds, so they replace
                    // the falling pieces.
                    bowlInBowl.DOColor(new Color(1, 1, 1, 1), 2f);
                    AudioManager.Instance.PlaySoundEffect("Sounds/Fall down");
                    choppingBoard.DORotateQuaternion(choppingBoardFallPos.rotation, 1f).OnComplete(() =>
                    {
                        choppingBoard.DOMoveX(10f, 1f);
                        AudioManager.Instance.PlaySoundEffect("VO/Sweet");
                        // Set only after the board finishes rotating, so the step does not count
                        // as done while the pour is still animating.
                        isFinished = true;
                    });
                    
                });   
            }) ;
        });
    }

    // Update is called once per frame
    void Update()
    {
        if (_step <= 4)
        {
            if (Input.GetMouseButton(0))
            {
                if (drag.isDragging)
                {
                    // The collider is switched on only for this OverlapPoint test and off again
                    // right after, so no cut collider stays active between frames.
                    cols[_step].enabled = true;
                    if (cols[_step].OverlapPoint(drag.triggerPos.position))
                    {
                        // Dragging is turned off so the player cannot move the knife while the cut
                        // animation plays.
                        drag.enabled = false;
                        drag.gameObject.transform.GetComponent<SpriteRenderer>().sortingOrder = _sortingOrder;
                        drag.gameObject.transform.GetComponent<SpriteRenderer>().sortingOrder -= 2;
                        // Clip names follow the step, from CutCarrot0 to CutCarrot4.
                        anim.Play("CutCarrot" + _step);
                        StartCoroutine(CutFoodSound());
                        _isPlaying = true;
                    }
                    cols[_step].enabled = false;
                }
            }
            if (_isPlaying)
            {
                // Once the clip has ended, this frame completes the cut.
                if (!anim.isPlaying)
                {
                    _isPlaying = false;
                    // Cuts 0 to 3 send the knife back for another cut; cut 4 is the last.
                    if (_step != 4)
                    {
                        // Remembers the layer plus 2 again, as Start does, so the next cut lowers
                        // the knife to its own layer after lifting it to 20 again.
                        _sortingOrder = drag.gameObject.transform.GetComponent<SpriteRenderer>().sortingOrder + 2;
                        drag.gameObject.transform.GetComponent<SpriteRenderer>().sortingOrder = 20;
                        drag.transform.DOMove(knifePos.position, 0.5f).OnComplete(() =>
                        {
                            drag.enabled = true;
                        });
                    }
                    else
                    {
                        AudioManager.Instance.PlaySoundEffect("VO/Great");
                        // _step is already 5 when this callback runs, so re-enabling drag here
                        // does not lead to another cut.
                        drag.transform.DOMoveX(10f, 0.5f).OnComplete(() =>
                        {
                            drag.enabled = true;
                            DoFall();
                        });
                    }
                    // For example, after cut 4, _step becomes 5 and the outer check stops all
                    // further handling.
                    _step++;
                }
            }
        }
    }

    IEnumerator CutFoodSound()
    {
        // Delays the chopping sound by half a second after the cut animation starts.
        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.PlaySoundEffect("Sounds/Cut food");
    }
}
