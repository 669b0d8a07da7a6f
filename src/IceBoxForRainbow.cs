/*
 * Runs a freezer mini-game for a layered mould: the player swipes the door shut, presses the
 * button to start cooling, and presses it again to stop. Init sets which layer (1 to 3) is being
 * frozen, the juice for each layer, and the mould, flower and gummy art, then calls Reset. Update
 * shows a hand hint once per step and watches for the swipe. While the state is ON, it also raises
 * the progress bar, frosts the door and enables the stop button once progress passes
 * successProccess. turnOff judges the result with IsFrozenOK, then either shows the next button or
 * calls Reset so the layer is tried again.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class IceBoxForRainbow : MonoBehaviour {
    /// <summary>
    /// The int value of this enum (ON is 0, OFF is 1) is passed to CommonDef to pick the button
    /// image, so reordering the members changes which art is shown.
    /// </summary>
    public enum IceBoxState {
        ON,
        OFF
    };



    /// <summary>
    /// The next action expected of the player. Start and Reset begin at CloseDoor; the door swipe
    /// moves to TurnOn, turnOn moves to TurnOff, and turnOff moves to OpenDoor.
    /// </summary>
    public enum iceBoxStep {
        CloseDoor,
        TurnOn,
        TurnOff,
        OpenDoor
    };
    private IceBoxState _state;

    public ProccessBar pb;

    public Transform button;
    public Transform door;
    /// <summary>
    /// Its Image alpha shows frost: Update sets it from progress while ON, and Reset clears it to
    /// 0.
    /// </summary>
    public Transform doo2;

    public HandTips handForOpen;
    public HandTips handForClose;
    public HandTips handForClick;
    public GameObject goMask;
    public FruitModelForUI fruitModel;
    public Image[] imgJuice;
    public Image[] imgJuiceUp;
    /// <summary>
    /// One juice id per layer, indexed by layer; it must hold at least _stepForMould entries, since
    /// the sprite names read that many.
    /// </summary>
    private int[] _juiceChosen;
    public Button btnNext;

    /// <summary>
    /// Shown by turnOff when progress has reached failProccess; hidden again by Init and Reset.
    /// </summary>
    public Transform ice;
    public Transform food;
    public ParticleSystem ps;

    public GameObject goJuicemask;
    public GameObject goJuiceUpmask;

    public Image mould;
    public flowerModel model;
    public GummyModel gummyModel;

    private int _mouldIndex;
    private int _flowerIndex;
    private bool _isPlayedWarm = false;

    public Image imgStick;
    public int sticksIndex;

    /// <summary>
    /// Pointer position at mouse-down, compared with the release position to detect the door swipe.
    /// </summary>
    private Vector3 _mouseDownPos;

    /// <summary>
    /// Door position captured in Start; turnOff tweens the door back here.
    /// </summary>
    private Vector3 _doorPos;
    private iceBoxStep _step;


    /// <summary>
    /// The layer being frozen, 1 to 3. It decides how many juice images show and which of them get
    /// the sprites with the p prefix; other values change no layer images.
    /// </summary>
    private int _stepForMould;

    public int stepForMould {
        get { return _stepForMould; }
        set { _stepForMould = value; }
    }

    /// <summary>
    /// False means the hint for the current step has not been shown yet: Update then shows it and
    /// sets this true, after which DoingCheck runs each frame. turnOn, turnOff, Reset and the
    /// door-close tween set it back to false.
    /// </summary>
    private bool _isDoing = false;
	
	/// <summary>
	/// Stores the door's starting position before any tween moves it, and disables the button so it
	/// cannot be pressed before the door is closed.
	/// </summary>
	void Start () {
        _state = IceBoxState.OFF;
        pb.gameObject.SetActive(false);
        _step = iceBoxStep.CloseDoor;
        _isDoing = false;

        _doorPos = door.position;

        button.gameObject.GetComponent<Button>().enabled = false;
	}
	
    /// <summary>
    /// Maps the current step to its hand hint; TurnOn and TurnOff share the click hint.
    /// </summary>
    void showStepTips() {
        if (_step == iceBoxStep.CloseDoor) {
            handForClose.ShowHand();
        } else if (_step == iceBoxStep.TurnOn || _step == iceBoxStep.TurnOff) {
            handForClick.ShowHand();
        } else if (_step == iceBoxStep.OpenDoor) {
            handForOpen.ShowHand();
        }
    }

    public UnityEngine.Transform UI;

    public void Show() {
        this.gameObject.SetActive(true);
        UI.gameObject.SetActive(true);
    }

    /// <summary>
    /// The active check keeps a repeated call from restarting the grow tween; the button grows from
    /// the zero scale that hide leaves on it.
    /// </summary>
    public void ShowNextButton() {
        if (!btnNext.gameObject.activeSelf) {
            btnNext.gameObject.SetActive(true);
            btnNext.transform.DOScale(Vector3.one, 0.5f);
        }
    }

    /// <summary>
    /// Zeroing the scale here is what lets ShowNextButton animate the button growing the next time
    /// it appears.
    /// </summary>
    public void hide() {
        btnNext.gameObject.SetActive(false);
        btnNext.transform.localScale = Vector3.zero;
        this.gameObject.SetActive(false);
        UI.gameObject.SetActive(false);
    }

    /// <summary>
    /// Loads the stick sprite from Resources at mould/stick/&lt;index&gt; (index 2 loads
    /// mould/stick/2) and resizes the image to fit it.
    /// </summary>
    public void setStickInfo(int stickIndex) {
        sticksIndex = stickIndex;
        imgStick.overrideSprite = Resources.Load("mould/stick/" + sticksIndex.ToString(), typeof(Sprite)) as Sprite;
        imgStick.SetNativeSize();
        imgStick.enabled = true;
    }
    
    /// <summary>
    /// Button handler: it toggles the state first and only then points the button's DynamicAsset at
    /// icebox/&lt;name&gt;.png. As a result, the image always matches the state after the toggle.
    /// </summary>
    public void turnOnOrOff() {
        if (this._state == IceBoxState.ON) {
            this.turnOff();
        } else {
            turnOn();
        }

        AudioManager.Instance.PlaySoundEffect("Sounds/Press keyboard", 1);
        AudioManager.Instance.PlaySoundEffect("VO/Sweet", 1);

        DynamicAsset buttonAsset = this.button.GetComponent<DynamicAsset>();
        buttonAsset.url = "icebox/" + CommonDef.GetInstance().getIceBoxStateStringByState((int)_state) + ".png";
    }

    /// <summary>
    /// Starts a fresh attempt: the step goes back to CloseDoor, the ice is hidden, the alarm is
    /// rearmed, the juice images are reloaded for the current layer, the frost alpha is set to 0
    /// and progress to 0. turnOff calls this when IsFrozenOK is false.
    /// </summary>
    void Reset() {
        this._step = iceBoxStep.CloseDoor;
        this.ice.gameObject.SetActive(false);


        _isPlayedWarm = false;

        this._isDoing = false;

        // Layers below the current one use the sprite with the p prefix and the current layer uses
        // the plain sprite; names ending in .0 go to imgJuice and names ending in .1 go to
        // imgJuiceUp.
        if (_stepForMould == 1) {
            this.imgJuice[0].overrideSprite = Resources.Load("RainbowIce/" + this._juiceChosen[0] + ".0", typeof(Sprite)) as Sprite;
            this.imgJuice[0].gameObject.SetActive(true);

            this.imgJuice[1].gameObject.SetActive(false);

            this.imgJuice[2].gameObject.SetActive(false);

            this.imgJuice[0].SetNativeSize();

            this.imgJuiceUp[0].overrideSprite = Resources.Load("RainbowIce/" + this._juiceChosen[0] + ".1", typeof(Sprite)) as Sprite;
            this.imgJuiceUp[0].gameObject.SetActive(true);

            this.imgJuiceUp[1].gameObject.SetActive(false);

            this.imgJuiceUp[2].gameObject.SetActive(false);

            this.imgJuiceUp[0].SetNativeSize();

            this.model.gameObject.SetActive(false);
        } else if (_stepForMould == 2) {
            this.imgJuice[0].overrideSprite = Resources.Load("RainbowIce/p" + this._juiceChosen[0] + ".0", typeof(Sprite)) as Sprite;
            this.imgJuice[1].overrideSprite = Resources.Load("RainbowIce/" + this._juiceChosen[1] + ".0", typeof(Sprite)) as Sprite;

            this.imgJuice[0].gameObject.SetActive(true);
            this.imgJuice[1].gameObject.SetActive(true);

            this.imgJuice[2].gameObject.SetActive(false);

            this.imgJuice[0].SetNativeSize();
            this.imgJuice[1].SetNativeSize();

            this.imgJuiceUp[0].overrideSprite = Resources.Load("RainbowIce/p" + this._juiceChosen[0] + ".1", typeof(Sprite)) as Sprite;
            this.imgJuiceUp[1].overrideSprite = Resources.Load("RainbowIce/" + this._juiceChosen[1] + ".1", typeof(Sprite)) as Sprite;

            this.imgJuiceUp[0].gameObject.SetActive(true);
            this.imgJuiceUp[1].gameObject.SetActive(true);

            this.imgJuiceUp[2].gameObject.SetActive(false);

            this.imgJuiceUp[0].SetNativeSize();
            this.imgJuiceUp[1].SetNativeSize();
        } else if (_stepForMould == 3) {
            this.imgJuice[0].overrideSprite = Resources.Load("RainbowIce/p" + this._juiceChosen[0] + ".0", typeof(Sprite)) as Sprite;
            this.imgJuice[1].overrideSprite = Resources.Load("RainbowIce/p" + this._juiceChosen[1] + ".0", typeof(Sprite)) as Sprite;
            this.imgJuice[2].overrideSprite = Resources.Load("RainbowIce/" + this._juiceChosen[2] + ".0", typeof(Sprite)) as Sprite;

            this.imgJuice[0].gameObject.SetActive(true);
            this.imgJuice[1].gameObject.SetActive(true);
            this.imgJuice[2].gameObject.SetActive(true);

            this.imgJuice[0].SetNativeSize();
            this.imgJuice[1].SetNativeSize();
            this.imgJuice[2].SetNativeSize();

            this.imgJuiceUp[0].overrideSprite = Resources.Load("RainbowIce/p" + this._juiceChosen[0] + ".1", typeof(Sprite)) as Sprite;
            this.imgJuiceUp[1].overrideSprite = Resources.Load("RainbowIce/p" + this._juiceChosen[1] + ".1", typeof(Sprite)) as Sprite;
            this.imgJuiceUp[2].overrideSprite = Resources.Load("RainbowIce/" + this._juiceChosen[2] + ".1", typeof(Sprite)) as Sprite;

            this.imgJuiceUp[0].gameObject.SetActive(true);
            this.imgJuiceUp[1].gameObject.SetActive(true);
            this.imgJuiceUp[2].gameObject.SetActive(true);

            this.imgJuiceUp[0].SetNativeSize();
            this.imgJuiceUp[1].SetNativeSize();
            this.imgJuiceUp[2].SetNativeSize();
        }

        
        // Only the alpha changes, so the door keeps its tint while the frost is cleared.
        this.doo2.gameObject.GetComponent<Image>().color = new Color(
            this.doo2.gameObject.GetComponent<Image>().color.r, 
            this.doo2.gameObject.GetComponent<Image>().color.g,
            this.doo2.gameObject.GetComponent<Image>().color.b,
            0.0f);

        pb.setProccess(0.0f);
    }

    public void showMask() {
        this.goMask.SetActive(true);
    }

    public void hideMask() {
        this.goMask.SetActive(false);
    }

    /// <summary>
    /// Moving to TurnOff with _isDoing false lets Update show the click hint again, but only once
    /// IsFrozenOK is true. The button stays disabled until Update sees progress reach
    /// successProccess. The freezer sound loops until turnOff stops it.
    /// </summary>
    public void turnOn() {
        this._state = IceBoxState.ON;
        this._step = iceBoxStep.TurnOff;
        this._isDoing = false;

        pb.gameObject.SetActive(true);
        doo2.gameObject.SetActive(true);

        button.gameObject.GetComponent<Button>().enabled = false;
        AudioManager.Instance.PlayMusic("Sounds/Freezer running", 1.0f, true, false);
    }

    /// <summary>
    /// Both looping sounds are stopped here, because the alarm is already playing if progress
    /// passed successProccess.
    /// </summary>
    public void turnOff() {
        this._state = IceBoxState.OFF;
        this._step = iceBoxStep.OpenDoor;
        this._isDoing = false;

        button.gameObject.GetComponent<Button>().enabled = false;
        pb.gameObject.SetActive(false);

        AudioManager.Instance.StopMusicByPath("Sounds/Freezer running");
        AudioManager.Instance.StopMusicByPath("Sounds/Digital alarm clock warning");
        AudioManager.Instance.PlaySoundEffect("VO/Well done", 1);
        AudioManager.Instance.PlaySoundEffect("Sounds/Ding", 1);

        // Reaching failProccess counts as overfrozen. The ice overlay shows, and IsFrozenOK is
        // then false, so the tween chain below ends in Reset.
        if (pb.getProccess() >= pb.failProccess) {
            this.ice.gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("Sounds/Ice craking", 1);
        }

        // Swaps the current layer to its sprite with the p prefix, so a finished layer looks the
        // way lower layers look in Init.
        if (_stepForMould == 1) {
            this.imgJuice[0].overrideSprite = Resources.Load("RainbowIce/p" + this._juiceChosen[0] + ".0", typeof(Sprite)) as Sprite;
            this.imgJuice[0].SetNativeSize();

            this.imgJuiceUp[0].overrideSprite = Resources.Load("RainbowIce/p" + this._juiceChosen[0] + ".1", typeof(Sprite)) as Sprite;
            this.imgJuiceUp[0].SetNativeSize();
        }else if (_stepForMould == 2) {
            this.imgJuice[1].overrideSprite = Resources.Load("RainbowIce/p" + this._juiceChosen[1] + ".0", typeof(Sprite)) as Sprite;
            this.imgJuice[1].SetNativeSize();

            this.imgJuiceUp[1].overrideSprite = Resources.Load("RainbowIce/p" + this._juiceChosen[1] + ".1", typeof(Sprite)) as Sprite;
            this.imgJuiceUp[1].SetNativeSize();
        }else if (_stepForMould == 3) {
            this.imgJuice[2].overrideSprite = Resources.Load("RainbowIce/p" + this._juiceChosen[2] + ".0", typeof(Sprite)) as Sprite;
            this.imgJuice[2].SetNativeSize();

            this.imgJuiceUp[2].overrideSprite = Resources.Load("RainbowIce/p" + this._juiceChosen[2] + ".1", typeof(Sprite)) as Sprite;
            this.imgJuiceUp[2].SetNativeSize();
        }

        // Captured before the tweens start, so the food can return to its own scale afterward.
        Vector3 srcScale = food.localScale;

        // The door returns to its start position over 1s. The food then grows to 1.3 over 2s,
        // particles play on success, and a second 2s tween to the same scale holds it there.
        // Finally it shrinks back over 1s, after which success shows the next button and failure
        // calls Reset.
        this.door.DOMove(_doorPos, 1.0f).OnComplete(()=>{
            food.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 2.0f).OnComplete(()=>{
                if (IsFrozenOK()) {
                    ps.Play();
                }
                food.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 2.0f).OnComplete(()=>{
                    food.DOScale(srcScale, 1.0f).OnComplete(()=>{
                        if(IsFrozenOK()){
                            ShowNextButton();
                        }else{
                            Reset();
                        }
                    });
                    
                });
            });
            
        });
    }

    /// <summary>
    /// Call before play with step 1 to 3 and a juiceChosen holding at least step entries. The mould
    /// and its shadow load from StreamingAssets through SpriteLoader, and the shadow goes to both
    /// juice mask images. Each callback adds a Mask only after its texture is set, so the juice is
    /// clipped to the mould shape. Init then sets the layer sprites and models and ends with Reset.
    /// </summary>
    public void Init(int step, int[] juiceChosen, int mouldIndex, int fruitIndex, int flowerIndex = 1, int gummyIndex = 1) {
        this._stepForMould = step;

        this._juiceChosen = juiceChosen;

        this._mouldIndex = mouldIndex;
        this._flowerIndex = flowerIndex;


        IEnumerator coroutine = SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "mould/model" + mouldIndex + ".png", this.mould, null);
        StartCoroutine(coroutine);


        this.fruitModel.Init(fruitIndex);

        coroutine = SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "mould/model" + mouldIndex + "_shadow.png", this.goJuicemask.GetComponent<Image>(),
            ()=>{
                this.goJuicemask.AddComponent<Mask>();
            });
        StartCoroutine(coroutine);


        coroutine = SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "mould/model" + mouldIndex + "_shadow.png", this.goJuiceUpmask.GetComponent<Image>(),
            () => {
                this.goJuiceUpmask.AddComponent<Mask>();
            });
        StartCoroutine(coroutine);



        _isPlayedWarm = false;


        // Step 1 hides both models, step 2 shows only the flower, and step 3 shows the flower and
        // the gummy.
        if (_stepForMould == 1) {
            this.imgJuice[0].overrideSprite = Resources.Load("RainbowIce/" + this._juiceChosen[0] + ".0", typeof(Sprite)) as Sprite;
            this.imgJuice[0].gameObject.SetActive(true);

            this.imgJuice[1].gameObject.SetActive(false);

            this.imgJuice[2].gameObject.SetActive(false);

            this.imgJuice[0].SetNativeSize();

            this.imgJuiceUp[0].overrideSprite = Resources.Load("RainbowIce/" + this._juiceChosen[0] + ".1", typeof(Sprite)) as Sprite;
            this.imgJuiceUp[0].gameObject.SetActive(true);

            this.imgJuiceUp[1].gameObject.SetActive(false);

            this.imgJuiceUp[2].gameObject.SetActive(false);

            this.imgJuiceUp[0].SetNativeSize();

            this.model.gameObject.SetActive(false);
            this.gummyModel.gameObject.SetActive(false);
        } else if (_stepForMould == 2) {
            this.imgJuice[0].overrideSprite = Resources.Load("RainbowIce/p" + this._juiceChosen[0] + ".0", typeof(Sprite)) as Sprite;
            this.imgJuice[1].overrideSprite = Resources.Load("RainbowIce/" + this._juiceChosen[1] + ".0", typeof(Sprite)) as Sprite;

            this.imgJuice[0].gameObject.SetActive(true);
            this.imgJuice[1].gameObject.SetActive(true);

            this.imgJuice[2].gameObject.SetActive(false);

            this.imgJuice[0].SetNativeSize();
            this.imgJuice[1].SetNativeSize();

            this.imgJuiceUp[0].overrideSprite = Resources.Load("RainbowIce/p" + this._juiceChosen[0] + ".1", typeof(Sprite)) as Sprite;
            this.imgJuiceUp[1].overrideSprite = Resources.Load("RainbowIce/" + this._juiceChosen[1] + ".1", typeof(Sprite)) as Sprite;

            this.imgJuiceUp[0].gameObject.SetActive(true);
            this.imgJuiceUp[1].gameObject.SetActive(true);

            this.imgJuiceUp[2].gameObject.SetActive(false);

            this.imgJuiceUp[0].SetNativeSize();
            this.imgJuiceUp[1].SetNativeSize();

            this.gummyModel.gameObject.SetActive(false);
            this.model.gameObject.SetActive(true);
            this.model.Init(_flowerIndex);
        } else if (_stepForMould == 3) {
            this.imgJuice[0].overrideSprite = Resources.Load("RainbowIce/p" + this._juiceChosen[0] + ".0", typeof(Sprite)) as Sprite;
            this.imgJuice[1].overrideSprite = Resources.Load("RainbowIce/p" + this._juiceChosen[1] + ".0", typeof(Sprite)) as Sprite;
            this.imgJuice[2].overrideSprite = Resources.Load("RainbowIce/" + this._juiceChosen[2] + ".0", typeof(Sprite)) as Sprite;

            this.imgJuice[0].gameObject.SetActive(true);
            this.imgJuice[1].gameObject.SetActive(true);
            this.imgJuice[2].gameObject.SetActive(true);

            this.imgJuice[0].SetNativeSize();
            this.imgJuice[1].SetNativeSize();
            this.imgJuice[2].SetNativeSize();

            this.imgJuiceUp[0].overrideSprite = Resources.Load("RainbowIce/p" + this._juiceChosen[0] + ".1", typeof(Sprite)) as Sprite;
            this.imgJuiceUp[1].overrideSprite = Resources.Load("RainbowIce/p" + this._juiceChosen[1] + ".1", typeof(Sprite)) as Sprite;
            this.imgJuiceUp[2].overrideSprite = Resources.Load("RainbowIce/" + this._juiceChosen[2] + ".1", typeof(Sprite)) as Sprite;

            this.imgJuiceUp[0].gameObject.SetActive(true);
            this.imgJuiceUp[1].gameObject.SetActive(true);
            this.imgJuiceUp[2].gameObject.SetActive(true);

            this.imgJuiceUp[0].SetNativeSize();
            this.imgJuiceUp[1].SetNativeSize();
            this.imgJuiceUp[2].SetNativeSize();

            this.model.gameObject.SetActive(true);
            this.model.Init(_flowerIndex);

            this.gummyModel.gameObject.SetActive(true);
            this.gummyModel.Init(gummyIndex);
        }

        this.ice.gameObject.SetActive(false);

        Reset();
    }

    public void startFrozen() {
    }

    /// <summary>
    /// Acts only in the CloseDoor step. A swipe is a release whose x is more than 5 pixels right of
    /// the press: a press at 100 and a release at 106 gives -6, which is below -5. The door then
    /// tweens to the world origin, and on completion the step becomes TurnOn, the hint is rearmed
    /// and the button is enabled.
    /// </summary>
    void DoingCheck() {
        if (_step == iceBoxStep.CloseDoor) {
            Vector3 mousePos = Input.mousePosition;
            if (Input.GetMouseButtonDown(0)) {
                _mouseDownPos = Input.mousePosition;
            }

            if (Input.GetMouseButtonUp(0)) {
                if (_mouseDownPos.x - mousePos.x < -5) {
                    
                    AudioManager.Instance.PlaySoundEffect("Sounds/Open and close door", 1.0f);
                    AudioManager.Instance.PlaySoundEffect("VO/Good job", 1.0f);

                    this.door.DOMove(new Vector3(0, 0, 0), 1.0f).OnComplete(
                    () => {
                        _step = iceBoxStep.TurnOn;
                        this._isDoing = false;
                        button.gameObject.GetComponent<Button>().enabled = true;
                    }
                );
                }
            }
        }
    }

    /// <summary>
    /// The success window is half-open: progress must be at least successProccess and below
    /// failProccess. At failProccess or above, the result counts as overfrozen.
    /// </summary>
    bool IsFrozenOK() {
        return pb.getProccess() >= pb.successProccess && pb.getProccess() < pb.failProccess;
    }

	/// <summary>
	/// Each frame runs two parts in order: first the hint and input gate on _isDoing, then, only
	/// while ON, the progress advance.
	/// </summary>
	void Update () {
        if (_isDoing == false) {
            if (_step == iceBoxStep.CloseDoor) {
                showStepTips();
                _isDoing = true;
            } else if (_step == iceBoxStep.TurnOn) {
                showStepTips();
                _isDoing = true;
            } else if (_step == iceBoxStep.TurnOff) {
                // The stop hint waits until progress is inside the success window, so it appears
                // only when pressing would succeed.
                if(IsFrozenOK())
                {
                    showStepTips();
                    _isDoing = true;
                }
            }
            
        }else{
            DoingCheck();
        }

        if ( _state == IceBoxState.ON) {
            // Progress grows by 0.1 per second, independent of frame rate, so going from 0 to 1
            // takes 10 seconds.
            pb.setProccess(pb.getProccess() + (Time.deltaTime * 0.1f));
            if (pb.getProccess() >= pb.successProccess) {
                if (!button.gameObject.GetComponent<Button>().enabled) {
                    button.gameObject.GetComponent<Button>().enabled = true;
                }
            }

            // This flag keeps the looping alarm from restarting every frame; Init and Reset clear
            // it.
            if (pb.getProccess() >= pb.successProccess && this._isPlayedWarm == false) {
                _isPlayedWarm = true;
                AudioManager.Instance.PlayMusic("Sounds/Digital alarm clock warning", 1.0f, true, false);
            }

            // Frost alpha is progress times 1.2, so a progress of 0.5 gives 0.6; the alpha reaches
            // 1 at a progress of about 0.83.
            float frostAlpha = pb.getProccess() * 1.2f;
            this.doo2.gameObject.GetComponent<Image>().color = new Color(
            this.doo2.gameObject.GetComponent<Image>().color.r,
            this.doo2.gameObject.GetComponent<Image>().color.g,
            this.doo2.gameObject.GetComponent<Image>().color.b,
            frostAlpha);
        }
	}
}
