/*
 * Runs the gummy step. Init rebuilds the scene from earlier choices: the mould image and its two
 * shadow masks, the fruit and flower models, and two juice layers. Start slides the choice bar in.
 * OnClick spawns the chosen gummy prefab under parent, gives it the drop collider, and grows it
 * before showing the hand hint. Update polls that gummy's own isFinished and latches isFinished
 * here, after which OnClick ignores further picks.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ChooseGummyView : MonoBehaviour
{
    public int _gummyIndex;

    /// <summary>
    /// The single gummy instance in the scene, replaced on each new pick.
    /// </summary>
    private GameObject _gummy;
    public Transform gummyPos;
    public Transform scroll;
    public Transform scrollPos;
    public Transform parent;
    public BoxCollider2D col;
    public bool isFinished;
    public bool canTouch = true;
    public Transform mould;
    public GameObject mouldShadow;
    public GameObject mouldUpShadow;
    public Image[] imgJuiceUp;
    public Image[] imgJuice;
    public Transform Stick;
    public FruitModelForUI modelFruit;
    public flowerModel modelFlower;

    public UnlockItem[] locker;



    public Transform gameView;

    public Button btnNext;
    public Transform UI;
    
    public void Show()
    {
        gameObject.SetActive(true);
        UI.gameObject.SetActive(true);
        gameView.gameObject.SetActive(true);
    }
    public void ShowNextButton()
    {
        if (!btnNext.gameObject.activeSelf)
        {
            btnNext.gameObject.SetActive(true);
            btnNext.transform.DOScale(Vector3.one,0.5f);
        }
    }
    public void hide()
    {
        btnNext.gameObject.SetActive(false);
        btnNext.transform.localScale = Vector3.zero;
        gameObject.SetActive(false);
        UI.gameObject.SetActive(false);
        gameView.gameObject.SetActive(false);
    }
    public HandTips hand;
    public void OnClick(int gummyIndex)
    {
        // Indices are 1-based here, so gummy 2 checks locker[1]; the store check runs before the
        // isFinished guard, so locked items still open the store.
        if (locker[gummyIndex - 1] != null && !UnlockManager.instance.GetUnlockItem(locker[gummyIndex - 1].id))
        {
            GameObject UI = GameObject.FindWithTag("UITag");
            CommonDef.GetInstance().ShowMiniStore(UI.transform, MiniStore.StoreType.decorate, locker[gummyIndex - 1].id, MiniStore.StoreType.store, null);
            return;
        }

        if (isFinished) return;
        _gummyIndex = gummyIndex;
        GameObject prefabGummy = Resources.Load<GameObject>("Prefabs/gummy"+gummyIndex);
        // Destroys the earlier gummy, so only one candy exists at a time.
        if (_gummy != null)
        {
            Destroy(_gummy);
            _gummy = null;
        }
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button",1f,0f);
        
        AudioManager.Instance.PlaySoundEffect(CommonDef.GetInstance().getChoiceVoicePath(UnityEngine.Random.Range(0,6)), 1f, 0f);
        // Turns on the drop target, which the new gummy receives as colForDrop.
        col.enabled = true;
        _gummy = Instantiate(prefabGummy);
        _gummy.transform.SetParent(parent);
        _gummy.transform.localScale = Vector3.zero;
        _gummy.transform.localPosition = Vector3.zero;

        gummy candy = _gummy.GetComponent<gummy>();
        candy.parent = parent;
        candy.colForDrop = col;
        // The gummy sits at local zero under parent, so dropPos is the parent's world position.
        candy.dropPos = _gummy.transform.position;
        _gummy.transform.DOScale(Vector3.one, 1f)
            .OnComplete(delegate()
            {
                // The hand hint appears only after the gummy has fully grown in.
                hand.ShowHand();
            });
    }

    public void Init(int mouldIndex,int fruitIndex,int[] juiceChosen,int flowerIndex,int stickIndex)
    {
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,
            "mould/model" + mouldIndex + ".png", mould.gameObject, null));
        modelFruit.Init(fruitIndex);
        modelFlower.Init(flowerIndex);
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,
            "mould/model" + mouldIndex + "_shadow.png", mouldShadow.GetComponent<Image>(), delegate ()
        {
            // The Mask is added only after the shadow sprite has loaded, so the mask takes that
            // sprite's shape.
            mouldShadow.AddComponent<Mask>();
        }));
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,
            "mould/model" + mouldIndex + "_shadow.png", mouldUpShadow.GetComponent<Image>(), delegate ()
            {
                mouldUpShadow.AddComponent<Mask>();
            }));
        // juiceChosen needs at least two entries. Suffix ".0" is the lower layer and ".1" the
        // upper one, so juice 3 loads p3.0 and p3.1.
        imgJuice[0].overrideSprite = Resources.Load("RainbowIce/p"+juiceChosen[0]+".0",typeof(Sprite)) as Sprite;
        imgJuice[1].overrideSprite = Resources.Load("RainbowIce/p"+juiceChosen[1]+".0",typeof(Sprite)) as Sprite;
        imgJuice[0].gameObject.SetActive(true);
        imgJuice[1].gameObject.SetActive(true);
        imgJuice[0].SetNativeSize();
        imgJuice[1].SetNativeSize();
        imgJuiceUp[0].overrideSprite = Resources.Load("RainbowIce/p"+juiceChosen[0]+".1",typeof(Sprite)) as Sprite;
        imgJuiceUp[1].overrideSprite = Resources.Load("RainbowIce/p"+juiceChosen[1]+".1",typeof(Sprite)) as Sprite;
        imgJuiceUp[0].gameObject.SetActive(true);
        imgJuiceUp[1].gameObject.SetActive(true);
        imgJuiceUp[0].SetNativeSize();
        imgJuiceUp[1].SetNativeSize();
    }
    void Start()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Slide the sight",1f,0f);
        AudioManager.Instance.PlaySoundEffect("VO/Let's add 20-gram gummy candies into the mold",1f,0f);
        scroll.DOMove(scrollPos.position, 1f);
    }

    void Update()
    {
        if (!isFinished)
        {
            if (_gummy != null)
            {
                // The component is fetched each frame. Once the candy reports finished, this flag
                // stays true.
                gummy candy = _gummy.GetComponent<gummy>();
                if (candy.isFinished)
                {
                    isFinished = true;
                }
            }
        }
    }
}
