/*
 * Plays a single knife cut. While the knife is dragged with the button held and its trigger point
 * enters lineCol, dragging is disabled and the knife moves down 2.5 units over 1 s, then a cut
 * animation chosen by type plays. Update waits for the animation to stop, moves the knife back to
 * knifePos, re-enables dragging and sets isFinished. Type 0 drives a UGUIDrag knife; any other
 * type drives a SpriteDrag knife whose sorting order is also managed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class OneCutLineFruit : MonoBehaviour {

    public BoxCollider2D lineCol;

    public Transform knifeTriggerPos;
    public Transform knifePos;

    public Transform knife;

    public Animation anim;

    bool _isPlaying;

    /// <summary>
    /// Knife sorting order to use during a cut. It starts at 4 and is saved from the knife before
    /// the return, where the knife is raised to 20; a value of 0 leaves the order alone.
    /// </summary>
    int _sortingOrder = 4;

    public bool isFinished;

    public int type;

    public void Init(int useType)
    {
        type = useType;
    }

    // Use this for initialization
    void Start () {

    }

    /// <summary>
    /// Puts the first two children back at their local origin, clears both flags, resets a sprite
    /// knife to order 4 and shows lineCol again; _sortingOrder keeps its value.
    /// </summary>
    public void Reset()
    {
        for (int i = 0;i<2;i++)
        {
            transform.GetChild(i).localPosition = Vector3.zero;
        }

        _isPlaying = false;

        isFinished = false;

        if (type != 0)
        {
            knife.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 4;
        }

        lineCol.gameObject.SetActive(true);

    }


    // Update is called once per frame
    void Update () {

        if (!isFinished)
        {
            if (!_isPlaying)
            {
  
                // Read from whichever drag component the type uses, on every frame the cut is not
                // running.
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

                if (Input.GetMouseButton(0)&& isDrag)
                {
                    if (lineCol.OverlapPoint(knifeTriggerPos.position))
                    {
                        if (type == 0)
                        {
                            UGUIDrag uguiDrag = knife.gameObject.GetComponent<UGUIDrag>();
                            uguiDrag.OnEndDrag(null);

                            // Stops DOTween tweens that target the drag component before it is
                            // disabled.
                            uguiDrag.DOKill();
                            uguiDrag.enabled = false;
                            
                        }
                        else
                        {
                            SpriteDrag spriteDrag = knife.gameObject.GetComponent<SpriteDrag>();
                            spriteDrag.DOKill();
                            spriteDrag.enabled = false;
                        }

                        AudioManager.Instance.PlaySoundEffect("Sounds/Cut food");

                        if (type != 0 && _sortingOrder != 0)
                        {
                            knife.GetComponent<SpriteRenderer>().sortingOrder = _sortingOrder;
                        }

                        // _isPlaying stays false through this one-second move, so further overlaps
                        // can start more moves; the guard in the callback lets only the first
                        // completion play the animation.
                        knife.DOMove(new Vector3(knife.position.x, knife.position.y - 2.5f, knife.position.z), 1.0f).OnComplete(delegate ()
                        {
                            if (!_isPlaying)
                            {
                                _isPlaying = true;
                                if (type == 0)
                                {
                                    anim.Play("OneLineFruitCut");
                                }
                                else
                                {
                                    anim.Play("OneLineFruitSprite");
                                }

                            }
                        });

                    }
                }
            }
            else
            {
                // The return starts only once Animation.isPlaying reports false.
                if (!anim.isPlaying && _isPlaying)
                {
                    _isPlaying = false;
                    if (type != 0)
                    {
                        // Saves the order (4 after the first cut) and raises the knife to 20 for
                        // the return.
                        _sortingOrder = knife.GetComponent<SpriteRenderer>().sortingOrder;
                        knife.GetComponent<SpriteRenderer>().sortingOrder = 20;
                    }
                    knife.DOMove(knifePos.position, 1.0f).OnComplete(delegate ()
                    {
                        if (type == 0)
                        {
                            UGUIDrag uguiDrag = knife.gameObject.GetComponent<UGUIDrag>();
                            uguiDrag.enabled = true;
                        }
                        else
                        {
                            SpriteDrag spriteDrag = knife.gameObject.GetComponent<SpriteDrag>();
                            spriteDrag.enabled = true;
                        }
                        // Set only when the return finishes, after which Update does nothing until
                        // Reset.
                        isFinished = true;

                    });
                }
            }

        }

	}
}
