/*
 * Drives the sunshine lolly recipe as a fixed chain of step views. Each On... handler, reached
 * from a step's next button, plays a click, sets the leaving step's flag, hides that view and
 * shows the next one. The mould and chocolate indices are read when their choice steps end and
 * passed on to the later views. Update polls the views in order and shows the next button of the
 * first step that reports finished but is not yet flagged here. The decorate step produces two
 * screenshots, one without decoration and one with it, which the eat view receives.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class SunshineLollyScene : MonoBehaviour {
    public ShowFood showfood;
    /// <summary>
    /// Each is...Finished flag below is set by the handler that leaves that step. This stops Update
    /// from handling that step again.
    /// </summary>
    public bool isStarted=false;

    public CutCarrotView cutCarrotView;
    public bool isCutCarrotFinished=false;

    public GetWaterView getWaterView;
    public bool isGetWaterFinished=false;

	public HeatWaterView heatWaterView;
	public bool isHeatWaterFinished=false;

    public FallHotWaterView fallHotWaterView;
    public bool isFallHotWaterFinished = false;

    public CoolDownView coolDownView;
    public bool isCoolDownFinished=false;
    
    public CarrotBlendView carrotBlendView;
    public bool isCarrotBlendFinished = false;

    public FallMixingView fallMixView;
    public bool isFallMixFinised = false;
    
	public HitFilterView hitFilterView;
	public bool isHitFilterFinished = false;
    
    public MixForSunshineView mixForSunshineView;
    public bool isMixForSunshineFinished = false;

    public BlendForStepTwoView blendForStepTwoView;
    public bool isBlendForStepTwoFinished = false;

	public ChooseMouldForSunshineView chooseMouldForSunshineView;
	public bool isChooseMouldForSunshineFinished=false;

    public IntoMouldView intoMouldView;
    public bool isIntoMouldFinished = false;

    public CapView capView;
    public bool isCapFinished = false;

    /// <summary>
    /// isIceBoxFinised is set in OniceBox, but Update has no branch for the ice box view.
    /// </summary>
    public IceBoxForSunshine iceboxView;
    public bool isIceBoxFinised = false;

    
    public ChocolateView chocolateView;
    public bool isChocolateFinished = false;

    public DippingForSunshineView dippingView;
    public bool isDippingFinished = false;

    public DecorateForSunshineView decorateView;
    public bool isDecorateFinished = false;
    public EatView eatView;
    public bool isEatFinished = false;

    public AudioClip bgMusic;
    public int mouldIndex;
    public int chocolateIndex;

    public loading _loading;

    public GameObject UI;
    public Canvas can;
    /// <summary>
    /// rtUnDecorate is filled by OnTakePhoto and rtDecorated by OnEat; both are handed to eatView.
    /// </summary>
    Texture2D rtUnDecorate;
    Texture2D rtDecorated;
    public Ingredients menu;
    public void OnShowMenu()
    {
        menu.DOAppear();
    }
    public void ScreenShotUnDecorate(Rect rect)
    {
        rtUnDecorate = CommonDef.GetInstance().CaptureCamera(Camera.main, rect);
    }
    public void ScreenShotDecorated(Rect rect)
    {
        rtDecorated = CommonDef.GetInstance().CaptureCamera(Camera.main, rect);
    }

    /// <summary>
    /// Enters the module and starts the background music only when a clip is assigned.
    /// </summary>
    void Start()
	{
        ModuleManager.Instance.EnterModule("food1.0_core_sunshinelolly", false);
        if(bgMusic != null)
        {
            AudioManager.Instance.PlayBgMusic(bgMusic, true);
        }
        
    }

    /// <summary>
    /// Called from Update once the intro food display finishes; it opens the first step.
    /// </summary>
    public void OnStart()
    {
        isStarted = true;
        cutCarrotView.Show();
    }

    public void OnGetWater()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0f);
        isCutCarrotFinished = true;
        cutCarrotView.hide();
        getWaterView.Show();
    }

	public void OnHeatWater()
	{
		AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0f);
		isGetWaterFinished = true;
		getWaterView.hide();
		heatWaterView.Show();
	}

    public void OnFallHotWater()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0f);
        isHeatWaterFinished = true;
        heatWaterView.hide();
        fallHotWaterView.Show();
    }

    public void OnCoolDown()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0f);
        isFallHotWaterFinished = true;
        fallHotWaterView.hide();
        coolDownView.Show();
    }

    public void OnMixCarrot()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0f);
        isCoolDownFinished = true;

        coolDownView.hide();
        carrotBlendView.Show();
    }

    public void OnFilter()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0f);
        isCarrotBlendFinished = true;
        carrotBlendView.hide();
        fallMixView.Show();
    }

	public void OnHitFilter()
	{
		AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0f);
        isFallMixFinised = true;
        fallMixView.hide();
		hitFilterView.Show();
	}

    public void OnStartMixForSunshine()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0f);
        isHitFilterFinished = true;
        hitFilterView.hide();
        mixForSunshineView.Show();
    }

    public void OnBlendForStepTwo()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0f);
        isMixForSunshineFinished = true;
        mixForSunshineView.hide();
        blendForStepTwoView.Show();
    }

    public void OnChooseMould()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0f);
        isBlendForStepTwoFinished = true;
        blendForStepTwoView.hide();
		chooseMouldForSunshineView.Show ();
    }


    /// <summary>
    /// The mould index is read before the choose view's exit tween starts. Hiding it, showing the
    /// mould view and Init all wait for the tween to complete.
    /// </summary>
    public void OnFallIntoMould()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0f);
        mouldIndex = chooseMouldForSunshineView.mouldIndex;
        isChooseMouldForSunshineFinished = true;

        chooseMouldForSunshineView.OnNextStep().OnComplete(() =>
        {
            chooseMouldForSunshineView.hide();
            intoMouldView.Show();
            intoMouldView.Init(mouldIndex);
        });
    }

    /// <summary>
    /// mouldIndex comes from OnFallIntoMould, so that step must run first.
    /// </summary>
    public void OnCap()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0f);
        isIntoMouldFinished = true;
        intoMouldView.hide();
        capView.Show();
        capView.Init(mouldIndex);
    }

    public void OniceBox()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0f);
        isCapFinished = true;
        capView.hide();
        iceboxView.Show();
        iceboxView.Init(mouldIndex);
        

    }
    public void OnChocolate()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0f);
        isIceBoxFinised = true;
        iceboxView.hide();
        chocolateView.Show();
    }
    /// <summary>
    /// The chocolate index is read before the chocolate view is hidden, then passed on to dipping
    /// together with the mould index.
    /// </summary>
    public void OnDipping()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0f);
        chocolateIndex = chocolateView.getChocolateindex();
        isChocolateFinished = true;
        chocolateView.hide();
        dippingView.Show();
        dippingView.Init(mouldIndex,chocolateIndex);
        
    }

    public void OnDecorate()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0f);
        isDippingFinished = true;
        dippingView.hide();
        decorateView.Show();
        // The decorate view's callback calls OnTakePhoto by name after 0.5 s through Invoke, so
        // renaming that method would silently stop the photo.
        decorateView.Init(mouldIndex, chocolateIndex,()=> { Invoke("OnTakePhoto", 0.5f); });
        
    }
    /// <summary>
    /// Hides the decorate UI and the scene UI so the capture shows only the food, then restores
    /// both. In the size, the factors of 100 cancel: a screen 1080 wide with canvas scale 0.5 gives
    /// a width of 2160. The height is also divided by the x scale.
    /// </summary>
    public void OnTakePhoto()
    {
        decorateView.hideUIInfo();
        UI.SetActive(false);
        int UIWidth = Mathf.CeilToInt(100 * Native2dScreenUtil.GetScreenWidth() / (100 * can.transform.localScale.x));
        int UIHeight = Mathf.CeilToInt(100 * Native2dScreenUtil.GetScreenHeight() / (100 * can.transform.localScale.x));
        Rect rect = new Rect(Vector2.zero, new Vector2(UIWidth, UIHeight));
        ScreenShotUnDecorate(rect);
        UI.SetActive(true);
        decorateView.ShowUIInfo();
    }
    /// <summary>
    /// Takes the decorated capture in the same way, with the next button hidden as well. It then
    /// swaps to the eat view, giving it both textures and the decorate checker. The model path uses
    /// a one-based index: mouldIndex 2 gives "mould/d3".
    /// </summary>
    public void OnEat()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0f);
        isDecorateFinished = true;
        decorateView.hideUIInfo();
        decorateView.btnNext.gameObject.SetActive(false);
        UI.SetActive(false);
        int UIWidth = Mathf.CeilToInt(100 * Native2dScreenUtil.GetScreenWidth() / (100 * can.transform.localScale.x));
        int UIHeight = Mathf.CeilToInt(100 * Native2dScreenUtil.GetScreenHeight() / (100 * can.transform.localScale.x));
        Rect rect = new Rect(Vector2.zero, new Vector2(UIWidth, UIHeight));
        ScreenShotDecorated(rect);
        UI.SetActive(true);
        decorateView.btnNext.gameObject.SetActive(true);
        decorateView.ShowUIInfo();
        decorateView.hide();
        eatView.Init(rtUnDecorate, rtDecorated, decorateView.checker);
        eatView.Show();
        eatView.SetModelImg(new string[] { "mould/d" + (mouldIndex + 1).ToString() });
    }
    /// <summary>
    /// Records scene name 0 as the previous scene, shows the loading overlay and asks it to load
    /// "ChooseScene".
    /// </summary>
    public void BackToChooseScene()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0f);
        CommonDef.GetInstance().setPreSceneName(CommonDef.GetInstance().getSceneName(0));
        _loading.gameObject.SetActive(true);
        _loading.GoToScene("ChooseScene");
    }

    /// <summary>
    /// The else-if chain handles at most one step per frame, and earlier steps win. A step that has
    /// already been left is skipped because its flag is set. Only the first two steps also mark
    /// menu items, 4 and 1.
    /// </summary>
    void Update()
    {
        if (!isStarted && showfood.isfinished)
        {
            OnStart();
        }else if(!isCutCarrotFinished && cutCarrotView.isFinished)
        {
            menu.SetItemFinished(4, true);
            cutCarrotView.ShowNextButton();
        }
        else if(!isGetWaterFinished && getWaterView.isFinished)
        {
            menu.SetItemFinished(1, true);
            getWaterView.ShowNextButton();
        }
        else if(!isHeatWaterFinished && heatWaterView.isFinished)
        {
            heatWaterView.ShowNextButton();
        }
        else if (!isFallHotWaterFinished && fallHotWaterView.isFinished)
        {
            fallHotWaterView.ShowNextButton();
        }
        else if(!isCoolDownFinished && coolDownView.isFinished)
        {
            coolDownView.ShowNextButton();
        }
        else if (!isCarrotBlendFinished && carrotBlendView.isFinished)
        {
            carrotBlendView.ShowNextButton();
        }
        else if(!isFallMixFinised && fallMixView.isFinished)
        {
            fallMixView.ShowNextButton();
        }
        else if (!isHitFilterFinished && hitFilterView.isFinished)
        {
            hitFilterView.ShowNextButton();
        }
        else if (!isMixForSunshineFinished && mixForSunshineView.isFinished)
        {
            mixForSunshineView.ShowNextButton();
        }
        else if (!isBlendForStepTwoFinished && blendForStepTwoView.isFinished)
        {
            blendForStepTwoView.ShowNextButton();
        }
        else if (!isChooseMouldForSunshineFinished && chooseMouldForSunshineView.isFinished)
        {
            chooseMouldForSunshineView.ShowNextButton();
        }
        else if (!isIntoMouldFinished && intoMouldView.isFinished)
        {
            intoMouldView.ShowNextButton();
        }
        else if (!isCapFinished && capView.isFinished)
        {
            capView.ShowNextButton();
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
            eatView.ShowNextButton();
        }
    }
}
