/*
 * Runs the chocolate dipping step in three stages driven by Update. After Start's food tween, a
 * downward swipe of at least 50 pixels slides the mould away and enables the SpriteDrag. Dragging
 * until its trigger point overlaps col plays the dip animation, and when that animation stops,
 * isFinished is set. Init chooses the mould and chocolate sprites beforehand, with mould numbers
 * one-based in asset names.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DippingForSunshineView : MonoBehaviour {

	public Animation anim;
    public SpriteDrag drag;
    public BoxCollider2D col;

	public Transform mouldDown;
	public Transform food;
	public Transform foodPos;
	/// <summary>
	/// Switches Update from the swipe stage to the drag stage.
	/// </summary>
	private bool _isMouldRemoved = false;
	private Vector3 _mouseDownPos;

	//教程提示
	public HandTips hand;
	public HandTips handDipping;

	public bool isFinished = false;

	/// <summary>
	/// Set when the food finishes sliding in; the swipe and drag stages do nothing before that.
	/// </summary>
	private bool _isStart = false;
    /// <summary>
    /// True while the dip animation runs; cleared once isFinished is set.
    /// </summary>
    private bool _isPlaying = false;

	public SpriteRenderer sprChocolateOnIceCream;
	public SpriteRenderer sprLittleChocolate;
	public SpriteRenderer sprChocolateInBowl;
	public Transform up;
	public Transform down;
	public SpriteRenderer ice;

	public Button btnNext;
	public Transform UI;

	public void Show()
	{
		gameObject.SetActive(true);
		UI.gameObject.SetActive(true);
	}

	public void ShowNextButton()
	{
		if (btnNext.gameObject.activeSelf) return;
		btnNext.gameObject.SetActive(true);
		btnNext.transform.DOScale(Vector3.one, 0.5f);
	}

	public void hide()
	{
		btnNext.gameObject.SetActive(false);
		btnNext.transform.localScale = Vector3.zero;
		gameObject.SetActive(false);
		UI.gameObject.SetActive(false);
	}

	public void Init(int mouldIndex, int chocolateIndex)
	{
		// Mould 0 with chocolate 2 gives chocolate/mold1/2.png.
		sprChocolateOnIceCream.gameObject.GetComponent<DynamicAsset>().url = "chocolate/mold" + (mouldIndex + 1) + "/" + chocolateIndex + ".png";
		up.gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load("mould/mold" + (mouldIndex + 1), typeof(Sprite)) as Sprite;
		StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "mould/d" + (mouldIndex + 1) + ".png", down.gameObject));
		StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "mould/ice" + (mouldIndex + 1) + ".png", ice.gameObject));
		sprLittleChocolate.sprite = Resources.Load("chocolate/dipping/" + chocolateIndex + "_1", typeof(Sprite)) as Sprite;
		sprChocolateInBowl.sprite = Resources.Load("chocolate/dipping/" + chocolateIndex, typeof(Sprite)) as Sprite;
	} 
	void Awake()
	{
		// Subscribed in Awake so the drag sound is hooked up before any drag can begin.
		drag.OnBeginDragAction += OntouchDown;
	}

	// Use this for initialization
	void Start () {
		// Dragging stays off until the mould has been removed.
		drag.enabled = false;
		AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
		food.DOMove(foodPos.position, 1).OnComplete(() => {
			_isStart = true;
			hand.ShowHand();
		});
	}

    private void OntouchDown(SpriteDrag uguidrag)
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Drag corn");
    }

    // Update is called once per frame
    void Update () {
		if (_isStart && !isFinished)
		{
			if (!_isMouldRemoved)
			{
				if (Input.GetMouseButtonDown(0))
				{
					_mouseDownPos = Input.mousePosition;
				}
				if (Input.GetMouseButtonUp(0))
				{
					// Screen y grows upward, so a release at least 50 pixels below the press
					// counts as a swipe down, e.g. a press at y 400 and a release at 340.
					if (Input.mousePosition.y - _mouseDownPos.y <= -50)
					{
						// Set at once, not in the tween callback, so a second swipe during the 1
						// second slide cannot start another.
						_isMouldRemoved = true;
						AudioManager.Instance.PlaySoundEffect("Sounds/Soda cup");
						AudioManager.Instance.PlaySoundEffect("VO/Wow! You are so talented");
						mouldDown.DOMoveY(-10, 1).OnComplete(() => 
						{
							drag.enabled = true;
							handDipping.ShowHand();
						});
					}
				}
			}
			else
			{
				if (Input.GetMouseButton(0) && drag.isDragging && col.OverlapPoint(drag.triggerPos.position))
				{
					// Disabled so the overlap cannot retrigger the animation on later frames.
					drag.enabled = false;
					anim.Play();
                    AudioManager.Instance.PlaySoundEffect("Sounds/Liquid hit", 1f, 1f);
					AudioManager.Instance.PlaySoundEffect("VO/Fabulous", 1f, 1f);
					_isPlaying = true;
				}
			}
		}
		// Polled every frame; the end of the animation is what completes the step.
		if (_isPlaying && !anim.isPlaying)
        {
			isFinished = true;
			_isPlaying = false;
        }
	} 
}
