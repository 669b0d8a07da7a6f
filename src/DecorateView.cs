/*
 * Runs the decorating step: side buttons slide in one of three scroll bars, picking an item in a
 * bar stores its index and type through OnDecorateChoose, and the next click in Update places that
 * item under decorateParent. Non-sprinkle items land only where the click hits the
 * PolygonCollider2D. Sprinkles also land on any other collider, because the BoxCollider2D is
 * switched on just for the raycast. Each placed item gets the shared PaintChecker built in Start,
 * so Start must run before the first placement. isFinished turns true after the first placement.
 */
using UnityEngine;
using DG.Tweening;

public class DecorateView : MonoBehaviour
{
    /// <summary>
    /// Switched on only during the sprinkles raycast in Update and off again right after it, so it
    /// widens the sprinkles drop area without catching other clicks.
    /// </summary>
    public BoxCollider2D col;
    public Transform scrollSprinkles;
    public Transform scrollCandies;
    public Transform scrollFruits;
    public Transform scrollPos;
    public Transform scrollPosUp;
    public Transform decorateParent;
    /// <summary>
    /// Latched to true by the first placed decoration and never set back to false here.
    /// </summary>
    public bool isFinished;
    /// <summary>
    /// Decorating surface: clicks that hit it place any item type, and it is handed to every placed
    /// item's Init.
    /// </summary>
    public PolygonCollider2D collider;
    public GameObject goJuice;
    public FruitModel fruitModel;
    public GameObject goChocolate;
    public UnityEngine.UI.Image imgScreenShot;
    public Camera camera;
    /// <summary>
    /// True from an item pick until a scroll bar is switched, so each bar switch needs a fresh pick
    /// before clicks place anything.
    /// </summary>
    public bool isDecorateChoose;

    public DoodleView doodleView;

    Fruit.FruitIndex _fruitIndex;
    int _juiceIndex;
    int _chocolateIndex;

    public GameObject btnSprinkleHighlight;
    public GameObject btnCandyHighlight;
    public GameObject btnFruitHighlight;

    int _stickIndex;
    public UnityEngine.UI.Image[] imgChocolate;
    public UnityEngine.UI.Image stick;
    public Transform UIInfo;
    public PaintChecker checker;

    public void hideUIInfo()
    {
        UIInfo.gameObject.SetActive(false);
    }

    public void ShowUIInfo()
    {
        UIInfo.gameObject.SetActive(true);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        UI.gameObject.SetActive(true);
    }

    public void ShowNextButton()
    {
        // The guard stops a repeat call from restarting the scale-in tween on a button that is
        // already showing.
        if(!btnNext.gameObject.activeSelf)
        {
            btnNext.gameObject.SetActive(true);
            // Grows from the zero scale that hide leaves behind, so the button pops in over half a
            // second.
            btnNext.transform.DOScale(Vector3.one, 0.5f);
        }
    }

    public void hide()
    {
        btnNext.gameObject.SetActive(false);
        // Resetting the scale to zero here is what gives ShowNextButton's DOScale something to
        // animate from next time.
        btnNext.transform.localScale = Vector3.zero;
        gameObject.SetActive(false);
        UI.gameObject.SetActive(false);
    }

    int _index;
    CommonScrollBar.DecorateType _type;

    public void OnDecorateChoose(int index, CommonScrollBar.DecorateType type)
    {
        // _index and _type are read by the next click in Update to choose the prefab and
        // initialise the item.
        _index = index;
        _type = type;
        isDecorateChoose = true;
        // Random.Range with ints excludes the upper bound, so the voice index is 0 to 7.
        AudioManager.Instance.PlaySoundEffect(CommonDef.GetInstance().getChoiceVoicePath(Random.Range(0, 8)), 1, 0);
    }

    public Transform UI;
    public UnityEngine.UI.Button btnNext;

