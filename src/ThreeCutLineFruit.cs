/*
 * Plays up to three knife cuts while the mouse button is held, testing the knife's trigger point
 * against each of three line colliders. An overlap disables dragging and moves the knife down 2.5
 * units over 1 s; the callback plays the animation for that line and counts the cut in _step. The
 * else branch then sends the knife back to knifePos and re-enables dragging, and three counted
 * cuts set isFinished. Type 0 uses UGUIDrag; other types use SpriteDrag and also change the
 * knife's sorting order.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ThreeCutLineFruit : MonoBehaviour {

    public BoxCollider2D[] lineCol;

    public Transform knifeTriggerPos;
    public Transform knifePos;

    public Transform knife;

    public Animation anim;

    public bool isFinished;

    /// <summary>
    /// Counts cut animations started, which means cuts and not distinct lines; a count of 3
    /// finishes.
    /// </summary>
    int _step;
    bool _isPlaying;
    /// <summary>
    /// Marks a return move in flight for type 0, whose sorting order is not used as that mark.
    /// </summary>
    bool _isReturning;
    public int type;

    public void Init(int useType)
    {
        type = useType;
    }

    // Use this for initialization
    void Start () {

    }

    /// <summary>
    /// Puts the first three children back at their local origin, clears the counters and flags,
    /// resets a sprite knife to order 4 and reactivates lineCol[0].
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < 3; i++)
        {
            transform.GetChild(i).localPosition = Vector3.zero;
        }

        _step = 0;
        _isPlaying = false;
        _isReturning = false;

        isFinished = false;

        if (type != 0)
        {
            knife.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 4;
        }

        lineCol[0].gameObject.SetActive(true);

    }

    // Update is called once per frame
    void Update () {

        if (!isFinished)
        {
            if (!_isPlaying)
            {
                if (Input.GetMouseButton(0))
                {
                    // The first overlapping line disables the drag component; any later line
                    // overlapping in the same frame finds it disabled and returns.
                    for (int i = 0;i<3;i++)
                    {
                        if (lineCol[i].OverlapPoint(knifeTriggerPos.position))
                        {
                            if (type == 0)
                            {
                                UGUIDrag uguiDrag = knife.GetComponent<UGUIDrag>();
                                if (!uguiDrag.enabled)
                                {
                                    // Returning leaves Update entirely, so the _step check below
                                    // waits for a later frame.
                                    return;
                                }
                                uguiDrag.OnEndDrag(null);
                                uguiDrag.enabled = false;

                            }
                            else
                            {
                                SpriteDrag spriteDrag = knife.GetComponent<SpriteDrag>();
                                if (!spriteDrag.enabled)
                                {
                                    return;
                                }
                                spriteDrag.enabled = false;
                            }
                            int lineIndex = i;
                            knife.DOMove(new Vector3(knife.position.x, knife.position.y - 2.5f, knife.position.z), 1.0f).OnComplete(delegate ()
                            {
                                if (!_isPlaying)
                                {
                                    _isPlaying = true;
                                    if (type == 0)
                                    {
                                        anim.Play("ThreeLineFruitCut" + (lineIndex + 1));
                                    }
                                    else
                                    {
                                        anim.Play("ThreeLineFruitCutSprite" + (lineIndex + 1));
                                        SpriteRenderer knifeRenderer = knife.gameObject.GetComponent<SpriteRenderer>();
                                        // Each sprite cut raises the order by 2, and the return
                                        // restores that raised value, so after Reset at 4 the cuts
                                        // play at 6, 8 and 10.
                                        knifeRenderer.sortingOrder = knifeRenderer.sortingOrder + 2;
                                    }
                                    _step++;
                                }

                            });

                        }

                    }



                }
            }else
            {
                // Running while _isPlaying without waiting for the animation; because order is set
                // to 20 (for type 0, _isReturning to true) at once, this block starts the return
                // only once per cut.
                if (type == 0 ? !_isReturning : knife.GetComponent<SpriteRenderer>().sortingOrder < 20)
                {
                    // Captured by the return callback; it stays 0 for type 0, so only a sprite
                    // knife gets its order back.
                    int sortingOrder = 0;
                    _isReturning = true;
                    if (type != 0)
                    {
                        sortingOrder = knife.GetComponent<SpriteRenderer>().sortingOrder;
                        knife.GetComponent<SpriteRenderer>().sortingOrder = 20;
                    }
                    knife.DOMove(knifePos.position, 1.0f).OnComplete(delegate ()
                    {
                        if (type == 0)
                        {
                            UGUIDrag uguiDrag = knife.GetComponent<UGUIDrag>();
                            uguiDrag.enabled = true;
                        }
                        else
                        {
                            SpriteDrag spriteDrag = knife.GetComponent<SpriteDrag>();
                            spriteDrag.enabled = true;

                            if (sortingOrder != 0)
                            {
                                knife.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder;
                            }
                        }

                        // Clearing both flags lets Update detect the next cut.
                        _isPlaying = false;
                        _isReturning = false;

                    });
                }
            }

            // Checked each frame until finished, whether or not a cut is playing.
            if (_step >= 3)
            {
                isFinished = true;
            }
        }
	}
}
