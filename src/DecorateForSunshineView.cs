/*
 * Runs the decorating step: the player picks a topping kind from one of five sliding bars, then
 * taps the treat to drop the chosen piece onto it. Init or InitForRainbow first loads the treat's
 * images and enables the one polygon collider for the chosen mould, storing it in
 * _iceCreamCollider. The OnShow scroll methods swap which bar is visible and slide it up, and
 * OnDecorateChoose, called when a bar item is picked, records the index and type and arms
 * placement. Update then raycasts each press and spawns a decoration prefab parented by type,
 * handing it that collider and the shared PaintChecker.
 */
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;
using System;

public class DecorateForSunshineView : MonoBehaviour
{
	#region variable

	/// <summary>
	/// Kept disabled except during the sprinkles raycast in Update, so only sprinkles can land on
	/// this bottom area.
	/// </summary>
	public BoxCollider2D col;//底部碰撞器
	public Transform scrollSprinkles;//撒料物理滚动条
	public Transform scrollCandies;//糖果物理滚动条
	public Transform scrollFruits;//水果物理滚动条
	public Transform scrollSyrup;//糖浆物理滚动条
	public Transform scrollSpoon;//小勺物理滚动条
	/// <summary>
	/// Parking spot: whenever a bar is shown, every other bar is snapped here.
	/// </summary>
	public Transform scrollPos;//滚动条初始位置
	/// <summary>
	/// Target the shown bar slides to over one second.
	/// </summary>
	public Transform scrollPosUp;//滚动条装饰位置
	/// <summary>
	/// Parent for every placed decoration except syrup and spoon, which use the two parents below.
	/// </summary>
	public Transform decorateParent;//装饰父节点
	public Transform syrupParent;//糖浆父节点
	public Transform spoonParent;//小勺父节点
	/// <summary>
	/// Set true by Update once any decoration has been placed; Start resets it.
	/// </summary>
	public bool isFinished = false;//完成

	/// <summary>
	/// Indexed by mould number; Init and InitForRainbow enable only the entry for the chosen mould.
	/// </summary>
	public PolygonCollider2D[] collider;//可装饰碰撞器
    /// <summary>
    /// A one-element array holding collider[mouldIndex]. Update and each spawned decoration check
    /// hits against it, so Init or InitForRainbow must run before the first pick.
    /// </summary>
    private PolygonCollider2D[] _iceCreamCollider;//根据传入的 图片 包含的可装饰碰撞器
	public Transform[] iceCream;//冰淇淋
	public Transform[] cup;//杯子
	public Image imgScreenShot;//截图
	public Camera camera;//装饰扫描相机
    /// <summary>
    /// True between a bar pick in OnDecorateChoose and the next bar switch; Update ignores taps
    /// while it is false.
    /// </summary>
    public bool isDecorateChoose = false;//装饰是否被选中
	private int _cupIndex;//杯子编号
    private int[] _iceCreamChosen;//记录改杯子可点击的装饰碰撞区的 下标
	private int _chocolateIndex;
	//UI信息
	public Transform UIInfo;//UI所有组件的父节点
	public GameObject btnSprinkleHightLight;//撒料高亮按钮
	public GameObject btnCandyHighLight;//糖果高亮按钮
	public GameObject btnFruitHighLight;//水果高亮按钮
	public Image stick;
	public Transform mouldDown;
	public GameObject mouldShadow;
	public GameObject mouldMaskShadow;
	public GameObject chocolateShadow;//巧克力阴影
	public Transform[] chocolate;//融化的巧克力
	public Image[] ices;//果汁
	public Image[] iceMasks;//彩虹冰淇淋的 彩虹提示
	public flowerModel modelFlower;//花朵
	public FruitModelForUI modelFruit;//正果
	public GummyModel modelGummy;//软糖
	//教程提示
	public HandTips hand;
	public RainbowPopsicleScene scene;
	/// <summary>
	/// Replaced with a new instance in Start and handed to every spawned decoration, so all
	/// placements record into the same checker.
	/// </summary>
	public PaintChecker checker;
	/// <summary>
	/// Makes the tutorial hand appear only on the first pick.
	/// </summary>
	private bool _isShowhand = false;
	/// <summary>
	/// Index and type of the last picked item, set by OnDecorateChoose and read by Update when
	/// spawning.
	/// </summary>
	private int _index;//下标索引
	private CommonScrollBar.DecorateType _type;//装饰类型
	public Transform LogicView;//游戏区域
	public Transform UI;//UI区域
	public Button btnNext;
	#endregion

