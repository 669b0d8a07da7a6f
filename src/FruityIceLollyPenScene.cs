/*
 * Runs the ice-lolly making sequence as a chain of step views: juice, fruit cutting, mixing,
 * freezing, chocolate, dipping, decorating, doodling and eating. Update polls each view's
 * isFinished flag and pops in the next button for the earliest step not yet passed. The matching
 * public start method then marks the step passed, hides the old view, shows the next one and hands
 * it the choices gathered so far: juice index, fruit index and chocolate index. Update fills those
 * indices in from the views, so each start method relies on the step before it having finished.
 * Two camera captures, one before decoration and one after, are taken along the way and handed to
 * the eat view.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;



public class FruityIceLollyPenScene : MonoBehaviour
{
    public Image imgBg;
    public ShowFood showFood;
    public JuiceController juice;
    public Transform transCup; 
    public Transform transJuice;
    public Button btnNext;

    /// <summary>
    /// Step2
    /// </summary>
    public Transform JuiceView;
    public CutViewController CutView;
    public Transform CutUI;
    public Button btnNextStep2;
    bool[] isFinished;
    /// <summary>
    /// isStart and the flags below mark steps the player has moved past. The start method that
    /// leaves a step sets its flag, and Update uses the flags to skip on to later branches.
    /// </summary>
    bool isStart = false;
    bool isJuiceFinished = false;
    /// <summary>
    /// Chosen juice. Update reads it from the juice controller once, when that step's next button
    /// first appears, and the later views receive it through their Init calls.
    /// </summary>
    int currentJuiceIndex = 0;
    /// <summary>
    /// Chosen fruit. Update reads it from the cut view in the same way, and it is passed on
    /// alongside the juice index.
    /// </summary>
    Fruit.FruitIndex currentFruitIndex;
    bool isFruitFinished = false;

    /// <summary>
    /// Step3
    /// </summary>
    public MixView mixView;
    public Transform mixUI;
    bool isMixFinished;
    public Button btnNextStep3;

    /// <summary>
    /// Step4
    /// </summary>
    public IceBoxView iceBoxView;
    bool isIceBoxFinished;
    /// <summary>
    /// Step5
    /// </summary>
    public ChocolateView chocolateView;
    /// <summary>
    /// While the chocolate step reports finished, Update overwrites this every frame. Dipping,
    /// decorating and doodling therefore get the last pick made before startDipping runs.
    /// </summary>
    int currentChocolateIndex;
    bool isChocolateFinished;
    public Button btnNextOnChocolate;
    /// <summary>
    /// Step6
    /// </summary>
    public DippingView dippingView;
    public Transform dippingUI;
    bool isDippingFinished;
    public Button btnNextOnDipping;
    /// <summary>
    /// Step 7
    /// </summary>
    public DecorateView decorateView;
    public Transform decorateUI;
    public Button btnNextOnDecorate;
    public Transform scrolls;
    bool isDecorateFinished;
    /// <summary>
    /// Captures of the lolly before and after decoration. StartEat hands both to the eat view, but
    /// only when both exist.
    /// </summary>
    Texture2D rtUnDecorate;
    Texture2D rtDecorated;
    /// <summary>
    /// Step 8
    /// </summary>
    public DoodleView doodleView;
    public Transform doodleUI;
    public Button btnNextOnDoodle;
    /// <summary>
    /// Step 9
    /// </summary>
    public EatView eatView;
    public Transform eatUI;
    public Button btnEatAgain;
    public Button btnNextOnEat;
    public loading _loading;
   public GameObject UI;
    public AudioClip bgMusic;
    public Ingredients menu;
    public Canvas can;
    public void OnShowMenu()
    {
        menu.DOAppear();
    }

    /// <summary>
    /// Both capture helpers render the main camera over the given rect through CommonDef and store
    /// the texture. Each has one slot, so a later call replaces the earlier capture.
    /// </summary>
    public void ScreenShotUnDecorate(Rect rect)
    {
        rtUnDecorate = CommonDef.GetInstance().CaptureCamera(Camera.main, rect);
    }
    public void ScreenShotDecorated(Rect rect)
    {
        rtDecorated = CommonDef.GetInstance().CaptureCamera(Camera.main, rect);
    }
    public void setChocolateIndex(int index)
    {
        currentChocolateIndex = index;

    }

    /// <summary>
    /// Registers the module, starts looping background music if a clip is assigned, and clears the
    /// step flags listed here. It hides the cup, juice, buttons, cut and mix panels, so the scene
    /// waits for showFood to finish.
    /// </summary>
    void Start()
    {
        ModuleManager.Instance.EnterModule("food1.0_core_fruityicelollypen", false);
        if (bgMusic != null)
        {
            AudioManager.Instance.PlayBgMusic(bgMusic, true);
        }
        isStart = false;
        isJuiceFinished = false;
        isFruitFinished = false;
        isMixFinished = false;
        isDippingFinished = false;
        isIceBoxFinished = false;
        isChocolateFinished = false;
        transCup.gameObject.SetActive(false);
        transJuice.gameObject.SetActive(false);
        btnNext.gameObject.SetActive(false);
        btnNextStep2.gameObject.SetActive(false);
        CutView.gameObject.SetActive(false);
        mixUI.gameObject.SetActive(false);
        CutUI.gameObject.SetActive(false);
    }


    /// <summary>
    /// Step1
    /// </summary>
    public void startMake()
    {
        // Update calls this once the intro food animation reports finished. Setting isStart first
        // keeps Update from calling it again on the next frame.
        isStart = true;
        JuiceView.gameObject.SetActive(true);
        transCup.gameObject.SetActive(true);
        transJuice.gameObject.SetActive(true);
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "bg/bg1.png", imgBg));
        AudioManager.Instance.PlaySoundEffect("Sounds/Slide the sight", 1f, 0);
        AudioManager.Instance.PlaySoundEffect("VO/Firstly, add 300-milimiter juice into the ice lolly cup", 1f, 0);

        // Slides the juice panel to local x 0 over one second with an ease-in.
        transJuice.DOLocalMoveX(0f, 1f)
            .SetEase(Ease.InSine);
    }
    /// <summary>
    /// Step2
    /// </summary>
    public void startCutfruit()
    {

        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0);
        // Setting this moves Update's chain past the juice branch, so the cut view's flag becomes
        // the one it watches.
        isJuiceFinished = true;
        menu.SetItemFinished(1, true);
        CutUI.gameObject.SetActive(true);
        // The juice view slides to local x 1000 over one second. Only when the slide completes is
        // it hidden and the cut view shown, so the two views are not visible together.
        JuiceView.DOLocalMoveX(1000f, 1f)
            .OnComplete(() =>
            {
                JuiceView.gameObject.SetActive(false);
                CutView.gameObject.SetActive(true);
                CutUI.gameObject.SetActive(true);
            })
            ;

    }
    /// <summary>
    /// Step3
    /// </summary>
    public void startMix()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0);
        CutView.gameObject.SetActive(false);
        CutUI.gameObject.SetActive(false);
        isFruitFinished = true;
        menu.SetItemFinished(2, true);
        mixView.gameObject.SetActive(true);
        mixUI.gameObject.SetActive(true);
        // The mix view gets the juice and fruit chosen earlier before its step begins.
        mixView.Init(currentJuiceIndex, currentFruitIndex);
        mixView.OnStartStep();
    }
    /// <summary>
    /// Step4
    /// </summary>
    public void startFrozen()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0);
        // The freezer step takes the same two choices. Update's chain has no freezer branch, so
        // the freezer view's own next button handles completion.
        isMixFinished = true;
        mixView.gameObject.SetActive(false);
        mixUI.gameObject.SetActive(false);
        iceBoxView.gameObject.SetActive(true);
        iceBoxView.Init(currentJuiceIndex, currentFruitIndex);
    }
    /// <summary>
    /// Step5
    /// </summary>
    public void startChocolate()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0);
        iceBoxView.gameObject.SetActive(false);
        // This only swaps views. The chocolate step's flag is set later, in startDipping.
        chocolateView.gameObject.SetActive(true);
    }
    /// <summary>
    /// Step6
    /// </summary>
    public void startDipping()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0);
        isChocolateFinished = true;
        btnNextOnChocolate.gameObject.SetActive(false);
        chocolateView.gameObject.SetActive(false);
        dippingView.gameObject.SetActive(true);
        dippingUI.gameObject.SetActive(true);
        // Dipping receives the chocolate index that Update captured during the chocolate step.
        dippingView.Init(currentChocolateIndex, currentJuiceIndex, currentFruitIndex);
        
    }
    /// <summary>
    /// Step7
    /// </summary>
    public void startDecorate()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0);
        isDippingFinished = true;

        // Switches the background to bg0 for the decorating stage.
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "bg/bg0.png", imgBg));
        btnNextOnDipping.gameObject.SetActive(false);
        dippingView.gameObject.SetActive(false);
        dippingUI.gameObject.SetActive(false);
        decorateUI.gameObject.SetActive(true);
        decorateView.gameObject.SetActive(true);
        decorateView.Init(currentJuiceIndex,currentFruitIndex,currentChocolateIndex);
        // OnTakePhoto captures the undecorated lolly half a second later, so the decorate view has
        // been running for that long after Init.
        Invoke("OnTakePhoto", 0.5f);
    }
    /// <summary>
    /// UI MAYBE ZOOM
    /// </summary>
    public void OnTakePhoto()
    {
        // The UI and scroll lists are hidden only for the capture and restored right after, so
        // they stay out of the image.
        UI.SetActive(false);
        scrolls.gameObject.SetActive(false);
        // Capture size is the screen size divided by the canvas's x scale, rounded up; the 100f
        // factors cancel. For example, a 1000-pixel-wide screen with scale 1.5 gives 666.67,
        // ceiled to 667. Height is also divided by the x scale.
        float w = 100f * Native2dScreenUtil.GetScreenWidth() / (100f*can.transform.localScale.x);
        float h = 100f * Native2dScreenUtil.GetScreenHeight() / (100f *can.transform.localScale.x);
        w = Mathf.CeilToInt(w);
        h = Mathf.CeilToInt(h);
        Rect rect = new Rect(Vector2.zero, new Vector2(w, h));
        ScreenShotUnDecorate(rect);
        UI.SetActive(true);
        scrolls.gameObject.SetActive(true);
    }
    public void startDraw()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0);
        // Marks decoration done, then captures the decorated lolly with the same rect math as
        // OnTakePhoto while the UI and scrolls are hidden.
        isDecorateFinished = true;
        scrolls.gameObject.SetActive(false);
        btnNextOnDecorate.gameObject.SetActive(false);

        UI.SetActive(false);
        float w = 100f * Native2dScreenUtil.GetScreenWidth() / (100f * can.transform.localScale.x);
        float h = 100f * Native2dScreenUtil.GetScreenHeight() / (100f * can.transform.localScale.x);
        w = Mathf.CeilToInt(w);
        h = Mathf.CeilToInt(h);
        Rect rect = new Rect(Vector2.zero, new Vector2(w, h));
        ScreenShotDecorated(rect);
        UI.SetActive(true);
        // OnSetDecorate runs after the capture, so the stored image shows the lolly as it looked
        // before this call.
        decorateView.OnSetDecorate();

        decorateUI.gameObject.SetActive(false);
        decorateView.gameObject.SetActive(false);
        doodleUI.gameObject.SetActive(true);
        // The doodle view gets all three choices before it is made visible.
        doodleView.Init(currentChocolateIndex, currentJuiceIndex, currentFruitIndex);
      
        doodleView.gameObject.SetActive(true);
        
        btnNextOnDoodle.gameObject.SetActive(true);
        btnNextOnDoodle.transform.DOScale(Vector3.one, 0.5f);
    }

    /// <summary>
    /// The eat-again button is hidden and set to zero scale, so Update's pop-in can grow it from
    /// nothing when eating finishes.
    /// </summary>
    public void StartEat()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0);
        btnEatAgain.gameObject.SetActive(false);
        btnEatAgain.transform.localScale = Vector3.zero;
        doodleView.gameObject.SetActive(false);
        doodleUI.gameObject.SetActive(false);
        btnNextOnDoodle.gameObject.SetActive(false);
        eatView.gameObject.SetActive(true);
        eatUI.gameObject.SetActive(true);
        // The eat view is initialised only when both captures exist; otherwise it is shown without
        // Init.
        if (rtUnDecorate!=null&&rtDecorated!=null)
        {
            eatView.Init(rtUnDecorate, rtDecorated, decorateView.checker);
        }
    }
    /// <summary>
    /// Hides both end buttons and sets them to zero scale, so Update pops them in again after the
    /// replay. Then it resets the eat view to start over.
    /// </summary>
    public void ReEat()
    {

        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0);
        btnEatAgain.gameObject.SetActive(false);
        btnEatAgain.transform.localScale = Vector3.zero;
        btnNextOnEat.gameObject.SetActive(false);
        
        btnNextOnEat.transform.localScale = Vector3.zero;
        doodleView.gameObject.SetActive(false);
        doodleUI.gameObject.SetActive(false);
        btnNextOnDoodle.gameObject.SetActive(false);
        eatView.gameObject.SetActive(true);
        eatUI.gameObject.SetActive(true);
        eatView.Reset();
    }
    public void BackToChooseScene()
    { 

        AudioManager.Instance.PlaySoundEffect("Sounds/Click button",1f,0);
        // Records the scene name at CommonDef index 1 as the previous scene, then loads
        // ChooseScene through the loading overlay.
        CommonDef.GetInstance().setPreSceneName(CommonDef.GetInstance().getSceneName(1));
        _loading.gameObject.SetActive(true);
        _loading.GoToScene("ChooseScene");
    }

    /// <summary>
    /// One else-if chain checks the steps in order, so each frame handles only the earliest step
    /// that is not yet passed but whose view reports finished. Each branch uses activeSelf as a
    /// guard, so its button is shown once, with a 0.5 s scale-up to full size.
    /// </summary>
    void Update()
    {
        if (!isStart && showFood.isfinished)//第一个动画是否播放完成。
        {
            startMake();
        }
        else if (!isJuiceFinished && juice.isFinished)
        {
            // The index is read only here, when the button first appears, so a later change of
            // choice is not picked up.
            if (!btnNext.gameObject.activeSelf)
            {
                currentJuiceIndex = juice.chooseIndex;// 获得当前选择的果汁
                btnNext.gameObject.SetActive(true);
                btnNext.transform.DOScale(Vector3.one, 0.5f);
            }
        }
        else if (!isFruitFinished && CutView.isFinished)
        {
            if (!btnNextStep2.gameObject.activeSelf)
            {
                currentFruitIndex = CutView.Index;
                btnNextStep2.gameObject.SetActive(true);
                btnNextStep2.transform.DOScale(Vector3.one, 0.5f);
            }
        }
        else if (!isMixFinished && mixView.isFinished)
        {
            if (!btnNextStep3.gameObject.activeSelf)
            {
                btnNextStep3.gameObject.SetActive(true);
                btnNextStep3.transform.DOScale(Vector3.one, 0.5f);
            }
        }
        else if (!isChocolateFinished && chocolateView.isFinished)
        {
            // Unlike the other steps, the chocolate index is refreshed every frame before the
            // button check, so it follows the player's latest pick.
            setChocolateIndex(chocolateView.getChocolateindex());
            if (!btnNextOnChocolate.gameObject.activeSelf)
            {
                btnNextOnChocolate.gameObject.SetActive(true);
                btnNextOnChocolate.transform.DOScale(Vector3.one, 0.5f);
            }
        }
        else if (!isDippingFinished && dippingView.isFinished)
        {
            if (!btnNextOnDipping.gameObject.activeSelf)
            {
                btnNextOnDipping.gameObject.SetActive(true);
                btnNextOnDipping.transform.DOScale(Vector3.one, 0.5f);
            }
        }
        else if(!isDecorateFinished && decorateView.isFinished)
        {
            if (!btnNextOnDecorate.gameObject.activeSelf)
            {
                btnNextOnDecorate.gameObject.SetActive(true);
                btnNextOnDecorate.transform.DOScale(Vector3.one, 0.5f);
            }
        }
        else if (eatView.isFinished)
        {
            // Eating has no done flag, so this branch stays live. The button guard keeps it from
            // replaying, and ReEat hides the buttons so it fires again on the next finish.
            if (!btnEatAgain.gameObject.activeSelf)
            {
                btnEatAgain.gameObject.SetActive(true);
                btnEatAgain.transform.DOScale(Vector3.one, 0.5f);
                // Starts the TapToEat component on the eat-again button along with its pop-in.
                btnEatAgain.GetComponent<TapToEat>().Play();
                btnNextOnEat.gameObject.SetActive(true);
                btnNextOnEat.transform.DOScale(Vector3.one, 0.5f);
            }
        }
    }
}
