/*
 * Runs the stick-choosing step of the rainbow ice. Init loads the mould image, its shadow mask and
 * the juice sprite, and Start stretches the scroll panel to the screen and slides it in.
 * OnstickClick either opens the mini store for a locked stick or applies the chosen stick and
 * plays the animation. Update turns the end of that animation into isFinished, which callers poll.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChooseStickForRainBowView : MonoBehaviour
{
	public Image mouldDown;

	public GameObject goMask;

	public Animation anim;

	public Transform stick;

	public int stickIndex;

	public Image juiceInCup;

	private bool _isPlaying;

	public bool isFinished;

	public Transform scrollPos;

	public Transform scroll;

	public FruitModelForUI fruitModel;

	public UnlockItem[] locker;

	public Canvas can;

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

	/// <summary>
	/// Scale is reset to zero so the next ShowNextButton tween grows the button from nothing.
	/// </summary>
	public void hide()
	{
		btnNext.gameObject.SetActive(false);
		btnNext.transform.localScale = Vector3.zero;
		base.gameObject.SetActive(false);
		UI.gameObject.SetActive(false);
	}

	public void Init(int juiceIndex, int mouldIndex, int fruitIndex)
	{
		StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "mould/model" + mouldIndex + ".png", mouldDown));
		// The Mask is added only after the shadow texture has loaded, so the mask shape comes from
		// that image.
		StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "mould/model" + mouldIndex + "_shadow.png", goMask.GetComponent<Image>(), delegate
		{
			goMask.AddComponent<Mask>();
		}));
		juiceInCup.overrideSprite = Resources.Load("RainbowIce/" + juiceIndex + ".0", typeof(Sprite)) as Sprite;
		fruitModel.Init(fruitIndex);
	}

	public void OnstickClick(int index)
	{
		// A null locker entry counts as unlocked; a locked stick opens the store and leaves the
		// current selection unchanged.
		if ((bool)locker[index] && !UnlockManager.instance.GetUnlockItem(locker[index].id))
		{
			GameObject gameObject = GameObject.FindWithTag("UITag");
			CommonDef.GetInstance().ShowMiniStore(gameObject.transform, MiniStore.StoreType.decorate, locker[index].id);
		}
		else if (!_isPlaying)
		{
			// Clicks during the animation are ignored; _isPlaying is cleared by Update when anim
			// stops.
			stickIndex = index;
			stick.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("mould/stick/" + index, typeof(Sprite)) as Sprite;
			stick.gameObject.GetComponent<Image>().SetNativeSize();
			AudioManager.Instance.PlaySoundEffect("Sounds/Liquid hit", 1f, 1f);
			// Random.Range with ints excludes the upper bound, so one of voices 0 to 5 is picked.
			AudioManager.Instance.PlaySoundEffect(CommonDef.GetInstance().getChoiceVoicePath(Random.Range(0, 6)), 1f, 0f);
			anim.Play();
			_isPlaying = true;
		}
	}

	private void Start()
	{
		// The 100f factors cancel: width is the screen width divided by the canvas x scale,
		// rounded up, e.g. 7.5 over 0.01 gives 750.
		int width = Mathf.CeilToInt(100f * Native2dScreenUtil.GetScreenWidth() / (100f * can.transform.localScale.x));
		int height = Mathf.CeilToInt(100f * Native2dScreenUtil.GetScreenHeight() / (100f * can.transform.localScale.y));
		RectTransform rectTransform = scroll.GetComponent<RectTransform>();
		if (rectTransform)
		{
			rectTransform.sizeDelta = new Vector2(width, height);
		}
		AudioManager.Instance.PlaySoundEffect("Sounds/Slide the sight", 1f, 0f);
		scroll.DOMove(scrollPos.position, 1f);
	}

	private void Update()
	{
		if (_isPlaying && !anim.isPlaying)
		{
			_isPlaying = false;
			isFinished = true;
		}
	}
}
