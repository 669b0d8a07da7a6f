/*
 * Runs the chocolate dipping step. Init loads the stick and chocolate sprites for the given
 * indices and slides the draggable lolly into place, enabling dragging only when it arrives.
 * Update starts the dipping animation once the dragged lolly's trigger point enters the bowl
 * collider, and sets isFinished after the animation has stopped. Awake attaches a sound to the
 * start of each drag.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class DippingForloafView : MonoBehaviour
{
    public SpriteDrag drag;
    public BoxCollider2D col;
    public Transform triggerPos;
    public Animation anim;
    public SpriteRenderer sprStick;
    public SpriteRenderer sprChocolateInBowl;
    public SpriteRenderer sprLitteChocolate;
    public SpriteRenderer[] sprChocolateOnIce;

    public Transform iceCreamPos;

    /// <summary>
    /// Set when dipping begins and never cleared, so the animation starts once and isFinished
    /// follows as soon as it stops playing.
    /// </summary>
    bool _isWorking = false;
    int _stick;
    int _chocolateIndex;

    public bool isFinished = false;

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

    public void Init(int chocolateIndex, int StickIndex)
    {
        _stick = StickIndex;
        _chocolateIndex = chocolateIndex;
        sprStick.sprite = Resources.Load("mould/stick/" + _stick, typeof(Sprite)) as Sprite;
        sprChocolateInBowl.sprite = Resources.Load("chocolate/dipping/" + _chocolateIndex, typeof(Sprite)) as Sprite;
        // The small chocolate sprite adds "_1" to the index, so chocolate 2 loads
        // "chocolate/dipping/2_1".
        sprLitteChocolate.sprite = Resources.Load("chocolate/dipping/" + _chocolateIndex + "_1", typeof(Sprite)) as Sprite;
        // Exactly three coating sprites are loaded, so sprChocolateOnIce needs at least three
        // entries; chocolate 2 loads "p2_0", "p2_1" and "p2_2".
        for (int i = 0; i < 3; ++i)
        {
            sprChocolateOnIce[i].sprite = Resources.Load("chocolate/dipping/p" + _chocolateIndex + "_" + i, typeof(Sprite)) as Sprite;
        }
        drag.enabled = false;
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
        AudioManager.Instance.PlaySoundEffect("VO/Fabulous");
        drag.transform.DOMove(iceCreamPos.position, 1f).OnComplete(() =>
        {
            drag.enabled = true;
        });
    }

    void OntouchDown(SpriteDrag drag)
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Drag corn");
    }

    void Awake()
    {
        // Subscribed in Awake so the sound handler is in place before any drag can begin.
        drag.OnBeginDragAction += OntouchDown;
    }
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	    // All four conditions must hold in the same frame: not yet dipping, mouse held, the lolly
	    // actually being dragged, and its trigger point inside the bowl.
	    if(!_isWorking && Input.GetMouseButton(0) && drag.isDragging && col.OverlapPoint(triggerPos.position))
        {
            drag.enabled = false;
            _isWorking = true;
            anim.Play("DippingForloaf");
            AudioManager.Instance.PlaySoundEffect("Sounds/Liquid hit",1f,1.5f);
        }
        if(_isWorking && !anim.isPlaying)
        {
            isFinished = true;
        }
	}
}