    public void OnShowSprinkleScroll()
    {
        isDecorateChoose = false;
        btnSprinkleHighlight.SetActive(true);
        btnCandyHighlight.SetActive(false);
        btnFruitHighlight.SetActive(false);
        scrollCandies.gameObject.SetActive(false);
        scrollFruits.gameObject.SetActive(false);
        scrollSprinkles.gameObject.SetActive(true);
        // Killing the other bars' tweens stops a pending OnComplete from calling Show on a bar
        // that has just been hidden.
        scrollCandies.DOKill();
        scrollFruits.DOKill();

        // The chosen bar slides to scrollPosUp over one second and only then shows its contents.
        // The other two bars are snapped back to scrollPos so they start from there when picked
        // later.
        scrollSprinkles.DOMove(scrollPosUp.position, 1).OnComplete(
            () => { scrollSprinkles.gameObject.GetComponent<CommonScrollBar>().Show(); });
        scrollFruits.position = scrollPos.position;
        scrollCandies.position = scrollPos.position;
        AudioManager.Instance.PlaySoundEffect("Sounds/Selection bar move in", 1, 0);
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1, 0);
    }

    public void OnShowCandyScroll()
    {
        isDecorateChoose = false;
        btnSprinkleHighlight.SetActive(false);
        btnCandyHighlight.SetActive(true);
        btnFruitHighlight.SetActive(false);
        scrollCandies.gameObject.SetActive(true);
        scrollFruits.gameObject.SetActive(false);
        scrollSprinkles.gameObject.SetActive(false);
        scrollSprinkles.DOKill();
        scrollFruits.DOKill();
        // Mirrors OnShowSprinkleScroll with candies as the active bar: slide up, then Show, while
        // the other two are killed and parked at scrollPos.
        scrollCandies.DOMove(scrollPosUp.position, 1).OnComplete(
            () => { scrollCandies.gameObject.GetComponent<CommonScrollBar>().Show(); });
        scrollFruits.position = scrollPos.position;
        scrollSprinkles.position = scrollPos.position;
        AudioManager.Instance.PlaySoundEffect("Sounds/Selection bar move in", 1, 0);
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1, 0);
    }

    public void OnShowFruitScroll()
    {
        isDecorateChoose = false;
        btnSprinkleHighlight.SetActive(false);
        btnCandyHighlight.SetActive(false);
        btnFruitHighlight.SetActive(true);
        scrollCandies.gameObject.SetActive(false);
        scrollFruits.gameObject.SetActive(true);
        scrollSprinkles.gameObject.SetActive(false);
        scrollSprinkles.DOKill();
        scrollCandies.DOKill();
        // Same pattern again with fruits as the active bar.
        scrollFruits.DOMove(scrollPosUp.position, 1).OnComplete(
            () => { scrollFruits.gameObject.GetComponent<CommonScrollBar>().Show(); });
        scrollSprinkles.position = scrollPos.position;
        scrollCandies.position = scrollPos.position;
        AudioManager.Instance.PlaySoundEffect("Sounds/Selection bar move in", 1, 0);
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1, 0);
    }

    // Use this for initialization
    void Start()
    {
        isDecorateChoose = false;
        isFinished = false;
        // A new checker is created on every Start. Every item placed afterwards is handed this
        // same instance.
        checker = new PaintChecker ();
        checker.Init (30, 54);
        AudioManager.Instance.PlaySoundEffect("VO/Time to decorate", 1, 0);
    }

    public void Init(int juiceIndex, Fruit.FruitIndex fruitIndex, int chocolateIndex)
    {
        _juiceIndex = juiceIndex;
        _fruitIndex = fruitIndex;  
        _chocolateIndex = chocolateIndex;
        fruitModel.Init(_fruitIndex);
        goJuice.GetComponent<UnityEngine.UI.Image>().overrideSprite =
            Resources.Load("juiceice/" + _juiceIndex + ".0", typeof(Sprite)) as Sprite;
        goChocolate.GetComponent<UnityEngine.UI.Image>().overrideSprite =
            Resources.Load("chocolate/icecream/p" + _chocolateIndex, typeof(Sprite)) as Sprite;
    }
    public void InitForLoaf(int stickIndex, int chocolateIndex)
    {
        _chocolateIndex = chocolateIndex;
        _stickIndex = stickIndex;
        // Assumes imgChocolate has at least three entries. For chocolateIndex 2 the layers load
        // p2_0, p2_1 and p2_2 from chocolate/dipping.
        for (int i = 0; i < 3; ++i)
        {
            imgChocolate[i].overrideSprite = Resources.Load("chocolate/dipping/p" + _chocolateIndex + "_" + i, typeof(Sprite)) as Sprite;
        }
        stick.overrideSprite = Resources.Load("mould/stick/" + _stickIndex, typeof(Sprite)) as Sprite;
        // Resizes the stick Image to the loaded sprite's pixel size, so sticks of different shapes
        // keep their proportions.
        stick.SetNativeSize();
    }
    public void OnSetDecorate()
    {
		doodleView.OnSetDecorate (decorateParent);
    }

    // Update is called once per frame
    void Update()
    {
        // Acts only on the frame the button goes down, so holding or dragging places one item per
        // click.
        if (isDecorateChoose && Input.GetMouseButtonDown(0))
        {
            if (_type == CommonScrollBar.DecorateType.sprinkles)
            {
                col.enabled = true;
            }
            // A zero-direction 2D raycast works as a point test: it returns the collider under the
            // click's world position.
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            col.enabled = false;
            if (hit.collider != null)
            {
                if (hit.collider == collider)
                {
                    if (_type != CommonScrollBar.DecorateType.sprinkles)
                    {
                        GameObject prefab = Resources.Load("Prefabs/DecorateItem", typeof(GameObject)) as GameObject;
   
                        GameObject decoration = Instantiate(prefab);
                        // The Vector2 drops the camera's z, and z is then set to 0 so the item
                        // sits on the sprite plane.
                        Vector2 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        // The checker is fed the raw screen position, not the world position used
                        // for the item.
                        checker.OnDataAppend(Input.mousePosition, true, null);
                        decoration.transform.position = new Vector3(worldPos.x, worldPos.y, 0);
                        // SetParent keeps world position by default, so the position set just
                        // above survives the reparent.
                        decoration.transform.SetParent(decorateParent);
                        DecorateItem item = decoration.GetComponent<DecorateItem>();
                        // Set before Init so the item's Init can already use the final scale.
                        item.finalScale = new Vector3(0.7f, 0.7f, 0.7f);

                        item.Init(_index, _type, collider,checker);
                   
                        isFinished = true;
                       
                    }
                    else
                    {
                        AudioManager.Instance.PlaySoundEffect("Sounds/Shake sprinkles", 1, 0);
                        // Sprinkles use a different prefab and component than single items and
                        // skip the OnDataAppend call.
                        GameObject prefab = Resources.Load("Prefabs/MoreDecorate", typeof(GameObject)) as GameObject;
                        
                        GameObject decoration = Instantiate(prefab);
                        Vector2 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        
                        decoration.transform.position = new Vector3(worldPos.x, worldPos.y, 0);
                        
                        decoration.transform.SetParent(decorateParent);
                        MoreDecorateItems item = decoration.GetComponent<MoreDecorateItems>();
                        

                        item.Init(_index, _type, collider,checker);
                        
                        isFinished = true;
                    }
                }
                else if(_type == CommonScrollBar.DecorateType.sprinkles)//puting sprinkles outside
                {
                    AudioManager.Instance.PlaySoundEffect("Sounds/Shake sprinkles", 1, 0);
                    GameObject prefab = Resources.Load("Prefabs/MoreDecorate", typeof(GameObject)) as GameObject;
                    
                    GameObject decoration = Instantiate(prefab);
                    Vector2 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    
                    decoration.transform.position = new Vector3(worldPos.x, worldPos.y, 0);
                    
                    decoration.transform.SetParent(decorateParent);
                    MoreDecorateItems item = decoration.GetComponent<MoreDecorateItems>();
                    
                    
                    item.Init(_index, _type, collider,checker);
                    
                    isFinished = true;
                }
            }
        }
    }
}