	#region 隐藏UI
	/// <summary>
	/// 隐藏UI
	/// </summary>
	public void hideUIInfo()
    {
		UIInfo.gameObject.SetActive(false);
    }

	/// <summary>
	/// 展示UI
	/// </summary>
	public void ShowUIInfo()
	{
		UIInfo.gameObject.SetActive(true);
	}


	/// <summary>
	/// Turns on this object plus its UI and game areas; hide reverses all three and also hides
	/// btnNext.
	/// </summary>
	public void Show()
	{
		gameObject.SetActive(true);
		UI.gameObject.SetActive(true);
		LogicView.gameObject.SetActive(true);
	}

	/// <summary>
	/// Returns early if already shown so repeated calls don't restart the grow tween; the button
	/// grows from the zero scale that hide leaves behind.
	/// </summary>
	public void ShowNextButton()
	{
		if (btnNext.gameObject.activeSelf) return;
		btnNext.gameObject.SetActive(true);
		btnNext.transform.DOScale(Vector3.one, 0.5f);
	}

	public void hide()
	{
		btnNext.gameObject.SetActive(false);
		// Reset to zero so the next ShowNextButton animates from nothing.
		btnNext.transform.localScale = Vector3.zero;
		gameObject.SetActive(false);
		UI.gameObject.SetActive(false);
		LogicView.gameObject.SetActive(false);
	}
	#endregion

	/// <summary>
	/// 装饰滚动条选中回调，射线检测选中时调用
	/// </summary>
	/// <param name="index">下标</param>
	/// <param name="type">装饰类型</param>
	public void OnDecorateChoose(int index, CommonScrollBar.DecorateType type)
    {
		// Update reads these when the next tap lands on the treat.
		_index = index;
		_type = type;
		if (!_isShowhand)
        {
			_isShowhand = true;
			hand.ShowHand();
        }
		if (_type == CommonScrollBar.DecorateType.candies)
		{
			// Random.Range with int bounds excludes the upper bound, so candies and sprinkles pick
			// voice 0 to 7 and fruits 0 to 5; syrup and spoon play nothing.
			AudioManager.Instance.PlaySoundEffect(CommonDef.GetInstance().getChoiceVoicePath(UnityEngine.Random.Range(0, 8)));
		}
		else if (_type == CommonScrollBar.DecorateType.fruits)
		{
			AudioManager.Instance.PlaySoundEffect(CommonDef.GetInstance().getChoiceVoicePath(UnityEngine.Random.Range(0, 6)));
		}
		else if (_type == CommonScrollBar.DecorateType.sprinkles)
		{
			AudioManager.Instance.PlaySoundEffect(CommonDef.GetInstance().getChoiceVoicePath(UnityEngine.Random.Range(0, 8)));
		}
		else if (_type == CommonScrollBar.DecorateType.syrup)
		{
		}
		else if (_type == CommonScrollBar.DecorateType.spoon)
		{
		}
		isDecorateChoose = true;//装饰物已经选中
    }

