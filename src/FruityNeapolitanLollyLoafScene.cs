/*
 * Sequences the whole lolly-loaf making flow as a chain of step views. Update polls, in a fixed
 * order, each view's own finished state against the scene's matching flag and only reveals that
 * view's next button. The public handlers then mark the step done, hide the current view, pass on
 * values chosen so far (blender types, stick ids, the chosen piece and the chocolate) and show the
 * next view. One mould view and one ice box view are reused for three pours, and the scene's flags
 * decide which pass runs. Screenshots taken before and after decorating are handed to the eat
 * view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FruityNeapolitanLollyLoafScene : MonoBehaviour
{
    public ShowFood showFood;
    /// <summary>
    /// Stays false until showFood reports it is finished; Update then calls OnStart once.
    /// </summary>
    public bool isStarted = false;

    #region Step1
    /// <summary>
    /// Each view is paired with a flag the scene sets when the user moves past that step; Update
    /// uses the flag to stop offering the step's button.
    /// </summary>
    public SkinView skinView;
    public bool isSkinFinished = false;

    public CutView cutView;
    public bool isCutFinished = false;

    public ChooseBlenderView chooseBlenderView;
    public bool isChooseBlenderFinished = false;

    public MixViewForLoaf mixView;
    public bool isMixFinished = false;

    public WaterView waterView;
    public bool isWaterFinished = false;

    public BlendView blendView;
    public bool isBlendFinished = false;
    #endregion

    #region ForRaspBerry
    public CutViewController cutViewForResBerry;
    public bool isCutBerryFinished = false;

    public ChooseBlenderView chooseBlenderForBerryView;
    public bool isChooseBlenderForBerryFinished = false;

    public MixViewForLoaf mixForBerryView;
    public bool isMixForBerryFinished = false;

    public WaterView waterForBerryView;
    public bool isWaterForBerryFinished = false;

    public BlendView blendForBerryView;
    public bool isBlendForBerryFinished = false;
    #endregion
    #region ForMilk
    public MilkView milkView;
    public bool isMilkViewFinished = false;
    public BlendMilkView blendMilkView;
    public bool isBlendMilkFinished = false;
    #endregion

    public PlasticFilmView plasticFilmView;
    public bool isPlasticFilmFinished = false;

    /// <summary>
    /// One JuiceChooseView serves three pours, raspberry, milk and peach; the three flags below
    /// record which passes have been completed.
    /// </summary>
    public JuiceChooseView mouldForRaspBerryView;
    public bool isMouldForRaspBerryFinished = false;
    public bool isMouldForMilkFinished = false;
    public bool isMouldForPeachFinished = false;

    public IceBoxForMouldView iceBoxView;
    public bool isIceBoxForRaspBerryFinished = false;
    public bool isIceBoxForMilkFinished = false;
    public bool isIceBoxForPeachFinished = false;

    public ChooseStickView chooseStickView;
    public bool isChooseStickViewFinished = false;
    /// <summary>
    /// Stick ids copied from chooseStickView in OnChooseJuiceForMilk, passed to later views and
    /// indexed by the chosen piece.
    /// </summary>
    public int[] choseStick;

    public IceCreamMoveOutView iceCreamMoveOutView;
    public bool isMoveOutFinished = false;

    public TearOffPlasticFilmView tearOffPlasticFilmView;
    public bool isTearOffFinished = false;

    public CutIceCreamView cutIceCreamView;
    public bool isCutIceCreamFinished = false;

    public ChocolateView chocolateView;
    public bool isChocolateFinished = false;
    public int chocolateIndex;

    public DippingForloafView dippingView;
    public bool isDippingFinished = false;

    public DecorateView decorateView;
    public bool isDecorateFinished = false;

    public EatView eatView;
    public bool isEatFinished = false;

    public loading _loading;

    /// <summary>
    /// Captured in OnTakePhoto; rtDecorated is captured in OnStartEat, and the eat view is
    /// initialised only when both exist.
    /// </summary>
    Texture2D rtUnDecorate;
    Texture2D rtDecorated;

    /// <summary>
    /// Stays -1 until OnChocolateChoose; it indexes choseStick, so OnDipping, OnDecorate and
    /// OnStartEat need it set first.
    /// </summary>
    public int choseIceCream = -1;

    public AudioClip bgMusic;
    /// <summary>
    /// Blender choice for the first fruit chain; the raspberry chain keeps its own in the next
    /// field so the two choices stay separate.
    /// </summary>
    private ChooseBlenderView.BlenderType _blenderType;
    private ChooseBlenderView.BlenderType _blenderTypeForRaspBerry;

    public GameObject UI;
    public Canvas can;
    
    public Ingredients menu;
    
    public void OnShowMenu()
    {
        menu.DOAppear();
    }

    // Use this for initialization
    void Start()
    {
        // Registers the module with ModuleManager; background music starts only when a clip is
        // assigned.
        ModuleManager.Instance.EnterModule("food1.0_core_fruityneapolitanlollyloaf", false);
        if (bgMusic != null)
        {
            AudioManager.Instance.PlayBgMusic(bgMusic, true);
        }
    }

    public void ScreenShotUnDecorate(Rect rect)
    {
        // Captures the main camera inside rect into a texture kept for the eat view.
        rtUnDecorate = CommonDef.GetInstance().CaptureCamera(Camera.main, rect);
    }

    public void ScreenShotDecorated(Rect rect)
    {
        rtDecorated = CommonDef.GetInstance().CaptureCamera(Camera.main, rect);
    }

    #region Section Workd

    public void OnStart()
    {
        isStarted = true;
        skinView.Show();
    }


    /// <summary>
    /// Most handlers below follow this pattern: click sound, set the leaving step's flag so Update
    /// stops offering its button, hide that view, then prepare and show the next one.
    /// </summary>
    public void OnCutStart()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        menu.SetItemFinished(1, true);
        isSkinFinished = true;
        skinView.hide();
        cutView.Show();
    }

    public void OnChooseBlender()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isCutFinished = true;
        cutView.hide();
        chooseBlenderView.Show();
    }

    public void OnMixStart()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isChooseBlenderFinished = true;
        // The type is read before the view is hidden, and water and blend reuse it later.
        _blenderType = chooseBlenderView.Type;
        chooseBlenderView.hide();
        mixView.Init(_blenderType);
        mixView.Show();
    }

    public void OnWaterStart()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isMixFinished = true;
        mixView.hide();
        waterView.Init(_blenderType);
        waterView.Show();
    }

    public void OnBlend()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isWaterFinished = true;
        waterView.hide();
        blendView.Init(_blenderType);
        blendView.Show();
    }


    public void OnCutResBerry()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isBlendFinished = true;
        blendView.hide();
        cutViewForResBerry.Show();
        cutViewForResBerry.ShowFruit(Fruit.FruitIndex.raspberry);
        // The coroutine starts cutting 0.2 seconds after the view is shown.
        StartCoroutine(startCut());
    }

    IEnumerator startCut()
    {
        yield return new WaitForSeconds(0.2f);
        cutViewForResBerry.startCut();
    }

    public void OnChooseBlenderForBerry()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        // Menu item 2 is marked here, and items 3 to 5 are marked together in OnMixForMilk.
        menu.SetItemFinished(2, true);
        isCutBerryFinished = true;
        cutViewForResBerry.hide();
        chooseBlenderForBerryView.Show();
    }

    public void OnMixForBerryStart()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isChooseBlenderForBerryFinished = true;
        _blenderTypeForRaspBerry = chooseBlenderForBerryView.Type;
        chooseBlenderForBerryView.hide();
        mixForBerryView.Init(_blenderTypeForRaspBerry);
        mixForBerryView.Show();
    }

    public void OnWaterForBerryStart()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isMixForBerryFinished = true;
        mixForBerryView.hide();
        waterForBerryView.Init(_blenderTypeForRaspBerry);
        waterForBerryView.Show();
    }

    public void OnBlendForBerry()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isWaterForBerryFinished = true;
        waterForBerryView.hide();
        blendForBerryView.Init(_blenderTypeForRaspBerry);
        blendForBerryView.Show();
    }

    public void OnMilkStart()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isBlendForBerryFinished = true;
        blendForBerryView.hide();
        milkView.Show();
    }

    public void OnMixForMilk()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        menu.SetItemFinished(3, true);
        menu.SetItemFinished(4, true);
        menu.SetItemFinished(5, true);
        isMilkViewFinished = true;
        milkView.hide();
        blendMilkView.Show();
    }

    public void OnPlasticFilmOnMould()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isBlendMilkFinished = true;
        blendMilkView.hide();
        plasticFilmView.Show();
    }

    public void OnChooseJuice()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isPlasticFilmFinished = true;
        plasticFilmView.hide();
        mouldForRaspBerryView.Show();
        mouldForRaspBerryView.StartByStep(JuiceChooseView.ChooseStep.RaspBerry);
    }

    /// <summary>
    /// Reached once for each mould pass, and the first unset flag picks the pass: the first call
    /// sets up the raspberry pass, the second the milk pass, the third the peach pass.
    /// </summary>
    public void OnIceBoxForRaspBerry()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        if (!isMouldForRaspBerryFinished)
        {
            isMouldForRaspBerryFinished = true;
            mouldForRaspBerryView.hide();
            iceBoxView.Init(JuiceChooseView.ChooseStep.RaspBerry);
            iceBoxView.Show();
        }
        else if(!isMouldForMilkFinished)
        {
            isMouldForMilkFinished = true;
            mouldForRaspBerryView.hide();
            iceBoxView.Init(JuiceChooseView.ChooseStep.Milk);
            // Only the milk and peach passes get stick ids, because sticks are chosen after the
            // raspberry pass.
            iceBoxView.setStickInfo(choseStick);
            iceBoxView.Show();
        }
        else if(!isMouldForPeachFinished)
        {
            isMouldForPeachFinished = true;
            mouldForRaspBerryView.hide();
            iceBoxView.Init(JuiceChooseView.ChooseStep.Peach);
            iceBoxView.setStickInfo(choseStick);
            iceBoxView.Show();
        }
    }

    public void OnChooseStick()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isIceBoxForRaspBerryFinished = true;
        iceBoxView.hide();
        chooseStickView.Show();
    }

    public void OnIceBoxNextButton()
    {
        // Routes the shared ice box button by its current pass: raspberry leads to stick choice,
        // milk to the peach pour, peach to moving the lolly out.
        if (iceBoxView.stepForMould == JuiceChooseView.ChooseStep.RaspBerry)
        {
            OnChooseStick();
        }
        else if (iceBoxView.stepForMould == JuiceChooseView.ChooseStep.Milk)
        {
            OnChooseJuiceForPeach();
        }
        else if (iceBoxView.stepForMould == JuiceChooseView.ChooseStep.Peach)
        {
            OnMoveOutIceCream();
        }
    }

    public void OnMoveOutIceCream()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isMouldForPeachFinished = true;
        iceBoxView.hide();
        iceCreamMoveOutView.setStickInfo(choseStick);
        iceCreamMoveOutView.Show();
        // The stick sprites are set before Init runs on the shown view.
        iceCreamMoveOutView.Init();
    }

    public void OnTearOutPlasticFilm()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isMoveOutFinished = true;
        iceCreamMoveOutView.hide();
        tearOffPlasticFilmView.setStickInfo(choseStick);
        tearOffPlasticFilmView.Show();
    }

    public void OnChooseJuiceForPeach()
    {
        // Reached from the ice box after the milk pass; it reopens the shared mould view at the
        // peach pour.
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isChooseStickViewFinished = true;
        iceBoxView.hide();
        mouldForRaspBerryView.Show();
        mouldForRaspBerryView.StartByStep(JuiceChooseView.ChooseStep.Peach);
    }

    public void OnChooseJuiceForMilk()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isChooseStickViewFinished = true;
        // The chosen stick ids are copied here, and every later step reads choseStick.
        choseStick = chooseStickView.stickindex;
        chooseStickView.hide();
        mouldForRaspBerryView.setStickInfo(choseStick);
        mouldForRaspBerryView.Show();
        mouldForRaspBerryView.StartByStep(JuiceChooseView.ChooseStep.Milk);
    }

    public void OnCutIceCream()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isTearOffFinished = true;
        tearOffPlasticFilmView.hide();
        cutIceCreamView.setStickInfo(choseStick);
        cutIceCreamView.Show();
    }

    public void OnChocolateChoose()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isCutIceCreamFinished = true;
        // The piece index is read before the view is hidden.
        choseIceCream = cutIceCreamView.iceCreamindex;
        cutIceCreamView.hide();
        chocolateView.Show();
    }

    public void OnDipping()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        // The stick for the dip is looked up by the chosen piece: with choseIceCream 2 and
        // choseStick {4, 1, 3}, stick 3 is passed.
        chocolateIndex = chocolateView.getChocolateindex();
        isChocolateFinished = true;
        chocolateView.hide();
        dippingView.Init(chocolateIndex, choseStick[choseIceCream]);
        dippingView.Show();
    }

    public void OnDecorate()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isDippingFinished = true;
        dippingView.hide();
        decorateView.InitForLoaf(choseStick[choseIceCream], chocolateIndex);
        decorateView.Show();
        // The undecorated capture waits half a second so the decorate view is on screen first.
        Invoke("OnTakePhoto", 0.5f);
    }


    public void OnTakePhoto()
    {
        decorateView.hideUIInfo();
        // The UI and the decorate view's info are hidden only for the capture and restored right
        // after, so they stay out of the shot.
        UI.SetActive(false);
        // The screen size is divided by the canvas x scale, and the factors of 100 cancel: width
        // 1920 at scale 2 gives 960. Height uses the same x scale, and the rect starts at the
        // origin.
        int screenWidth = Mathf.CeilToInt(100f * Native2dScreenUtil.GetScreenWidth() / (100f * can.transform.localScale.x));
        int screenHeight = Mathf.CeilToInt(100f * Native2dScreenUtil.GetScreenHeight() / (100f * can.transform.localScale.x));
        Rect rect = new Rect(Vector2.zero, new Vector2(screenWidth, screenHeight));
        ScreenShotUnDecorate(rect);
        UI.SetActive(true);
        decorateView.ShowUIInfo();
    }

    public void OnStartEat()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isDecorateFinished = true;
        decorateView.hideUIInfo();
        // The next button is hidden too, so the decorated capture shows only the lolly.
        decorateView.btnNext.gameObject.SetActive(false);
        UI.SetActive(false);
        int screenWidth = Mathf.CeilToInt(100f * Native2dScreenUtil.GetScreenWidth() / (100f * can.transform.localScale.x));
        int screenHeight = Mathf.CeilToInt(100f * Native2dScreenUtil.GetScreenHeight() / (100f * can.transform.localScale.x));
        Rect rect = new Rect(Vector2.zero, new Vector2(screenWidth, screenHeight));
        ScreenShotDecorated(rect);
        UI.SetActive(true);
        decorateView.btnNext.gameObject.SetActive(true);
        decorateView.ShowUIInfo();
        decorateView.hide();
        eatView.Show();
        // The eat view gets the chosen stick's sprite path and a word image from 1 to 3, because
        // the integer Random.Range excludes its upper bound.
        eatView.SetModelImg(new string[] { "mould/stick/" + choseStick[choseIceCream], "word/" + Random.Range(1,4) });
        if (rtUnDecorate != null && rtDecorated != null)
        {
            eatView.Init(rtUnDecorate, rtDecorated, decorateView.checker);
        }
    }

    public void ReEat()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        // Resets the eat view and shows it again so the same lolly can be eaten anew.
        eatView.Reset();
        eatView.Show();
    }

    public void BackToChooseScene()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        // Records the previous scene name before the loading object switches to the choose scene.
        CommonDef.GetInstance().setPreSceneName(CommonDef.GetInstance().getSceneName(2));
        _loading.gameObject.SetActive(true);
        _loading.GoToScene("ChooseScene");
    }

    #endregion

    // Update is called once per frame
    void Update()
    {
        // Because this is an else-if chain, at most one branch runs per frame and earlier steps
        // take priority. As the flow advances their flags turn true, so the chain falls through to
        // the active step.
        if (!isStarted && showFood.isfinished)
        {
            OnStart();
        }
        //<! Step1
        else if (!isSkinFinished && skinView.isFinished)
        {
            skinView.ShowNextButton();
        }
        else if (!isCutFinished && cutView.isFinished)
        {
            cutView.ShowNextButton();
        }
        else if (!isChooseBlenderFinished && chooseBlenderView.isFinished)
        {
            chooseBlenderView.ShowNextButton();
        }
        else if (!isMixFinished && mixView.isFinished)
        {
            mixView.ShowNextButton();
        }
        else if (!isWaterFinished && waterView.isFinished)
        {
            waterView.ShowNextButton();
        }
        else if (!isBlendFinished && blendView.isFinished)
        {
            blendView.ShowNextButton();
        }
        else if (!isCutBerryFinished && cutViewForResBerry.isFinished)
        {
            cutViewForResBerry.ShowNextbutton();
        }
        else if (!isChooseBlenderForBerryFinished && chooseBlenderForBerryView.isFinished)
        {
            chooseBlenderForBerryView.ShowNextButton();
        }
        else if (!isMixForBerryFinished && mixForBerryView.isFinished)
        {
            mixForBerryView.ShowNextButton();
        }
        else if (!isWaterForBerryFinished && waterForBerryView.isFinished)
        {
            waterForBerryView.ShowNextButton();
        }
        else if (!isBlendForBerryFinished && blendForBerryView.isFinished)
        {
            blendForBerryView.ShowNextButton();
        }
        else if (!isMilkViewFinished && milkView.isFinished)
        {
            milkView.ShowNextButton();
        }
        else if (!isBlendMilkFinished && blendMilkView.isFinished)
        {
            blendMilkView.ShowNextButton();
        }
        else if (!isPlasticFilmFinished && plasticFilmView.isFinished)
        {
            plasticFilmView.ShowNextButton();
        }
        else if (!isMouldForRaspBerryFinished && mouldForRaspBerryView.isRaspBerryFinished)
        {
            mouldForRaspBerryView.ShowNextButton();
        }
        else if (!isChooseStickViewFinished && chooseStickView.isFinished)
        {
            chooseStickView.ShowNextButton();
        }
        else if (!isMouldForMilkFinished && mouldForRaspBerryView.isMilkFinished)
        {
            // Setting stepForMould here lets OnIceBoxNextButton route the later ice box button to
            // the peach pour.
            iceBoxView.stepForMould = JuiceChooseView.ChooseStep.Milk;
            mouldForRaspBerryView.ShowNextButton();
        }
        else if (!isMouldForPeachFinished && mouldForRaspBerryView.isPeachFinished)
        {
            // After the peach pour, this routes the ice box button on to moving the lolly out.
            iceBoxView.stepForMould = JuiceChooseView.ChooseStep.Peach;
            mouldForRaspBerryView.ShowNextButton();
        }
        else if (!isMoveOutFinished && iceCreamMoveOutView.isFinished)
        {
            iceCreamMoveOutView.ShowNextButton();
        }
        else if (!isTearOffFinished && tearOffPlasticFilmView.isFinished)
        {
            tearOffPlasticFilmView.ShowNextButton();
        }
        else if (!isCutIceCreamFinished && cutIceCreamView.isFinished)
        {
            cutIceCreamView.ShowNextButton();
        }
        else if (!isChocolateFinished && chocolateView.isFinished)
        {
            chocolateView.ShowNextButton();
        }
        else if (!isDippingFinished && dippingView.isFinished)
        {
            dippingView.ShowNextButton();
        }
        else if (!isDecorateFinished && decorateView.isFinished)
        {
            decorateView.ShowNextButton();
        }
        else if (!isEatFinished && eatView.isFinished)
        {
            // Last branch of the chain, reached only when every earlier step is past or not yet
            // finished.
            eatView.ShowNextButton();
        }
    }
}
