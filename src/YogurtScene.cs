/*
 * Runs one yogurt-making session as a chain of stages: cup choice, ice cream choice, decoration,
 * then eating. Awake loads saved progress before anything else runs, and Update watches each
 * view's isFinished flag to reveal that stage's next button. The button handlers mark a stage
 * done, hide its view and pass the cup index, chosen ice creams and captured textures into the
 * next view. Screenshots of the yogurt, taken with the UI hidden, become the before and after
 * images the eat view works with. Save writes the progress record back out as JSON.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class YogurtScene : MonoBehaviour
{
    public class LocalInfo
    {
        /// <summary>
        /// Freshly created records hold ten entries; loaded records keep whatever length the saved
        /// JSON had.
        /// </summary>
        public bool[] isMade;
    }
    public LocalInfo localinfo;
    public ShowFood showFood;
    public Boolean isStarted;

    public ChooseCupView chooseCupView;
    public Boolean isChooseCupFinished;

    public ChooseIceCreamView chooseIceCreamView;
    public Boolean isChooseIceCreamFinished;

    public DecorationForYogurtView decorateView;
    public Boolean isDecorateFinished;

    /// <summary>
    /// Five slots, each -1 until filled; OnDecorate replaces the whole array with the one held by
    /// the ice cream view.
    /// </summary>
    public int[] iceCreamChosen;

    /// <summary>
    /// Picks the cup sprites, e.g. index 2 gives "Cup/cup2_1" and "Cup/cup2_2".
    /// </summary>
    public int cuptIndex;

    public EatView eatView;
    public Boolean isEatFinished;

    public Ingredients menu;

    public loading _loading;

    public AudioClip bgMusic;
    public GameObject UI;
    public Canvas can;
    /// <summary>
    /// Set by OnTakePhoto and, when a spoon is chosen, taken again in OnStartEat before the eat
    /// view receives it.
    /// </summary>
    private Texture2D rtUnDecorate;
    private Texture2D rtDecorated;
    // Use this for initialization
    void Start()
    {
        ModuleManager.Instance.EnterModule("food1.0_core_yogurtswirl");
        if (bgMusic!= null)
        {            
            AudioManager.Instance.PlayBgMusic(bgMusic);
        }
    }

    public void OnShowMenu()
    {
        this.menu.DOAppear();
    }

    public void ScreenShotUnDecorate(Rect rect)
    {
        this.rtUnDecorate = CommonDef.GetInstance().CaptureCamera(Camera.main, rect);
    }
    public void ScreenShotDecorated(Rect rect)
    {
        this.rtDecorated = CommonDef.GetInstance().CaptureCamera(Camera.main, rect);
    }

    public void Save()
    {
        String path = Application.persistentDataPath;
        String filename = CommonDef.GetInstance().getLocalInfoFileName();
        // JsonUtility writes public fields only, so the record carries just the isMade array.
        string data = JsonUtility.ToJson(this.localinfo);
        CommonDef.GetInstance().CreateFile(path, filename, data);
    }

    /// <summary>
    /// Reads the saved progress and resets the ice cream choices. When no file is found, or it is
    /// empty, a fresh record with ten unmade treats is created.
    /// </summary>
    public void Load()
    {
        String path = Application.persistentDataPath;
        String filename = CommonDef.GetInstance().getLocalInfoFileName();

		ArrayList list = CommonDef.GetInstance().LoadFile(path, filename);
        string info = string.Empty;
        if (list != null)
        {

            foreach (string line in list)
            {
                // Lines are joined with no separator, which JSON parsing tolerates.
                info += line;
            }
            // An empty file gets the fresh record below.
            if (info.Length > 0)
            {
                this.localinfo = JsonUtility.FromJson<LocalInfo>(info);
            }
        }
        // Covers both a missing file (null list) and one with no content.
        if (info.Length == 0)
        {
            this.localinfo = new LocalInfo();
            this.localinfo.isMade = new bool[10];
        }
        // Reset on every load; choices are never restored from the save.
        this.iceCreamChosen = new int[5];
        for (int i = 0;i < 5; ++i)
        {
            this.iceCreamChosen[i] = -1;
        }
        
    }
    // Start for all data,including view and model data.
    void Awake()
    {
        //Load all data from local.
        this.Load();
    }
    //OnClick for next button.
    public void OnIceCreamChoose()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        this.isChooseCupFinished = true;
        this.chooseCupView.hide();
        // The index is copied before Init so the ice cream view and later stages share the same
        // cup.
        this.cuptIndex = this.chooseCupView.curCupIndex;
        this.chooseIceCreamView.Init(this.localinfo,this.cuptIndex);
        this.chooseIceCreamView.Show();
    }

    public void OnStart()
    {
        this.isStarted = true;
        this.chooseCupView.Show();
    }

    public void OnDecorate()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        this.isChooseIceCreamFinished = true;
        // The view's own array is kept, so later changes inside that view show up here too.
        this.iceCreamChosen = this.chooseIceCreamView.choseIceCream;
        this.chooseIceCreamView.hide();
        this.decorateView.Init(this.cuptIndex,this.iceCreamChosen);
        this.decorateView.Show();
        // The first capture is scheduled for half a second after the decorate view is shown.
        Invoke("OnTakePhoto", 0.5f);
    }
    public void OnTakePhoto()
    {
        
        this.decorateView.hideUIInfo();
        // The overlay is turned off so the capture holds only the yogurt; it is turned back on
        // right after.
        this.UI.SetActive(false);
        // Screen size is divided by the canvas x scale; the 100f factors cancel. A 1080-wide
        // screen at scale 0.5 gives 2160. Height also uses the x scale.
        int width = Mathf.CeilToInt(100f * Native2dScreenUtil.GetScreenWidth() / (100f * (this.can.transform.localScale.x)));
        int height = Mathf.CeilToInt(100f * Native2dScreenUtil.GetScreenHeight() / (100f * (this.can.transform.localScale.x)));
        Rect rect = new Rect(Vector2.zero, new Vector2(width, height));

        this.ScreenShotUnDecorate(rect); 
        
        this.UI.SetActive(true);
        
        this.decorateView.ShowUIInfo();
    }

    public void OnStartEat()
    {
        
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        this.isDecorateFinished = true;
        this.decorateView.hideUIInfo();
        this.decorateView.btnNext.gameObject.SetActive(false);
        this.UI.SetActive(false);
        int width = Mathf.CeilToInt(100f*Native2dScreenUtil.GetScreenWidth() / (100f * (this.can.transform.localScale.x)));
        int height = Mathf.CeilToInt(100f*Native2dScreenUtil.GetScreenHeight() / (100f * (this.can.transform.localScale.x)));
        Rect rect = new Rect(Vector2.zero, new Vector2(width, height));

        // The decorated image is taken first, while the decorations are still in place.
        this.ScreenShotDecorated(rect);

        int spoonIndex = this.decorateView.getSpoonIndex();


        // -1 means no spoon. With a spoon, the undecorated image is taken again between the view's
        // prepare and finish calls.
        if (spoonIndex != -1)
        {
            this.decorateView.ReadyToShotForSpoon();
            this.ScreenShotUnDecorate(rect);
            this.decorateView.ShotForSpoonOK();
        }
        
        this.UI.SetActive(true);
        this.decorateView.btnNext.gameObject.SetActive(true);
        this.decorateView.ShowUIInfo();
        this.decorateView.hide();
        // The eat view receives both textures together with the decorate view's checker.
        this.eatView.Init(this.rtUnDecorate,this.rtDecorated,this.decorateView.checker);
        this.eatView.Show();
        string[] args;
        if (spoonIndex != -1)
        {
            args = new string[3];
            args[0] = "Cup/cup" + this.cuptIndex + "_1";
            args[1] = "Cup/cup" + this.cuptIndex + "_2";
            // A spoon index of 4 gives "dec_game/spoon/spoon4.png".
            this.eatView.SetSpoon("dec_game/spoon/spoon" + spoonIndex + ".png");
        } else
        {
            args = new string[2];
            args[0] = "Cup/cup" + this.cuptIndex + "_1";
            args[1] = "Cup/cup" + this.cuptIndex +"_2";
        }
        
        this.eatView.SetModelImg(args);
        
    }
    public void BackToChooseScene()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        // The previous scene name is recorded before the loader switches to ChooseScene.
        CommonDef.GetInstance().setPreSceneName(CommonDef.GetInstance().getSceneName(3));
        this._loading.gameObject.SetActive(true);
        this._loading.GoToScene("ChooseScene");
    }
    // Update is called once per frame
    void Update()
    {
        // The else-if chain handles one stage per frame, checking the earliest unfinished one
        // first.
        if(!this.isStarted && this.showFood.isfinished)
        {
            this.OnStart();
        } else if (!this.isChooseCupFinished && this.chooseCupView.isFinished)
        {
            this.chooseCupView.ShowNextButton();
        } else if (!this.isChooseIceCreamFinished && this.chooseIceCreamView.isFinished)
        {
            this.chooseIceCreamView.ShowNextButton();
        } else if (!this.isDecorateFinished && this.decorateView.isFinished)
        {
            this.decorateView.ShowNextButton();
        } else if (!this.isEatFinished && this.eatView.isFinished)
        {
            this.eatView.ShowNextButton();
        }
    }
}
