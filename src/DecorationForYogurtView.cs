/*
 * Runs the decorating step for a cup of frozen yogurt. Init fills the cup and the scoop slots,
 * each tab button slides one of five scroll lists into view, and OnDecorateChoose records which
 * item and category the player picked. Update then turns each left click into a placed decoration
 * when it lands on a scoop collider, or, for sprinkles only, on the background collider. The
 * picked index and type sit in fields shared between OnDecorateChoose and Update, and
 * isDecorateChoose blocks placement until a pick is made after the latest tab change. Placed items
 * are parented under decorateParent or syrupParent, which ReadyToShotForSpoon and ShotForSpoonOK
 * hide and restore around a capture.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


/// <summary>
/// 装饰界面的类
/// </summary>
public class DecorationForYogurtView : MonoBehaviour
{
	#region 成员变量
	/// <summary>
	/// Background hit area for sprinkles; Update switches it on just before its raycast when
	/// sprinkles are picked and off again right after each click's raycast.
	/// </summary>
	[HideInInspector]
	public BoxCollider2D col;
	//私有变量
	private PolygonCollider2D[] _iceCreamCollider;
	/// <summary>
	/// 撒粉的滚动列表
	/// </summary>
	public Transform scrollSprinkles;
	/// <summary>
	/// 糖果的滚动列表
	/// </summary>
	public Transform scrollCandies;
	/// <summary>
	/// 水果的滚动列表
	/// </summary>
	public Transform scrollFruits;
	/// <summary>
	/// 糖浆的滚动列表
	/// </summary>
	public Transform scrollSyrup;
	/// <summary>
	/// 勺子的滚动列表
	/// </summary>
	public Transform scrollSpoon;
	/// <summary>
	/// 滚动列表的起始位置
	/// </summary>
	public Transform scrollPos;
	/// <summary>
	/// 滚动列表的到达位置
	/// </summary>
	public Transform scrollPosUp;
	/// <summary>
	/// 撒粉，糖果，水果的父节点
	/// </summary>
	public Transform decorateParent;//0 撒粉，1糖果，2水果
	/// <summary>
	/// 糖浆父节点
	/// </summary>
	public Transform syrupParent;
	/// <summary>
	/// 勺子父节点
	/// </summary>
	public Transform spoonParent;

	/// <summary>
	/// Spoon preview image; OnDecorateChoose points its url at the chosen spoon and scales it in
	/// from zero.
	/// </summary>
	public DynamicAsset asset;


	/// <summary>
	/// 撒粉，糖果，水果，糖浆装饰是否完成
	/// </summary>
	public bool isFinished;

	/// <summary>
	/// Scoop colliders by slot; Init copies the in-use ones into the private array that Update
	/// tests hits against and deactivates the rest.
	/// </summary>
	public PolygonCollider2D[] collider;
	/// <summary>
	/// Scoop images by slot, indexed in step with collider; Init needs both arrays to be at least
	/// as long as the array of chosen flavours.
	/// </summary>
	public Transform[] iceCream;
	/// <summary>
	/// Two cup images: Init gives index 0 the "_1" sprite and index 1 the "_2" sprite of the chosen
	/// cup.
	/// </summary>
	public Transform[] cup;
	public UnityEngine.UI.Image imgScreenShot;
	public Camera camera;
    /// <summary>
    /// 用来判断选择了，装饰品后，才可以放到游戏中
    /// </summary>
    public bool isDecorateChoose;
    private int _cupIndex;
    private int[] _iceCreamChosen;
	/// <summary>
	/// Handed to every placed item through its Init; Start replaces any inspector value with a
	/// fresh instance.
	/// </summary>
	public PaintChecker checker;
    public Transform UIInfo;

   /// <summary>
   /// Tab highlights: each OnShow...Scroll method turns on one of these five and turns off the
   /// other four.
   /// </summary>
   public GameObject btnSprinkleHighLight;
   public GameObject btnCandyHighLight;
   public GameObject btnFruitHighLight;
   public GameObject btnSpoonHightLight;
   public GameObject btnSyrupHightLight; 
    /// <summary>
    /// Toggled together with UI by Show and hide.
    /// </summary>
    public Transform LogicView;
    public Transform UI;
    public UnityEngine.UI.Button btnNext;
    #endregion
    #region 公共方法

    #region 隐藏UI
    public void hideUIInfo()
    {
        UIInfo.gameObject.SetActive(false);
    }
    #endregion

    #region 显示UI
    public void ShowUIInfo()
    {
        UIInfo.gameObject.SetActive(true);
    }
    #endregion
    #region 勺子相关的截图准备
    /// <summary>
    /// Hides the decorate and syrup layers ahead of a spoon capture; they stay hidden until
    /// ShotForSpoonOK turns both back on.
    /// </summary>
    public void ReadyToShotForSpoon()
    {
        decorateParent.gameObject.SetActive(false);  
        syrupParent.gameObject.SetActive(false);  
    }
    public void ShotForSpoonOK()
    {
        decorateParent.gameObject.SetActive(true); 
        syrupParent.gameObject.SetActive(true); 
    }
    #endregion

    #region 显示当前界面
    /// <summary>
    /// 装饰界面 显示
    /// </summary>
    public void Show()
    {
        this.gameObject.SetActive(true);
        UI.gameObject.SetActive(true);
        LogicView.gameObject.SetActive(true);
    }
    #endregion
    #region 下一步按钮显示
    /// <summary>
    /// Only animates when the button is hidden; hide leaves its scale at zero, so each reveal grows
    /// it from 0 to 1 over 0.5 s, and calls made while it is visible do nothing.
    /// </summary>
    public void ShowNextButton()
    {
        if (btnNext.gameObject.activeSelf == false)
        {
            btnNext.gameObject.SetActive(true);
            btnNext.transform.DOScale(Vector3.one, 0.5f);
        }

    }
    #endregion
    #region 隐藏当前界面
    /// <summary>
    /// 装饰界面 隐藏
    /// </summary>
    public void hide()
    {
        // Scale is zeroed here so the next ShowNextButton has something to grow from.
        btnNext.gameObject.SetActive(false);
        btnNext.transform.localScale = Vector3.zero;
        this.gameObject.SetActive(false);
        UI.gameObject.SetActive(false);
        LogicView.gameObject.SetActive(false);
    }
    #endregion

    #region 装饰选择
   
    /// <summary>
    /// Last picked item index and category, written by OnDecorateChoose and read by Update when a
    /// click places an item.
    /// </summary>
    private int _index;
    private CommonScrollBar.DecorateType _type;
    /// <summary>
    /// 具体装饰的选择,主要用来在冰淇淋上添加装饰品
    /// </summary>
    /// <param name="index"></param>
    public void OnDecorateChoose(int index,CommonScrollBar.DecorateType type)
    {
        _index = index;
        _type = type;
        // Arms placement in Update; each OnShow...Scroll method disarms it again.
        isDecorateChoose = true;
		AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
		// Random.Range with int bounds excludes the upper one, so the voice for one of the indices
		// 0 to 7 plays.
		AudioManager.Instance.PlaySoundEffect(CommonDef.GetInstance().getChoiceVoicePath(Random.Range(0,8)));
		// Spoons are not placed by clicking; picking one only swaps the preview image, e.g. index
		// 2 loads "dec_game/spoon/spoon2.png".
		if (type == CommonScrollBar.DecorateType.spoon)
        {
            // A running scale-in is killed first so a quick second pick restarts from zero instead
            // of competing with the old tween.
            asset.transform.DOKill();
            asset.transform.localScale = Vector3.zero;
            asset.url = "dec_game/spoon/spoon" + _index + ".png";
            _SpoonIndex = index;
            asset.transform.DOScale(Vector3.one,0.5f);

        }
        
    }
    #endregion
    /// <summary>
    /// Stays -1 until a spoon is picked; picks from other categories never change it.
    /// </summary>
    private int _SpoonIndex = -1;
    #region 获得当前的勺子id
    public int getSpoonIndex()
    {
        return _SpoonIndex;
    }

    #endregion
    #region 按钮响应

    #region 显示撒粉
    public void OnShowSprinkleScroll()
    {
        // Clearing the flag means a click cannot place an item from the previous category until a
        // new item is picked from this list.
        isDecorateChoose = false;
		btnSprinkleHighLight.SetActive(true);
		btnCandyHighLight.SetActive(false);
		btnFruitHighLight.SetActive(false);
		btnSpoonHightLight.SetActive(false);
		btnSyrupHightLight.SetActive(false);
		scrollCandies.gameObject.SetActive(false);
        scrollFruits.gameObject.SetActive(false);
        scrollSprinkles.gameObject.SetActive(true);
        scrollSpoon.gameObject.SetActive(false);
        scrollSyrup.gameObject.SetActive(false);

		// All five tweens are killed so a list still sliding in from an earlier tab stops before
		// it is snapped back to scrollPos below.
		scrollSprinkles.DOKill();
        scrollCandies.DOKill();
        scrollSyrup.DOKill();
        scrollSpoon.DOKill();
        scrollFruits.DOKill();

        // The chosen list slides from wherever it is to scrollPosUp over 1 s and only then has its
        // CommonScrollBar shown; the other four are put back at the start position so their next
        // slide-in begins there.
        scrollSprinkles.DOMove(scrollPosUp.position, 1.0f).OnComplete(() =>
        {
            scrollSprinkles.gameObject.GetComponent<CommonScrollBar>().Show();
        });
        scrollFruits.position = scrollPos.position;
        scrollCandies.position = scrollPos.position;
        scrollSyrup.position = scrollPos.position;
        scrollSpoon.position = scrollPos.position;
		AudioManager.Instance.PlaySoundEffect("Sounds/Selection bar move in");
		AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
	}
    #endregion
    #region 显示糖果
    /// <summary>
    /// Same sequence as OnShowSprinkleScroll, with the candy list brought up.
    /// </summary>
    public void OnShowCandyScroll()
    {
        isDecorateChoose = false;
		btnSprinkleHighLight.SetActive(false);
		btnCandyHighLight.SetActive(true);
		btnFruitHighLight.SetActive(false);
		btnSpoonHightLight.SetActive(false);
		btnSyrupHightLight.SetActive(false);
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

        scrollCandies.DOMove(scrollPosUp.position, 1.0f).OnComplete(() =>
        {
            scrollCandies.gameObject.GetComponent<CommonScrollBar>().Show();
        });
        scrollFruits.position = scrollPos.position;
        scrollSprinkles.position = scrollPos.position;
        scrollSyrup.position = scrollPos.position;
        scrollSpoon.position = scrollPos.position;
		AudioManager.Instance.PlaySoundEffect("Sounds/Selection bar move in");
		AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
	}
    #endregion
    #region 显示水果列表
    /// <summary>
    /// Same sequence as OnShowSprinkleScroll, with the fruit list brought up.
    /// </summary>
    public void OnShowFruitScroll()
    {
        isDecorateChoose = false;
		btnSprinkleHighLight.SetActive(false);
		btnCandyHighLight.SetActive(false);
		btnFruitHighLight.SetActive(true);
		btnSpoonHightLight.SetActive(false);
		btnSyrupHightLight.SetActive(false);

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

        scrollFruits.DOMove(scrollPosUp.position, 1.0f).OnComplete(() =>
        {
            scrollFruits.gameObject.GetComponent<CommonScrollBar>().Show();
        });
        scrollSprinkles.position = scrollPos.position;
        scrollCandies.position = scrollPos.position;
        scrollSyrup.position = scrollPos.position;
        scrollSpoon.position = scrollPos.position;
		AudioManager.Instance.PlaySoundEffect("Sounds/Selection bar move in");
		AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
	}
    #endregion
    #region 显示糖浆
    /// <summary>
    /// Same sequence as OnShowSprinkleScroll, with the syrup list brought up; here the other lists
    /// are reset before the tween starts.
    /// </summary>
    public void OnShowSyrupScroll()
    {
        isDecorateChoose = false;
		btnSprinkleHighLight.SetActive(false);
		btnCandyHighLight.SetActive(false);
		btnFruitHighLight.SetActive(false);
		btnSpoonHightLight.SetActive(false);
		btnSyrupHightLight.SetActive(true);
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

        scrollSyrup.DOMove(scrollPosUp.position, 1.0f).OnComplete(() =>
        {
            scrollSyrup.gameObject.GetComponent<CommonScrollBar>().Show();
        });
		AudioManager.Instance.PlaySoundEffect("Sounds/Selection bar move in");
		AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
	}
    #endregion
    #region 勺子
    /// <summary>
    /// Same sequence as OnShowSyrupScroll, with the spoon list brought up.
    /// </summary>
    public void OnShowSpoonScroll()
    {
        isDecorateChoose = false;
		btnSprinkleHighLight.SetActive(false);
		btnCandyHighLight.SetActive(false);
		btnFruitHighLight.SetActive(false);
		btnSpoonHightLight.SetActive(true);
		btnSyrupHightLight.SetActive(false);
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
        scrollSpoon.DOMove(scrollPosUp.position,1.0f).OnComplete(() =>
        {
            scrollSpoon.gameObject.GetComponent<CommonScrollBar>().Show();
            
        });
		AudioManager.Instance.PlaySoundEffect("Sounds/Selection bar move in");
		AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
	}
    #endregion
    #endregion


    #endregion

    #region 生命周期
    // Use this for initialization
    void Start()
    {
        // Both flags start cleared so no click places anything before a pick.
        isDecorateChoose = false;
        isFinished = false;
		checker = new PaintChecker();
		checker.Init(30, 54);
		AudioManager.Instance.PlaySoundEffect("VO/Time to decorate");
	}

	/// <summary>
	/// Sets up the cup and scoops. Counting stops at the first -1, so [3, 5, -1, 2] gives two
	/// scoops: slots 0 and 1 load "IceCream/cup_cream3.png" and "IceCream/cup_cream5.png", and
	/// slots 2 and 3 have collider and image deactivated.
	/// </summary>
	public void Init(int cupIndex,int[] iceCreamChosen)
	{
		_iceCreamChosen = iceCreamChosen;
        _cupIndex = cupIndex;
        int icecreamCount = 0;
        for (int i=0;i < iceCreamChosen.Length;i++)
        {
            if (iceCreamChosen[i] == -1)
                break;
            icecreamCount++;
        }
        // When the first entry is -1 the private collider array is not created and no slot is
        // hidden.
        if (icecreamCount > 0)
        {
            _iceCreamCollider = new PolygonCollider2D[icecreamCount];
            for (int i = 0; i < iceCreamChosen.Length; i++)
            {
                if (i < icecreamCount)
                {
                    iceCream[i].gameObject.GetComponent<DynamicAsset>().url = "IceCream/cup_cream" + iceCreamChosen[i] + ".png";
                    _iceCreamCollider[i] = collider[i];
                }
                else
                {
                    collider[i].gameObject.SetActive(false);
                    iceCream[i].gameObject.SetActive(false);
                }
            }	//按冰淇淋类型
        }
		// For cupIndex 2 this loads "Cup/cup2_1" and "Cup/cup2_2" from Resources and sets them as
		// override sprites.
		cup[0].gameObject.GetComponent<UnityEngine.UI.Image>().overrideSprite = Resources.Load("Cup/cup" + cupIndex + "_1", typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
		cup[1].gameObject.GetComponent<UnityEngine.UI.Image>().overrideSprite = Resources.Load("Cup/cup" + cupIndex + "_2", typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
	}

    #region 更新每一帧

    // Update is called once per frame
    void Update()
    {
        #region 界面完成
        // Clicks are ignored until OnDecorateChoose has armed placement.
        if (isDecorateChoose == true)
        {     
            if (Input.GetMouseButtonDown(0))   //说明当前装饰品是可以放到游戏中的
            {
                // The background collider takes part in this raycast only for sprinkles, and the
                // line after the raycast switches it off whatever the type.
                if (_type == CommonScrollBar.DecorateType.sprinkles)
                {
                    col.enabled = true;
                }
                // A zero-direction 2D raycast acts as a point test at the click's world position.
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                col.enabled = false;
                if (hit.collider != null)
                {
                     // Finds the scoop that was hit by comparing the hit collider with each active
                     // scoop collider.
                     foreach (PolygonCollider2D icecreamCollider in _iceCreamCollider)//判断是哪个冰淇淋
                    {
                        if (hit.collider == icecreamCollider)
                        {
                            // Candy, fruit and syrup: one DecorateItemEx is spawned at the click,
                            // and the click is also reported to the shared checker.
                            if (_type != CommonScrollBar.DecorateType.sprinkles && _type != CommonScrollBar.DecorateType.spoon)
                            {

                                GameObject prefab = Resources.Load("Prefabs/DecorateItemEx", typeof(GameObject)) as GameObject;
                                GameObject item = Instantiate(prefab);
                                Vector2 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);//点击时射线点的世界坐标
                                // The screen-space mouse position is passed, not the world
                                // position computed above.
                                checker.OnDataAppend(Input.mousePosition, true);
                                item.transform.position = new Vector3(worldPos.x, worldPos.y, 0);
                                // Syrup goes under syrupParent and everything else under
                                // decorateParent; ReadyToShotForSpoon hides both.
                                if (_type == CommonScrollBar.DecorateType.syrup)
                                {
                                    item.transform.SetParent(syrupParent);
                                }
                                else if(_type == CommonScrollBar.DecorateType.spoon)
                                {
                                    item.transform.SetParent(spoonParent);
                                }
                                else
                                {
                                    item.transform.SetParent(decorateParent);
                                }

                                DecorateItemEx decorate = item.GetComponent<DecorateItemEx>();
                                // Each item receives all scoop colliders and the shared checker.
                                decorate.Init(_index, _type, _iceCreamCollider,checker);
                                isFinished = true;
                                // Stops after the first matching scoop.
                                break;

                            }
                            else if(_type == CommonScrollBar.DecorateType.sprinkles)
                            {
                                // Sprinkles on a scoop spawn a MoreDecorateEx group instead and
                                // play the shake sound; the checker is handed over but no click is
                                // appended here.
                                GameObject prefab = Resources.Load("Prefabs/MoreDecorateEx", typeof(GameObject)) as GameObject;
                                GameObject item = Instantiate(prefab);
                                Vector2 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);//点击时射线点的世界坐标
                                item.transform.position = new Vector3(worldPos.x, worldPos.y, 0);
                                item.transform.SetParent(decorateParent);
                                MoreDecorateItemsEx decorate = item.GetComponent<MoreDecorateItemsEx>();
                                decorate.Init(_index, _type, _iceCreamCollider,checker);
								AudioManager.Instance.PlaySoundEffect("Sounds/Shake sprinkles");
								isFinished = true;
                            }
                        }
                    }
                    // Sprinkles can also land on the background; a hit on a scoop never reaches
                    // this branch, because the hit collider is then a scoop collider and not col.
                    if (col == hit.collider && _type == CommonScrollBar.DecorateType.sprinkles)   //单击放到背景颜色上
                    {
                        GameObject prefab = Resources.Load("Prefabs/MoreDecorateEx", typeof(GameObject)) as GameObject;
                        GameObject item = Instantiate(prefab);
                        Vector2 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);//点击时射线点的世界坐标
                        item.transform.position = new Vector3(worldPos.x, worldPos.y, 0);
                        item.transform.SetParent(decorateParent);
                        MoreDecorateItemsEx decorate = item.GetComponent<MoreDecorateItemsEx>();
                        decorate.Init(_index, _type, _iceCreamCollider,checker);
						AudioManager.Instance.PlaySoundEffect("Sounds/Shake sprinkles");
						isFinished = true;
                    }
                }
            }

        }

        #endregion
    }
    #endregion
    #endregion
}
