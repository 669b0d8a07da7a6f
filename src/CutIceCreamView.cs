/*
 * Runs a four-stroke cutting step and then a pick-one step for the frozen lolly. Init slides the
 * knife to its rest point before dragging is allowed. While the mouse is held, Update tests
 * whether the knife's trigger point has reached the next cut line; a hit locks the knife, plays
 * that cut's animation and tweens the knife back once the animation ends. After the fourth cut the
 * pieces' positions are recorded, and each click raises the piece under the pointer and publishes
 * its index through iceCreamindex and isFinished, which the scene reads.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class CutIceCreamView : MonoBehaviour
{
    public UGUIDrag drag;
    public BoxCollider2D[] collider;
    public BoxCollider2D[] lineCol;
    public Transform triggerPos;
    public Animation anim;
    public Transform knifePos;

    public Image[] imgStick;

    /// <summary>
    /// Resting positions of the first five pieces, recorded when cutting ends and indexed like
    /// collider; each click restores them so only one piece stays raised.
    /// </summary>
    Vector3[] _srcPos;

    bool _isCutFinished = false;
    
    public int[] sticks;

    /// <summary>
    /// True while a cut animation plays; it blocks further cuts and starts the knife's return once
    /// the animation stops.
    /// </summary>
    bool _isDoing = false;
    /// <summary>
    /// Cuts done so far, from 0 to 4, and also the index of the next lineCol to test, so lineCol
    /// needs at least four entries.
    /// </summary>
    int _step = 0;

    public bool isFinished = false;
    public int iceCreamindex;

    public Transform UI;
    public Button btnNext;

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

    public void setStickInfo(int[] sticksTemp)
    {
        sticks = sticksTemp;
        // The loop follows sticks, so imgStick needs at least as many entries; stick id 3 loads
        // the sprite at "mould/stick/3".
        for (int i = 0; i < sticks.Length; i++)
        {
            imgStick[i].overrideSprite = Resources.Load("mould/stick/" + sticks[i], typeof(Sprite)) as Sprite;
            imgStick[i].SetNativeSize();
            imgStick[i].enabled = true;
        }
    }
	// Use this for initialization
	void Start () {
        Init();
        isFinished = false;
        AudioManager.Instance.PlaySoundEffect("VO/Be careful. Don't cut your fingers");
    }

    public void Init()
    {
        drag.enabled = false;
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
        // Dragging is re-enabled only when the one-second slide completes, so no cut can register
        // while the knife is still moving in.
        drag.transform.DOMove(knifePos.position, 1f).OnComplete(()=>
        {
            drag.enabled = true;
        });
    }
	// Update is called once per frame
	void Update () {
        if (!_isCutFinished)
        {
            if (!_isDoing && drag.enabled && _step < 4)
            {
                if (Input.GetMouseButton(0))
                {
                    // The knife's triggerPos is tested against the current line, not the pointer
                    // position.
                    if (lineCol[_step].OverlapPoint(triggerPos.position))
                    {
                        _isDoing = true;
                        drag.OnEndDrag(null);
                        drag.enabled = false;
                        ++_step;
                        // Raising the knife's sibling index with each cut keeps it drawn over the
                        // pieces already cut; after the fourth cut it moves to index 5.
                        drag.transform.SetSiblingIndex(_step);
                        if (_step == 4) drag.transform.SetSiblingIndex(_step + 1);
                        AudioManager.Instance.PlaySoundEffect("Sounds/Cut food");
                        // Picks the clip for this cut, "CutIceCream1" through "CutIceCream4".
                        anim.Play("CutIceCream" + _step);
                    }
                }
            }
            if (_isDoing && !anim.isPlaying)
            {
                // Cleared at once so the return tween is started only once per cut.
                _isDoing = false;
                drag.transform.DOMove(knifePos.position, 0.5f).OnComplete(() =>
                {
                    // After the fourth return the knife is not re-enabled; it slides out to x = 10
                    // and the pick phase begins.
                    if (_step >= 4)
                    {
                        _isCutFinished = true;
                        drag.transform.DOMoveX(10, 0.5f);
                        AudioManager.Instance.PlaySoundEffect("VO/Well done");
                        AudioManager.Instance.PlaySoundEffect("VO/Now, choose one ice lolly to decorate with chocolate",1f,2);
                        _srcPos = new Vector3[5];
                        for (int i = 0; i < 5; ++i)
                            _srcPos[i] = collider[i].transform.position;
                    }
                    else
                    {
                        drag.enabled = true;
                    }
                });
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Every click first stops running tweens and puts all pieces back before looking
                // for a new pick.
                for (int i = 0; i < collider.Length; ++i)
                {
                    collider[i].transform.DOKill();
                    collider[i].transform.position = _srcPos[i];
                }
                for (int i = 0; i < collider.Length; ++i)
                {
                    // The pointer is converted to world space with the main camera; the first
                    // overlapping piece wins, and a click on empty space just lowers every piece.
                    if (collider[i].OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition)))
                    {
                        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
                        collider[i].transform.DOKill();
                        collider[i].transform.DOMoveY(collider[i].transform.position.y + 2f, 1f);
                        iceCreamindex = i;
                        // Stays true once set, while later clicks can still change iceCreamindex
                        // until the scene reads it.
                        isFinished = true;
                        break;
                    }
                }
            }
        }
	}
}