	/// <summary>
	/// DecorTypeScroll选中调用
	/// </summary>
	public void OnShowSprinkleScroll()
	{
		AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
		isDecorateChoose = false;//一使用滚动条，装饰物就置为不能被选中 这样滚动条里不会加入装饰物
		btnSprinkleHightLight.SetActive(true);
		btnCandyHighLight.SetActive(false);
		btnFruitHighLight.SetActive(false);
		scrollCandies.gameObject.SetActive(false);
		scrollFruits.gameObject.SetActive(false);
		scrollSprinkles.gameObject.SetActive(true);
		scrollSpoon.gameObject.SetActive(false);
		scrollSyrup.gameObject.SetActive(false);
		// Stops any slide still running from an earlier switch; otherwise a bar hidden or snapped
		// back here could keep moving up.
		scrollSprinkles.DOKill();
		scrollCandies.DOKill();
		scrollSyrup.DOKill();
		scrollSpoon.DOKill();
		scrollFruits.DOKill();
		AudioManager.Instance.PlaySoundEffect("Sounds/Selection bar move in");
		// The bar's own Show runs only after it arrives, while the other bars are snapped straight
		// to scrollPos without animation.
		scrollSprinkles.DOMove(scrollPosUp.position, 1f).OnComplete(() => scrollSprinkles.gameObject.GetComponent<CommonScrollBar>().Show());
		scrollFruits.position = scrollPos.position;
		scrollCandies.position = scrollPos.position;
		scrollSyrup.position = scrollPos.position;
		scrollSpoon.position = scrollPos.position;
	}
	/// <summary>
	/// DecorTypeScroll选中调用
	/// </summary>
	public void OnShowCandyScroll()
	{
		AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
		isDecorateChoose = false;//一使用滚动条，装饰物就置为不能被选中 这样滚动条里不会加入装饰物
		btnSprinkleHightLight.SetActive(false);
		btnCandyHighLight.SetActive(true);
		btnFruitHighLight.SetActive(false);
		scrollCandies.gameObject.SetActive(true);
		scrollFruits.gameObject.SetActive(false);
		scrollSprinkles.gameObject.SetActive(false);
		scrollSpoon.gameObject.SetActive(false);
		scrollSyrup.gameObject.SetActive(false);
		scrollSprinkles.DOKill();
		scrollCandies.DOKill();
		scrollSyrup.DOKill();
		scrollSpoon.DOKill();
		scrollFruits.DOKill();
		AudioManager.Instance.PlaySoundEffect("Sounds/Selection bar move in");
		scrollCandies.DOMove(scrollPosUp.position, 1f).OnComplete(() => scrollCandies.gameObject.GetComponent<CommonScrollBar>().Show());
		scrollFruits.position = scrollPos.position;
		scrollSprinkles.position = scrollPos.position;
		scrollSyrup.position = scrollPos.position;
		scrollSpoon.position = scrollPos.position;
	}

	public void OnShowFruitScroll()
	{
		AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
		isDecorateChoose = false;//一使用滚动条，装饰物就置为不能被选中 这样滚动条里不会加入装饰物
		btnSprinkleHightLight.SetActive(false);
		btnCandyHighLight.SetActive(false);
		btnFruitHighLight.SetActive(true);
		scrollCandies.gameObject.SetActive(false);
		scrollFruits.gameObject.SetActive(true); 
		scrollSprinkles.gameObject.SetActive(false);
		scrollSpoon.gameObject.SetActive(false);
		scrollSyrup.gameObject.SetActive(false);
		scrollSprinkles.DOKill();
		scrollCandies.DOKill();
		scrollSyrup.DOKill();
		scrollSpoon.DOKill();
		scrollFruits.DOKill();
		AudioManager.Instance.PlaySoundEffect("Sounds/Selection bar move in");
		scrollFruits.DOMove(scrollPosUp.position, 1f).OnComplete(() => scrollFruits.gameObject.GetComponent<CommonScrollBar>().Show());
		scrollSprinkles.position = scrollPos.position;
		scrollCandies.position = scrollPos.position;
		scrollSyrup.position = scrollPos.position;
		scrollSpoon.position = scrollPos.position;
	}

	/// <summary>
	/// Unlike the sprinkle, candy and fruit switches, this leaves the highlight buttons untouched
	/// and calls no CommonScrollBar.Show after the slide.
	/// </summary>
	public void OnShowSyrupScroll()
	{
		AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
		isDecorateChoose = false;//一使用滚动条，装饰物就置为不能被选中 这样滚动条里不会加入装饰物
		scrollCandies.gameObject.SetActive(false);
		scrollFruits.gameObject.SetActive(false);
		scrollSprinkles.gameObject.SetActive(false);
		scrollSpoon.gameObject.SetActive(false);
		scrollSyrup.gameObject.SetActive(true);
		scrollSprinkles.DOKill();
		scrollCandies.DOKill();
		scrollSyrup.DOKill();
		scrollSpoon.DOKill();
		scrollFruits.DOKill();
		scrollFruits.position = scrollPos.position;
		scrollSprinkles.position = scrollPos.position;
		scrollCandies.position = scrollPos.position;
		scrollSpoon.position = scrollPos.position;
		AudioManager.Instance.PlaySoundEffect("Sounds/Selection bar move in");
		scrollSyrup.DOMove(scrollPosUp.position, 1f);
	}

