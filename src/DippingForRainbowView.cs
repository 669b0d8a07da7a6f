/*
 * Runs the chocolate-dipping step. Init fills the mould halves, shadow masks, stick, toppings,
 * chocolate sprites and ice layer images from the chosen indices. A downward swipe slides both
 * mould halves off screen, and only then is dragging the ice enabled. Dragging it so its trigger
 * point enters col plays the dip animation, and Update sets isFinished once that animation stops.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DippingForRainbowView : MonoBehaviour
{
	public BoxCollider2D col;

	public UGUIDrag drag;

	public Image stick;

	public Transform mouldUp;

	public Transform mouldDown;

	public Animation anim;

	public GameObject mouldShadow;

	public GameObject mouldMaskShadow;

	public GameObject chocolateShadow;

	public Transform[] chocolate;

	public Image chocolateInBowl;

	public Image littleChocolate;

	public Image[] ices;

	public Image[] iceMasks;

	public flowerModel modelFlower;

	public FruitModelForUI modelFruit;

	public GummyModel modelGummy;

	public Transform foodPos;

	public bool _isPlaying;

	private Vector3 downPos;

	public bool canMoveOut = true;

	public bool isFinished;

	public Button btnNext;

	public Transform UI;

	public void Show()
	{
		base.gameObject.SetActive(true);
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
		base.gameObject.SetActive(false);
		UI.gameObject.SetActive(false);
	}

	public void Init(int mouldIndex, int[] juiceIndex, int flowerIndex, int fruitIndex, int gummyIndex, int stickIndex, int chocolateIndex)
	{
		StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "mould/model" + mouldIndex + "_shadow.png", mouldShadow.GetComponent<Image>(), delegate
		{
			mouldShadow.AddComponent<Mask>();
		}));
		StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "mould/model" + mouldIndex + "_shadow.png", mouldMaskShadow.GetComponent<Image>(), delegate
		{
			mouldMaskShadow.AddComponent<Mask>();
		}));
		chocolateShadow.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("chocolate/dipping/0." + mouldIndex);
		chocolateShadow.AddComponent<Mask>();
		stick.overrideSprite = Resources.Load<Sprite>("mould/stick/" + stickIndex);
		stick.SetNativeSize();
		// Every mould but index 0 shifts the chocolate shadow 0.08 units left.
		if (mouldIndex != 0)
		{
			chocolateShadow.transform.position = new Vector3(chocolateShadow.transform.position.x - 0.08f, chocolateShadow.transform.position.y, chocolateShadow.transform.position.z);
		}
		modelFlower.Init(flowerIndex);
		modelFruit.Init(fruitIndex);
		modelGummy.Init(gummyIndex);
		StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "mould/model" + mouldIndex + ".png", mouldDown.gameObject.GetComponent<Image>()));
		for (int i = 0; i < 3; i++)
		{
			// The three chocolate pieces take sprites p plus chocolateIndex with suffixes _0 to
			// _2.
			chocolate[i].gameObject.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("chocolate/dipping/p" + chocolateIndex + "_" + i);
		}
		chocolateInBowl.overrideSprite = Resources.Load<Sprite>("chocolate/dipping/" + chocolateIndex);
		littleChocolate.overrideSprite = Resources.Load<Sprite>("chocolate/dipping/" + chocolateIndex + "_1");
		int layer = 0;
		// ices[k] uses juiceIndex[k], so juiceIndex needs at least as many entries as ices has;
		// the masks use entries 2 and 1.
		foreach (Image image in ices)
		{
			image.overrideSprite = Resources.Load<Sprite>("RainbowIce/p" + juiceIndex[layer] + ".0");
			layer++;
		}
		iceMasks[0].overrideSprite = Resources.Load<Sprite>("RainbowIce/p" + juiceIndex[2] + ".1");
		iceMasks[1].overrideSprite = Resources.Load<Sprite>("RainbowIce/p" + juiceIndex[1] + ".1");
	}

	/// <summary>
	/// Plays the drag sound each time a drag begins on the ice.
	/// </summary>
	private void OntouchDown(UGUIDrag drag, PointerEventData data)
	{
		AudioManager.Instance.PlaySoundEffect("Sounds/Drag corn");
	}

	private void Awake()
	{
		// Adding keeps any handlers already attached to the drag start.
		drag.OnBeginDragAction += OntouchDown;
	}

	private void Start()
	{
		// Dragging and raycasts stay off until the mould is removed in Update.
		drag.enabled = false;
		AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out", 1f, 0f);
		drag.gameObject.GetComponent<Image>().raycastTarget = false;
		drag.transform.DOMove(foodPos.position, 1f).OnComplete(delegate
		{
		});
	}

	private void Update()
	{
		if (isFinished)
		{
			return;
		}
		if (canMoveOut)
		{
			// Screen y grows upward, so a release more than 50 pixels below the press is a
			// downward swipe; for example, a press at 400 and a release at 320 gives -80.
			if (Input.GetMouseButtonDown(0))
			{
				downPos = Input.mousePosition;
			}
			if (Input.GetMouseButtonUp(0) && Input.mousePosition.y - downPos.y < -50f)
			{
				// Cleared at once so a second swipe cannot start the slide-out again.
				canMoveOut = false;
				Sequence sequence = DOTween.Sequence();
				sequence.Insert(0f, mouldUp.DOMoveY(-20f, 1f)).Insert(0f, mouldDown.DOMoveY(-20f, 1f)).OnComplete(delegate
				{
					mouldUp.gameObject.SetActive(false);
					mouldDown.gameObject.SetActive(false);
					drag.gameObject.GetComponent<Image>().raycastTarget = true;
					drag.enabled = true;
				});
			}
		}
		else if (drag.isDragging && Input.GetMouseButton(0) && col.OverlapPoint(drag.triggerPos.position))
		{
			// The drag is ended and disabled so the ice cannot be moved again. This branch needs
			// the button still held and the trigger point inside col.
			drag.OnEndDrag(null);
			drag.enabled = false;
			anim.Play();
			AudioManager.Instance.PlaySoundEffect("Sounds/Liquid hit", 1f, 1f);
			AudioManager.Instance.PlaySoundEffect("VO/Fabulous", 1f, 1f);
			_isPlaying = true;
		}
		// Checked every frame outside the swipe branch, so isFinished is set on the first frame
		// after anim stops.
		if (_isPlaying && !anim.isPlaying)
		{
			_isPlaying = false;
			isFinished = true;
		}
	}
}
