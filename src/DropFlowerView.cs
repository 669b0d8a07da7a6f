/*
 * Runs the flower-dropping step. Init loads the juice, mould, mask and stick sprites, spawns the
 * chosen flower prefab under parent and, after a one-second tween, slides the mask and mould into
 * place. The Flower component handles the taps. Update waits for it to finish, slides the flower
 * off to x 10 and then sets isFinished.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DropFlowerView : MonoBehaviour
{
	public Transform parent;

	public GameObject goMouldDown;

	public GameObject gojuiceInCup;

	public GameObject goMask;

	public Transform juicePos;

	public GameObject goStick;

	public Transform mould;

	public Transform mouldPos;

	public mouldwithFruit fuitModel;

	public Flower flower;

	public bool isFinished;

	private bool _isMovingOut;

	public Button btnNext;

	public Transform UI;

	public Transform canvas;

	public void Show()
	{
		base.gameObject.SetActive(true);
		UI.gameObject.SetActive(true);
		// This view also owns a separate canvas, which is toggled together with the UI.
		canvas.gameObject.SetActive(true);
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
		canvas.gameObject.SetActive(false);
	}

	public void Init(int mouldIndex, int juiceIndex, int stickIndex, int fruitIndex, int flowerIndex)
	{
		gojuiceInCup.GetComponent<Image>().overrideSprite = Resources.Load("RainbowIce/p" + juiceIndex + ".0", typeof(Sprite)) as Sprite;
		StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "mould/model" + mouldIndex + "_shadow.png", goMask.GetComponent<Image>(), delegate
		{
			goMask.AddComponent<Mask>();
		}));
		StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "mould/model" + mouldIndex + ".png", goMouldDown));
		goStick.GetComponent<SpriteRenderer>().sprite = Resources.Load("mould/stick/" + stickIndex, typeof(Sprite)) as Sprite;
		// Prefabs are named flower plus the index; for example, flowerIndex 2 loads
		// Prefabs/flower2.
		GameObject prefab = Resources.Load("Prefabs/flower" + flowerIndex, typeof(GameObject)) as GameObject;
		GameObject flowerObject = Object.Instantiate(prefab);
		flowerObject.transform.SetParent(parent);
		flower = flowerObject.GetComponent<Flower>();
		// Handing parent to the flower makes its dropped chunks reparent there.
		flower.Parent = parent;
		// The world position is set to zero, then the local position tweens to zero over 1 s, and
		// the mask and mould slide in only when that ends.
		flowerObject.transform.position = Vector3.zero;
		flowerObject.transform.DOLocalMove(Vector3.zero, 1f).OnComplete(delegate
		{
			goMask.transform.DOMove(juicePos.position, 1f);
			AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out", 1f, 0f);
			mould.transform.DOMove(mouldPos.position, 1f);
		});
		fuitModel.Init(fruitIndex);
	}

	private void Start()
	{
	}

	private void Update()
	{
		// The flag starts the move-out tween only once; isFinished is set when it ends.
		if (!isFinished && !_isMovingOut && flower != null && flower.isFinished)
		{
			_isMovingOut = true;
			flower.transform.DOMoveX(10f, 1f).OnComplete(delegate
			{
				isFinished = true;
			});
		}
	}
}