	/// <summary>
	/// Same pattern as OnShowSyrupScroll, with the spoon bar shown instead.
	/// </summary>
	public void OnShowSpoonScroll()
	{
		AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
		isDecorateChoose = false;//一使用滚动条，装饰物就置为不能被选中 这样滚动条里不会加入装饰物
		scrollCandies.gameObject.SetActive(false);
		scrollFruits.gameObject.SetActive(false);
		scrollSprinkles.gameObject.SetActive(false);
		scrollSpoon.gameObject.SetActive(true);
		scrollSyrup.gameObject.SetActive(false);
		scrollSprinkles.DOKill();
		scrollCandies.DOKill();
		scrollSyrup.DOKill();
		scrollSpoon.DOKill();
		scrollFruits.DOKill();
		scrollFruits.position = scrollPos.position;
		scrollSprinkles.position = scrollPos.position;
		scrollCandies.position = scrollPos.position;
		scrollSyrup.position = scrollPos.position;
		AudioManager.Instance.PlaySoundEffect("Sounds/Selection bar move in");
		scrollSpoon.DOMove(scrollPosUp.position, 1f);
	}

	// Use this for initialization
	void Start()
	{
		isDecorateChoose = false;
		isFinished = false;
		// Every decoration spawned later in Update shares this one checker.
		checker = new PaintChecker();
        checker.Init(30, 54);
		AudioManager.Instance.PlaySoundEffect("VO/Time to decorate");
	}
    /// <summary>
    /// 初始化杯子
    /// </summary>
    /// <param name="mouldIndex"> 杯子编号</param>
	public void Init(int mouldIndex, int chocolateIndex, Action callback = null)
    {
		// Mould numbers are zero-based here but one-based in asset names: mouldIndex 0 loads
		// mould/ice1.png and the cup sprite mould/d1.
		_chocolateIndex = chocolateIndex;
		_cupIndex = mouldIndex;
		_iceCreamCollider = new PolygonCollider2D[1];
		// The cup stays hidden until the ice texture finishes loading in the coroutine; then it
		// gets its sprite and appears, and only after that does callback run.
		cup[0].gameObject.SetActive(false);
		StartCoroutine(
        SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "mould/ice" + (mouldIndex + 1) + ".png",
         iceCream[0].gameObject.GetComponent<Image>(),
         ()=>{
             cup[0].gameObject.GetComponent<Image>().overrideSprite = Resources.Load("mould/d" + (mouldIndex + 1), typeof(Sprite)) as Sprite;
             cup[0].gameObject.SetActive(true);
             if(callback!=null)callback();
         }
         )
     );
		// Sets the chocolate layer's asset path; mould 0 with chocolate 3 gives
		// chocolate/mold1/3.png.
		iceCream[1].gameObject.GetComponent<DynamicAsset>().url = "chocolate/mold" + (mouldIndex + 1) + "/" + chocolateIndex + ".png";
		// Only this one collider is enabled here; the others keep whatever state they had.
		_iceCreamCollider[0] = collider[mouldIndex];
		_iceCreamCollider[0].gameObject.SetActive(true);
	}

	/// <summary>
	/// Rainbow variant of Init with the same collider setup, plus the stick, flower, fruit, gummy,
	/// chocolate and juice layers. Unlike Init it uses mouldIndex without adding one, so mould 0
	/// loads mould/model0.png.
	/// </summary>
	public void InitForRainbow(int mouldIndex, int chocolateIndex, int flowerIndex, int[] juiceIndex, int stickIndex, int fruitIndex, int gummyIndex, Action callBack = null)
	{
		_chocolateIndex = chocolateIndex;
		_cupIndex = mouldIndex;
		_iceCreamCollider = new PolygonCollider2D[1];
		_iceCreamCollider[0] = collider[mouldIndex];
		_iceCreamCollider[0].gameObject.SetActive(true);
		stick.overrideSprite = Resources.Load<Sprite>("mould/stick/" + stickIndex);
		// Resizes the stick image to the new sprite's pixel size.
		stick.SetNativeSize();
		modelFlower.Init(flowerIndex);
		modelFruit.Init(fruitIndex);
		modelGummy.Init(gummyIndex);
		StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "mould/model" + mouldIndex + ".png", mouldDown.gameObject.GetComponent<Image>(), null));
		// Only chocolate[0] is set up.
		for (int i = 0; i < 1; i++)
		{
			chocolate[i].gameObject.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("chocolate/icecream/p" + chocolateIndex);
			chocolate[i].gameObject.GetComponent<Image>().material = Resources.Load<Material>("chocolate/dipping/model" + mouldIndex + "_mat");
			// Mould 2 gets its chocolate layer nudged 0.12 world units to the right.
			if (mouldIndex == 2)
			{
				chocolate[i].position = new Vector3(chocolate[i].position.x + 0.12f, chocolate[i].position.y, chocolate[i].position.z);
			}
		}
		// juiceIndex needs at least as many entries as ices, taken in order; a juice value of 4
		// loads RainbowIce/p4.0.
		int count = 0;
		foreach (var item in ices)
		{
			item.overrideSprite = Resources.Load<Sprite>("RainbowIce/p" + juiceIndex[count] + ".0");
			item.material = Resources.Load<Material>("RainbowIce/model" + mouldIndex);
			count++;
		}
	}
	// Update is called once per frame
	void Update()
	{
		if (isDecorateChoose)
        {
			if (Input.GetMouseButtonDown(0))
			{
				// The bottom collider is enabled only for this one raycast when sprinkling, so for
				// other types a tap there hits nothing of ours.
				if (_type == CommonScrollBar.DecorateType.sprinkles)
				{
					col.enabled = true;
				}
				Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				// A zero-direction ray tests only the point under the cursor.
				RaycastHit2D hit = Physics2D.Raycast(pos, Vector2.zero);
				// Disabled again right away, whatever the raycast found.
				col.enabled = false;
				if (hit.collider != null)
				{
					// Matches the hit against the mould's enabled collider.
					foreach (PolygonCollider2D iceCreamCollider in _iceCreamCollider)
					{
						if (hit.collider == iceCreamCollider)
						{
							if (_type == CommonScrollBar.DecorateType.sprinkles)
							{///装饰是撒料时
								AudioManager.Instance.PlaySoundEffect("Sounds/Shake sprinkles");
								// Sprinkles spawn a different prefab, and unlike other types they
								// do not record the tap in the checker.
								GameObject prefab = Resources.Load("Prefabs/MoreDecorateEx", typeof(GameObject)) as GameObject;
								GameObject decoration = Instantiate(prefab);
								Vector2 localPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
								decoration.transform.position = new Vector3(localPos.x, localPos.y, 0);
								decoration.transform.SetParent(decorateParent);
								MoreDecorateItemsEx decorateItems = decoration.GetComponent<MoreDecorateItemsEx>();
								// Each decoration gets the selected index and type, the mould
								// collider and the shared checker.
								decorateItems.Init(_index, _type, _iceCreamCollider, checker);
								isFinished = true;

							}
                            else
                            {//除了撒料其他装饰时的情况
								GameObject prefab = Resources.Load("Prefabs/DecorateItemEx", typeof(GameObject)) as GameObject;
								GameObject decoration = Instantiate(prefab);
								Vector2 localPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
								// Records the tap in screen coordinates, before the position is
								// applied.
								checker.OnDataAppend(Input.mousePosition);
								decoration.transform.position = new Vector3(localPos.x, localPos.y, 0);
								// Syrup and spoon pieces go under their own parents; everything
								// else shares decorateParent.
								if (_type == CommonScrollBar.DecorateType.syrup)
								{
									decoration.transform.SetParent(syrupParent);
								}
								else if (_type == CommonScrollBar.DecorateType.spoon)
								{
									decoration.transform.SetParent(spoonParent);
								}
								else
								{
									decoration.transform.SetParent(decorateParent);

								}
								DecorateItemEx decorateItem = decoration.GetComponent<DecorateItemEx>();
								decorateItem.Init(_index, _type, _iceCreamCollider, checker);
								isFinished = true;
								break;
							}
						}
					}
					// A sprinkles tap on the bottom area spawns the same way as on the treat; col
					// was disabled after the raycast, but the hit result still refers to it.
					if (col == hit.collider && _type == CommonScrollBar.DecorateType.sprinkles)
					{
						AudioManager.Instance.PlaySoundEffect("Sounds/Shake sprinkles");
						GameObject prefab = Resources.Load("Prefabs/MoreDecorateEx", typeof(GameObject)) as GameObject;
						GameObject decoration = Instantiate(prefab);
						Vector2 localPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
						decoration.transform.position = new Vector3(localPos.x, localPos.y, 0);
						decoration.transform.SetParent(decorateParent);
						MoreDecorateItemsEx decorateItems = decoration.GetComponent<MoreDecorateItemsEx>();
						decorateItems.Init(_index, _type, _iceCreamCollider, checker);
						isFinished = true;
					}
				}
			}
		}
	}
}
