/*
 * Sequences the rainbow popsicle scene through its steps. Each On* handler plays a click, marks
 * the step just left as done, hides its view, shows the next one and passes it the choices
 * gathered so far. Each frame, Update shows the Next button of the first step in its else-if chain
 * whose view reports isFinished while the scene's matching flag is still false. The mould, fruit,
 * stick, flower, gummy, chocolate and three juice indices are shared state read by later views.
 * One ice box view is reused three times, and iceBoxStep decides where OnIceOver goes next.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RainbowPopsicleScene : MonoBehaviour
{
	public ShowFood showfood;
	public bool isStart;

	public int modelIndex;

	public int fruitIndex;

	/// <summary>
	/// Start allocates three slots, one per juice layer; OnChooseStick, OnIceBoxTwo and
	/// OnIceBoxThree fill them in that order at juiceStep.
	/// </summary>
	public int[] juiceIndex;

	public int stickIndex;

	public int flowerIndex;
	public int gummyIndex;
	public int chocolateIndex;
	public Transform[] bg;
	// step one
	public bool isChooseMouldFinished;
	public ChooseMouldView chooseMouldView;
	public bool isChooseFruitFinished;
	public ChooseFruitView chooseFruitView;
	public bool isCutFruitFinished;
	public CutFruitForRainbowView cutFruitView;
	/// <summary>
	/// Next free slot in juiceIndex; it reaches 3 after the third layer is stored.
	/// </summary>
	public int juiceStep = 0;
	public bool isChooseJuiceFinished;
	public JuiceController juiceView;
	public bool isChooseStickFinished;
	public ChooseStickForRainBowView chooseStickView;
	/// <summary>
	/// Starts at 1 and is passed to iceBoxVew.Init, so the first pass gets 1; OnIceOver raises it
	/// after each ice box pass.
	/// </summary>
	public int iceBoxStep=1;
	public bool isIceBoxFinised;
	public IceBoxForRainbow iceBoxVew;
	// step two
	public bool isChooseFlowerFinished;
	public ChooseFlowerView chooseFlowerView;
	public bool isDropFlowerFinished;
	public DropFlowerView dropFlowerView;
	public bool isChoosejuiceStepTwoFinished;
	public JuiceController juiceTwoView;
	public bool isChooseGummyFinished;
	public ChooseGummyView chooseGummyView;
	// step three
	public bool isChoosejuiceStepThreeFinished;
	public JuiceController juiceThreeView;
	public bool isChocolateFinished;
	public ChocolateView chocolateView;
	public bool isDippingFinished;
	public DippingForRainbowView dippingView;
	public bool isDecorateFinished;
	public DecorateForSunshineView decorateView;
    public Ingredients menu;
	public bool isEatFinished;
	public EatView eatView;
	public loading _loading;

    public AudioClip bgMusic;
    public void OnShowMenu() {
        menu.DOAppear();
    }
    #region UIInfo  
    #region each step over
    public GameObject UI;
	public Canvas can;
 
	/// <summary>
	/// Filled by OnTakePhoto and OnStartEat; eatView.Init runs only once both are set.
	/// </summary>
	Texture2D rtUnDecorate;
	Texture2D rtDecorated;
	/// <summary>
	/// A null camera falls back to Camera.main.
	/// </summary>
	public void ScreenShotUnDecorate(Rect rect,Camera cam = null){
		if (cam == null) {
			cam = Camera.main;
		}
		rtUnDecorate = CommonDef.GetInstance().CaptureCamera (cam, rect);
	}
	public void ScreenShotDecorated(Rect rect,Camera cam = null){
		if (cam == null) {
			cam = Camera.main;
		}
		rtDecorated = CommonDef.GetInstance().CaptureCamera (cam, rect);
	}

	#endregion
	#endregion
	
	void Start()
	{
        ModuleManager.Instance.EnterModule("food1.0_core_rainbowpopsicle");
        // This replaces any array set on the component, so it must run before the first juice
        // choice is stored.
        juiceIndex = new int[3];
        if(bgMusic!=null)
            AudioManager.Instance.PlayBgMusic(bgMusic, true);

    }

    public void OnStart()
	{
		// Set before the mould view shows, so the first branch of Update does not call OnStart
		// again.
		isStart = true;

		chooseMouldView.Show();
	}
	public void OnChooseFruit()
	{
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        // The mould index is read here and handed to every later view's Init.
        modelIndex = chooseMouldView.mouldIndex;
		isChooseMouldFinished = true;
		chooseMouldView.MakeSure ();
	}
	public void OnCutFruit()
	{
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isChooseFruitFinished = true;
		fruitIndex = chooseFruitView._fruitIndex;
		chooseFruitView.hide ();
		cutFruitView.Show ();
		cutFruitView.Init (fruitIndex, modelIndex);
	}
	public void OnChooseJuice()
	{
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        // The juice steps use bg[1]; the other steps switch back to bg[0].
        bg[1].gameObject.SetActive(true);
		bg[0].gameObject.SetActive(false);
		isCutFruitFinished = true;
		cutFruitView.hide ();
		juiceView.Show ();
		juiceView.Init (fruitIndex, modelIndex);
	}
	public void OnChooseStick()
	{
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isChooseJuiceFinished = true;
		juiceView.hide ();
		// First juice layer: juiceStep is 0 here and 1 afterwards.
		juiceIndex[juiceStep] = juiceView.chooseIndex;
		juiceStep++;
		chooseStickView.Show ();
		chooseStickView.Init (juiceIndex[0],modelIndex,fruitIndex);
	}
	public void OnIceBox()
	{
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        bg[0].gameObject.SetActive(true);
		bg[1].gameObject.SetActive(false);
		isChooseStickFinished = true;
		chooseStickView.hide ();
		stickIndex = chooseStickView.stickIndex;
		iceBoxVew.Show ();

		iceBoxVew.Init (iceBoxStep,juiceIndex, modelIndex, fruitIndex,1,1);
		iceBoxVew.setStickInfo (stickIndex);
	}



	public void OnChooseFlower()
	{
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isIceBoxFinised = true;
		iceBoxVew.hide ();
		chooseFlowerView.Show ();
	}
	public void OnDropFlower()
	{
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isChooseFlowerFinished = true;
		flowerIndex = chooseFlowerView.flowerIndex;
		chooseFlowerView.hide ();
		dropFlowerView.Show ();
		dropFlowerView.Init (modelIndex, juiceIndex[0], stickIndex, fruitIndex, flowerIndex);
	}

	public void OnChooseJuiceTwo()
	{
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        bg[1].gameObject.SetActive(true);
		bg[0].gameObject.SetActive(false);
		isDropFlowerFinished = true;
		juiceTwoView.Show ();
		dropFlowerView.hide ();
		juiceTwoView.InitStepTwo (fruitIndex, modelIndex, stickIndex, flowerIndex, juiceIndex[0]);
	}

	public void OnIceBoxTwo()
	{
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        bg[0].gameObject.SetActive(true);
		bg[1].gameObject.SetActive(false);
		isChoosejuiceStepTwoFinished = true;
		// iceBoxStep is 2 here because OnIceOver raised it after the first pass; juiceStep moves
		// from 1 to 2.
		juiceIndex[juiceStep]  =juiceTwoView.chooseIndex;
		juiceStep++;
		juiceTwoView.hide ();
		iceBoxVew.Show ();
		iceBoxVew.Init (iceBoxStep,juiceIndex, modelIndex, fruitIndex, flowerIndex,1);
		iceBoxVew.setStickInfo (stickIndex);
	}

	public void OnChooseGummy()
	{
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isIceBoxFinised = true;
		iceBoxVew.hide ();
		chooseGummyView.Show ();
		chooseGummyView.Init (modelIndex, fruitIndex, juiceIndex, flowerIndex, stickIndex);
	}
	/// <summary>
	/// Trace: the first pass has step 1, goes to OnChooseFlower and leaves 2; the second goes to
	/// OnChooseGummy and leaves 3; the third goes to OnChocolate and leaves 4, where no branch
	/// matches.
	/// </summary>
	public void OnIceOver()
	{
		if (iceBoxStep == 1) {
			OnChooseFlower ();
		} else if (iceBoxStep == 2) {
			OnChooseGummy ();
		} else if (iceBoxStep == 3) {
			OnChocolate ();
		}
		iceBoxStep++;
	}

	public void OnChooseJuiceThree()
	{
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        bg[1].gameObject.SetActive(true);
		bg[0].gameObject.SetActive(false);
		isChooseGummyFinished = true;

		chooseGummyView.hide ();
		// The gummy index is read after hide, then goes with all three juice slots into the third
		// juice view.
		gummyIndex = chooseGummyView._gummyIndex;
		juiceThreeView.Show ();

		juiceThreeView.InitStepThree (fruitIndex, modelIndex, stickIndex, flowerIndex, juiceIndex, gummyIndex);
	}

	public void OnIceBoxThree()
	{
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        bg[0].gameObject.SetActive(true);
		bg[1].gameObject.SetActive(false);
		isChoosejuiceStepThreeFinished = true;
		// The third layer fills the last slot, and juiceStep moves from 2 to 3.
		juiceIndex[juiceStep] = juiceThreeView.chooseIndex;
		juiceStep++;
		juiceThreeView.hide ();
		iceBoxVew.Show ();
		iceBoxVew.Init (iceBoxStep,juiceIndex, modelIndex, fruitIndex, flowerIndex,gummyIndex);
		iceBoxVew.setStickInfo (stickIndex);
	}

	public void OnChocolate()
	{
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isIceBoxFinised = true;
		iceBoxVew.hide ();
		chocolateView.Show ();
	}

	public void OnDipping()
	{
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isChocolateFinished = true;
		chocolateView.hide ();
		// The chosen chocolate is read after hide and passed, with every earlier choice, into the
		// dipping view.
		chocolateIndex = chocolateView.getChocolateindex ();
		dippingView.Show ();
		dippingView.Init (modelIndex, juiceIndex, flowerIndex,
			fruitIndex,gummyIndex, stickIndex, chocolateIndex);
	}

	public void OnDecorate()
	{
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isDippingFinished = true;
		dippingView.hide ();
		decorateView.Show ();
		decorateView.InitForRainbow (modelIndex, chocolateIndex, flowerIndex,
			juiceIndex, stickIndex, fruitIndex, gummyIndex,null);
		// Half a second after the decorate view appears, OnTakePhoto captures the popsicle before
		// any decoration is added.
		Invoke ("OnTakePhoto", 0.5f);
	}

	public void OnTakePhoto()
	{
		// The decorate info widgets and the UI root are switched off only around the capture call
		// and restored straight after it.
		decorateView.hideUIInfo ();
		UI.SetActive (false);

		// The factors of 100 cancel, so width is the screen width divided by the canvas x scale,
		// rounded up: 1080 over 1.5 gives 720. Height uses the same x scale.
		float width = Mathf.CeilToInt((100f*Native2dScreenUtil.GetScreenWidth())/(100f*(can.transform.localScale.x)));
		float height = Mathf.CeilToInt((100f*Native2dScreenUtil.GetScreenHeight())/(100f*(can.transform.localScale.x)));
		Rect rect = new Rect (Vector2.zero, new Vector2 (width, height));
		ScreenShotUnDecorate(rect);
		UI.SetActive (true);
		decorateView.ShowUIInfo ();
	}

	public void OnStartEat()
	{
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isDecorateFinished = true;
		// Same capture as OnTakePhoto, with the decorate view's Next button also hidden; the
		// result is the decorated image.
		decorateView.hideUIInfo ();
		decorateView.btnNext.gameObject.SetActive (false);
		UI.SetActive (false);

		float width = Mathf.CeilToInt((100f*Native2dScreenUtil.GetScreenWidth())/(100f*(can.transform.localScale.x)));
		float height = Mathf.CeilToInt((100f*Native2dScreenUtil.GetScreenHeight())/(100f*(can.transform.localScale.x)));
		Rect rect = new Rect (Vector2.zero, new Vector2 (width, height));
		ScreenShotDecorated(rect);
		UI.SetActive (true);
		decorateView.btnNext.gameObject.SetActive (true);
		decorateView.ShowUIInfo ();

		decorateView.hide ();
		eatView.Show ();
        string[] modelImagePaths = new string[2];
        modelImagePaths[0] = "mould/stick/" + stickIndex;
        // Random.Range with int bounds excludes the upper one, so this picks word 1, 2 or 3.
        modelImagePaths[1] = "word/" + Random.Range(1, 4);
        eatView.SetModelImg(modelImagePaths);
		// Both captures are needed; if OnStartEat runs before the delayed OnTakePhoto has stored
		// one, Init is skipped.
		if (rtUnDecorate != null && rtDecorated != null) {
			eatView.Init (rtUnDecorate,rtDecorated,decorateView.checker);
		}
	}

	public void BackToChooseScene(){
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        // CommonDef records a previous scene name before ChooseScene loads behind the loading
        // view.
        CommonDef.GetInstance().setPreSceneName(CommonDef.GetInstance().getSceneName(4));
		_loading.gameObject.SetActive (true);
		_loading.GoToScene ("ChooseScene");
	}

	void Update()
	{
		// Only one branch runs per frame, so a step whose view is finished but whose flag is still
		// false takes every frame's turn until its Next handler sets the flag.
		if (!isStart && showfood.isfinished) {
			OnStart ();
		}else if (isStart && !isChooseMouldFinished && chooseMouldView.isFinished) {
			chooseMouldView.ShowNextButton ();
		}else if (!isChooseFruitFinished && chooseFruitView.isFinished) {
			chooseFruitView.ShowNextButton ();
		} else if (!isCutFruitFinished && cutFruitView.isFinished) {
            // This call repeats every frame until the Next handler sets isCutFruitFinished; the
            // same holds for the other menu updates below.
            menu.SetItemFinished(3, true);
			cutFruitView.ShowNextButton ();
		}else if (!isChooseJuiceFinished && juiceView.isFinished) {
			juiceView.ShowNextButton ();
		} else if (!isChooseStickFinished && chooseStickView.isFinished) {
			chooseStickView.ShowNextButton ();
		} else if(!isChooseFlowerFinished && chooseFlowerView.isFinished)
		{
			chooseFlowerView.ShowNextButton ();
		} else if (!isDropFlowerFinished && dropFlowerView.isFinished)
		{
            menu.SetItemFinished(1, true);
			dropFlowerView.ShowNextButton ();
		}
		else if (!isChoosejuiceStepTwoFinished && juiceTwoView.isFinished) {
			juiceTwoView.ShowNextButton ();
		}else if (!isChooseGummyFinished && chooseGummyView.isFinished) {
            menu.SetItemFinished(4, true);
			chooseGummyView.ShowNextButton ();
		} else if (!isChoosejuiceStepThreeFinished && juiceThreeView.isFinished) {
            menu.SetItemFinished(2, true);
			juiceThreeView.ShowNextButton ();
		}else if (!isChocolateFinished && chocolateView.isFinished) {
			chocolateView.ShowNextButton ();
		}else if (!isDippingFinished && dippingView.isFinished) {
			dippingView.ShowNextButton ();
		}else if (!isDecorateFinished && decorateView.isFinished) {
			decorateView.ShowNextButton ();
		} 
		else if (!isEatFinished && eatView.isFinished) {
			eatView.ShowNextButton ();
		}
	}
}
