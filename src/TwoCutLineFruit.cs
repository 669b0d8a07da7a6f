/*
 * Plays two knife cuts, each taken only while the knife's drag component reports dragging and the
 * button is held. When the trigger point enters one of the first two line colliders, dragging is
 * stopped, the cut sound plays and the knife moves down 2.5 units over 1 s. The callback plays
 * that line's animation and counts the cut. The else branch at once sends the knife back to
 * knifePos, and two counted cuts set isFinished. Type 0 uses UGUIDrag; other types use SpriteDrag
 * plus the knife's sorting order.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TwoCutLineFruit : MonoBehaviour {

    public BoxCollider2D[] lineCol;

    public Transform knifeTriggerPos;
    public Transform knifePos;

    public Transform knife;

    public Animation anim;

    public bool isFinished;

    /// <summary>
    /// Counts cut animations started, whichever lines they came from; a count of 2 finishes.
    /// </summary>
    int _step;
    bool _isPlaying;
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
    /// Moves three children back to their local origin even though only two lines are tested. It
    /// also clears the counters and flags, resets a sprite knife to order 4 and reactivates
    /// lineCol[0].
    /// </summary>
    public void Reset()
    {

        for (int i = 0;i<3;i++)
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

                // Taken from the drag component for the current type, on every frame no cut is
                // playing.
                bool isDrag = false;

                if (type == 0)
                {
                    UGUIDrag uguiDrag = knife.gameObject.GetComponent<UGUIDrag>();
                    isDrag = uguiDrag.isDragging;
                }
                else
                {
                    SpriteDrag spriteDrag = knife.gameObject.GetComponent<SpriteDrag>();
                    isDrag = spriteDrag.isDragging;
                }

                if (Input.GetMouseButton(0)&&isDrag)
                {
                    // Only lineCol[0] and lineCol[1] are tested, so the array needs at least two
                    // entries.
                    for (int i = 0; i < 2; i++)
                    {
                        if (lineCol[i].OverlapPoint(knifeTriggerPos.position))
                        {
                            if (type == 0)
                            {
                                UGUIDrag uguiDrag = knife.GetComponent<UGUIDrag>();
                                uguiDrag.OnEndDrag(null);
                                // Stops DOTween tweens that target the drag component before it is
                                // disabled.
                                uguiDrag.DOKill();
                                uguiDrag.enabled = false;
                            }
                            else
                            {
                                SpriteDrag spriteDrag = knife.GetComponent<SpriteDrag>();
                                spriteDrag.DOKill();
                                spriteDrag.enabled = false;
                            }
                            int lineIndex = i;

                            AudioManager.Instance.PlaySoundEffect("Sounds/Cut food");
                            // _isPlaying stays false through the one-second move, so the guard in
                            // the callback lets only the first completion play an animation and
                            // count a cut.
                            knife.DOMove(new Vector3(knife.position.x, knife.position.y - 2.5f, knife.position.z), 1.0f).OnComplete(delegate () {
                                if (!_isPlaying)
                                {
                                    _isPlaying = true;
                                    if (type == 0)
                                    {
                                        anim.Play("TwoLineFruitCut" + (lineIndex + 1));
                                    }
                                    else
                                    {
                                        anim.Play("TwoLineFruitCutSprite" + (lineIndex + 1));

                                        SpriteRenderer knifeRenderer = knife.gameObject.GetComponent<SpriteRenderer>();
                                        // After Reset at 4, the first cut runs at 6 and the second
                                        // at 8, since the return restores the raised order.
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
                // Order 20 (for type 0, whose order is never changed, _isReturning) is used as
                // the mark that the knife is returning, so the return tween starts once.
                if (type == 0 ? !_isReturning : knife.GetComponent<SpriteRenderer>().sortingOrder < 20)
                {
                    // Left at 0 for type 0, so the completion callback restores only a sprite
                    // knife's order.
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



                        // Clearing both flags lets a later drag cut again.
                        _isPlaying = false;
                        _isReturning = false;
                    

                    });
                }
            }

            // Two counted cuts finish the task; Update then does nothing until Reset.
            if (_step >= 2)
            {
                isFinished = true;
            }
        }
	}
}
