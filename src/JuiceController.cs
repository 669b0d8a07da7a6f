/*
 * Holds the cup-filling scene that Juice items report into; chooseIndex and isFinished are written
 * by those items, not here. Init, InitStepTwo and InitStepThree each slide the juice panel in and
 * load the chosen mould's cup and shadow images. Each also plays a voice line chosen by whether
 * fruitModel is assigned. The later steps restore juices poured earlier as full images and show
 * the stick and flower, and step three adds the gummy. Each shadow image becomes a Mask only after
 * its load finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class JuiceController : MonoBehaviour {

    /// <summary>
    /// Written by a Juice item when it is tapped.
    /// </summary>
    public int chooseIndex;

    /// <summary>
    /// Set by a Juice item when its pour completes; Start clears it.
    /// </summary>
    public bool isFinished;
    /// <summary>
    /// When assigned, it picks the voice lines here and makes Juice use RainbowIce sprites instead
    /// of streamed cup images.
    /// </summary>
    public FruitModelForUI fruitModel;
    public GameObject goMask;
    public GameObject goMask2;
    public GameObject goMask3;
    public Image cupDown;
    public Transform transJuice;
    public Transform stick;
    public flowerModel flowerModel;
    public GummyModel gummyModel;
    private int _fruitIndex;
    private int _mouldIndex;
    private int _stickIndex;
    private int _flowerIndex;
    /// <summary>
    /// Holds one entry after InitStepTwo and two after InitStepThree; each call replaces the array.
    /// </summary>
    private int[] _choseJuice;


    /// <summary>
    /// Step two fills entry 0 and step three fills entries 0 and 1, so the array needs that many
    /// elements.
    /// </summary>
    public Transform[] juice;

    public Button btnNext;
    public Transform UI;

    public void Show()
    {
        this.gameObject.SetActive(true);
        UI.gameObject.SetActive(true);
    }

    public void ShowNextButton()
    {
        if(!btnNext.gameObject.activeSelf)
        {
            btnNext.gameObject.SetActive(true);
            btnNext.transform.DOScale(Vector3.one,0.5f);
        }
    }

    public void hide()
    {
        btnNext.gameObject.SetActive(false);
        btnNext.transform.localScale = Vector3.zero;
        this.gameObject.SetActive(false);
        UI.gameObject.SetActive(false);
    }


	// Use this for initialization
	void Start () {
        isFinished = false;
	}

    public void Init(int fruitIndex, int mouldIndex)
    {
        _fruitIndex = fruitIndex;
        _mouldIndex = mouldIndex;
        if(fruitModel != null)
        {
            fruitModel.Init(_fruitIndex);
            AudioManager.Instance.PlaySoundEffect("VO/Then, pour 100-mililiter juice into the popsicle mold",1.0f,0.0f);
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("VO/Firstly, add 300-milimiter juice into the ice lolly cup",1.0f,0.0f);
        }
        AudioManager.Instance.PlaySoundEffect("Sounds/Slide the sight",1.0f,0.0f);
        // Slides the panel from its current spot to local x 0 over one second with InSine easing.
        transJuice.DOLocalMoveX(0.0f, 1f).SetEase(Ease.InSine);
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "mould/model" + mouldIndex+".png", cupDown));
        // The Mask is added in the load callback so the masking image already has its shadow
        // sprite.
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "mould/model" + mouldIndex + "_shadow.png", goMask.GetComponent<Image>(), ()=>{
            goMask.AddComponent<Mask>();
        }));
        // The stick stays hidden in the first step; the later steps show it.
        stick.gameObject.SetActive(false);
    }

    public void InitStepTwo(int fruitIndex, int mouldIndex, int stickIndex, int flowerIndex, int chosenJuice)
    {
        _fruitIndex = fruitIndex;
        _mouldIndex = mouldIndex;
        _stickIndex = stickIndex;
        _flowerIndex = flowerIndex;
        _choseJuice = new int[1];
        _choseJuice[0] = chosenJuice;

        if (fruitModel != null)
        {
            fruitModel.Init(_fruitIndex);
            AudioManager.Instance.PlaySoundEffect("VO/Then, pour 100-mililiter juice into the popsicle mold", 1.0f, 0.0f);
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("VO/Firstly, add 300-milimiter juice into the ice lolly cup", 1.0f, 0.0f);
        }
        AudioManager.Instance.PlaySoundEffect("Sounds/Slide the sight",1.0f,0.0f);
        transJuice.DOLocalMoveX(0.0f, 1f).SetEase(Ease.InSine);
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "mould/model" + mouldIndex + ".png", cupDown));
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "mould/model" + mouldIndex + "_shadow.png", goMask.GetComponent<Image>(), () => {
            goMask.AddComponent<Mask>();
        }));
        // Shows the juice poured earlier as already full; for example, chosenJuice 3 loads
        // RainbowIce/p3.0 at its native size.
        juice[0].gameObject.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("RainbowIce/p" + chosenJuice + ".0");
        juice[0].gameObject.GetComponent<Image>().SetNativeSize();
        juice[0].gameObject.GetComponent<Image>().fillAmount = 1.0f;
        // Loads the stick sprite by index, e.g. mould/stick/2, and sizes the image to it.
        stick.gameObject.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("mould/stick/" + stickIndex);
        stick.gameObject.GetComponent<Image>().SetNativeSize();
        stick.gameObject.SetActive(true);
        this.flowerModel.Init(flowerIndex);
    }


    public void InitStepThree(int fruitIndex, int mouldIndex, int stickIndex, int flowerIndex, int[] chosenJuice,int gummyIndex)
    {
        _fruitIndex = fruitIndex;
        _mouldIndex = mouldIndex;
        _stickIndex = stickIndex;
        _flowerIndex = flowerIndex;

        // Only the first two entries of chosenJuice are read, so it needs at least two.
        _choseJuice = new int[2];
        _choseJuice[0] = chosenJuice[0];
        _choseJuice[1] = chosenJuice[1];
        if (fruitModel != null)
        {
            fruitModel.Init(_fruitIndex);
            AudioManager.Instance.PlaySoundEffect("VO/Then, pour 100-mililiter juice into the popsicle mold", 1.0f, 0.0f);
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("VO/Firstly, add 300-milimiter juice into the ice lolly cup", 1.0f, 0.0f);
        }
        AudioManager.Instance.PlaySoundEffect("Sounds/Slide the sight",1.0f,0.0f);
        transJuice.DOLocalMoveX(0.0f, 1f).SetEase(Ease.InSine);
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "mould/model" + mouldIndex + ".png", cupDown));
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "mould/model" + mouldIndex + "_shadow.png", goMask.GetComponent<Image>(), () => {
            goMask.AddComponent<Mask>();
        }));
        // All three masks use the same shadow image, one for each juice layer.
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "mould/model" + mouldIndex + "_shadow.png", goMask2.GetComponent<Image>(), () => {
            goMask2.AddComponent<Mask>();
        }));
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "mould/model" + mouldIndex + "_shadow.png", goMask3.GetComponent<Image>(), () => {
            goMask3.AddComponent<Mask>();
        }));
        juice[0].gameObject.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("RainbowIce/p"+chosenJuice[0] + ".0");
        juice[0].gameObject.GetComponent<Image>().SetNativeSize();
        juice[0].gameObject.GetComponent<Image>().fillAmount = 1.0f;
        juice[1].gameObject.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("RainbowIce/p" + chosenJuice[1] + ".0");
        juice[1].gameObject.GetComponent<Image>().SetNativeSize();
        juice[1].gameObject.GetComponent<Image>().fillAmount = 1.0f;
        stick.gameObject.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("mould/stick/" + stickIndex);
        stick.gameObject.GetComponent<Image>().SetNativeSize();
        stick.gameObject.SetActive(true);
        this.flowerModel.Init(flowerIndex);
        // The gummy only appears in step three.
        gummyModel.Init(gummyIndex);

    }
	// Update is called once per frame
	void Update () {
		
	}
}
