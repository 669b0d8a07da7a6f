/*
 * Runs the freezing step for a juice mould as a small state machine driven by Update. A swipe to
 * the right closes the door, turnOnOrOff starts freezing, a progress bar then fills over time
 * while a frost overlay fades in, and calling turnOnOrOff again stops freezing and opens the door.
 * The result depends on where progress stopped relative to the bar's success and fail thresholds:
 * inside that range the food celebrates and the next button appears, otherwise the view resets to
 * the door-closing step. _step selects which hand hint and input check run, and _isDoing keeps
 * each hint from being re-shown every frame.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class IceBoxForMouldView : MonoBehaviour
{
    /// <summary>
    /// Its value is the freezing progress; successProccess and failProccess decide the outcome, and
    /// Reset sets it back to zero.
    /// </summary>
    public ProccessBar pb;

    public enum IceBoxState
    {
        ON,
        OFF
    }

    /// <summary>
    /// _step holds the action the player must do next, not the one just done; OpenDoor has no
    /// handling in Update, so nothing is hinted while the open animation runs.
    /// </summary>
    public enum iceBoxStep
    {
        CloseDoor,
        TurnOn,
        TurnOff,
        OpenDoor
    }

    IceBoxState _state;

    public Transform button;

    public Transform door;

    /// <summary>
    /// Overlay on the door whose alpha follows freezing progress; Reset clears it to zero.
    /// </summary>
    public Transform doo2;


    public HandTips handForOpen;
    public HandTips handForClose;
    public HandTips handForClick;
    public GameObject goMask;

    public FruitModel fruitModel;

    public Image imgJuice;
    public Button btnNext;
    public Transform ice;
    public Transform food;

    public Image[] imgStick;

    /// <summary>
    /// Sprite indices stored by setStickInfo, read one per imgStick entry.
    /// </summary>
    public int[] sticksIndex;

    public ParticleSystem ps;

    /// <summary>
    /// Keeps the alarm sound to one start per freezing run; Reset clears it.
    /// </summary>
    bool _isPlayedWarmVoice = false; 
    public void Show()
    {
        gameObject.SetActive(true);
        UI.gameObject.SetActive(true);
    }

    public Transform UI;

    /// <summary>
    /// Acts only while the button is hidden, so repeated calls don't restart the pop-in; the tween
    /// grows from the zero scale that hide leaves.
    /// </summary>
    public void ShowNextButton()
    {
        if(!btnNext.gameObject.activeSelf)
        {
            btnNext.gameObject.SetActive(true);
            btnNext.transform.DOScale(Vector3.one, 0.5f);
        }
    }

    public void hide()
    {
        btnNext.gameObject.SetActive(false);
        btnNext.transform.localScale = Vector3.zero;
        gameObject.SetActive(false);
        UI.gameObject.SetActive(false);
    }

    /// <summary>
    /// sticksTemp must have at least as many entries as imgStick, since each image reads the entry
    /// at its own position to pick a sprite under mould/stick.
    /// </summary>
    public void setStickInfo(int[] sticksTemp)
    {
        sticksIndex = sticksTemp;
        int i = 0;
        foreach(Image img in imgStick)
        {
            img.overrideSprite = Resources.Load("mould/stick/" + sticksIndex[i], typeof(Sprite)) as Sprite;
            img.SetNativeSize();
            img.enabled = true;
            i++;
        }
    }

    /// <summary>
    /// The sweet voice plays only when turning on, while the key press sound plays either way.
    /// </summary>
    public void turnOnOrOff()
    {
        if(_state == IceBoxState.ON)
        {
            turnOff();
        }
        else
        {
            turnOn();

            AudioManager.Instance.PlaySoundEffect("VO/Sweet", 1f, 0f);
        }
        AudioManager.Instance.PlaySoundEffect("Sounds/Press keyboard", 1f, 0f);

        // Built after the toggle, so the button image follows the new state.
        button.GetComponent<DynamicAsset>().url = "icebox/" + CommonDef.GetInstance().getIceBoxStateStringByState((int)_state) + ".png";
    }

    /// <summary>
    /// Returns to the door-closing step after a failed freeze or from Init: hides the ice, restores
    /// the unfrozen sprite for the chosen flavour, clears the overlay and the progress. The door is
    /// not moved, so it stays open where turnOff left it.
    /// </summary>
    void Reset()
    {
        _step = iceBoxStep.CloseDoor;
        _isPlayedWarmVoice = false;
        ice.gameObject.SetActive(false);
        _isDoing = false;
        if(_stepForMould == JuiceChooseView.ChooseStep.RaspBerry)
        {
            imgJuice.overrideSprite = Resources.Load("mould/mould_raspberry1", typeof(Sprite)) as Sprite;
        }
        else if(_stepForMould == JuiceChooseView.ChooseStep.Milk) 
        {
            imgJuice.overrideSprite = Resources.Load("mould/mould_cream2", typeof(Sprite)) as Sprite;
        }
        else if(_stepForMould == JuiceChooseView.ChooseStep.Peach)
        {
            imgJuice.overrideSprite = Resources.Load("mould/mould_peach1", typeof(Sprite)) as Sprite;
        }

        // Keeps the overlay's colour and sets only its alpha to zero.
        doo2.gameObject.GetComponent<Image>().color = new Color(doo2.gameObject.GetComponent<Image>().color.r, doo2.gameObject.GetComponent<Image>().color.g, doo2.gameObject.GetComponent<Image>().color.b, 0f);
        pb.setProccess(0);
    }

    public void showMask()
    {
        goMask.SetActive(true);
    }

    public void hideMask()
    {
        goMask.SetActive(false);
    }

    /// <summary>
    /// The button is disabled so freezing can't be stopped at once; Update enables it again when
    /// progress reaches successProccess.
    /// </summary>
    public void turnOn()
    {
        _state = IceBoxState.ON;
        _step = iceBoxStep.TurnOff;
        _isDoing = false;
        pb.gameObject.SetActive(true);
        doo2.gameObject.SetActive(true);
        button.gameObject.GetComponent<Button>().enabled = false;
        // Looping freezer sound; turnOff stops it by path.
        AudioManager.Instance.PlayMusic("Sounds/Freezer running", 1f, true, false);

    }

    /// <summary>
    /// Ends both looping sounds, swaps in the frozen sprite, opens the door, then plays a food
    /// animation whose ending depends on IsFrozenOK.
    /// </summary>
    public void turnOff()
    {
        _state = IceBoxState.OFF;
        _step = iceBoxStep.OpenDoor;
        _isDoing = false;

        AudioManager.Instance.PlaySoundEffect("Sounds/Ding", 1f, 0f);
        AudioManager.Instance.PlaySoundEffect("VO/Well done", 1f, 0f);
        AudioManager.Instance.StopMusicByPath("Sounds/Freezer running");
        AudioManager.Instance.StopMusicByPath("Sounds/Digital alarm clock warning");
        button.gameObject.GetComponent<Button>().enabled = false;
        pb.gameObject.SetActive(false);

        // Progress at or past failProccess means over-frozen, shown by the ice object.
        if(pb.getProccess() >= pb.failProccess)
        {
            ice.gameObject.SetActive(true);
        }

        if(_stepForMould == JuiceChooseView.ChooseStep.RaspBerry)
        {
            imgJuice.overrideSprite = Resources.Load("mould/mould_raspberry2", typeof(Sprite)) as Sprite;
        }
        else if(_stepForMould == JuiceChooseView.ChooseStep.Milk) 
        {
            imgJuice.overrideSprite = Resources.Load("mould/mould_cream3", typeof(Sprite)) as Sprite;
        }
        else if(_stepForMould == JuiceChooseView.ChooseStep.Peach)
        {
            imgJuice.overrideSprite = Resources.Load("mould/mould_peach2", typeof(Sprite)) as Sprite;
        }

        imgJuice.SetNativeSize();

        // Captured before the tweens so the last one can return the food to its original size.
        Vector3 srcScale = food.localScale;
        // Door goes back to the open position recorded in Start.
        door.DOMove(_doorPos, 1).OnComplete(() =>
        {
            if(!IsFrozenOK())
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/Ice craking", 1f, 0f);
            }
            food.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 2f).OnComplete(() =>
            {
                if(IsFrozenOK() && ps != null)
                {
                    ps.Play();
                }
                // Scales to the same 1.3 again, which acts as a two-second hold at the enlarged
                // size before shrinking back.
                food.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 2f).OnComplete(() =>
                {
                    food.DOScale(srcScale, 1f).OnComplete(() =>
                    {
                        if(IsFrozenOK())
                        {
                            ShowNextButton();
                        }
                        else
                        {
                            // A failed freeze sends the player back to closing the door and
                            // freezing again.
                            Reset();
                        }
                    });
                });
            });
        });
    }

    JuiceChooseView.ChooseStep _stepForMould;

    public JuiceChooseView.ChooseStep stepForMould
    {
        get
        {
            return _stepForMould;
        }
        set
        {
            _stepForMould = value;
        }
    }
    

    /// <summary>
    /// Stores the flavour before Reset so Reset's sprite choice uses it; a flavour outside these
    /// three leaves imgJuice's sprite unchanged.
    /// </summary>
    public void Init(JuiceChooseView.ChooseStep step)
    {
        _stepForMould = step;
        if (_stepForMould == JuiceChooseView.ChooseStep.RaspBerry)
        {
            imgJuice.overrideSprite = Resources.Load("mould/mould_raspberry1", typeof(Sprite)) as Sprite;
        }
        else if (_stepForMould == JuiceChooseView.ChooseStep.Milk)
        {
            imgJuice.overrideSprite = Resources.Load("mould/mould_cream2", typeof(Sprite)) as Sprite;
        }
        else if (_stepForMould == JuiceChooseView.ChooseStep.Peach)
        {
            imgJuice.overrideSprite = Resources.Load("mould/mould_peach1", typeof(Sprite)) as Sprite;
        }
        AudioManager.Instance.PlaySoundEffect("Sounds/Rolling pin fall", 1f, 0f);

        ice.gameObject.SetActive(false);
        Reset();
    }

    /// <summary>
    /// TurnOn and TurnOff share the click hint since both act on the same button.
    /// </summary>
    void showStepTips()
    {
        if(_step == iceBoxStep.CloseDoor)
        {
            handForClose.ShowHand();
        }
        else if(_step == iceBoxStep.TurnOn)
        {
            handForClick.ShowHand();
        }
        else if(_step == iceBoxStep.TurnOff)
        {
            handForClick.ShowHand();
        }
        else if(_step == iceBoxStep.OpenDoor)
        {
            handForOpen.ShowHand();
        }
    }
    Vector3 _mouseDownPos;
    iceBoxStep _step = iceBoxStep.CloseDoor;

    public void startFrozen()
    {
    }

    bool _isDoing = false;
    /// <summary>
    /// Only the CloseDoor step reads input here. The swipe needs the release x more than 5 pixels
    /// right of the press: press at x 100 and release at 110 gives 100 - 110 = -10, below -5, so
    /// the door closes.
    /// </summary>
    void DoingCheck()
    {
        if(_step == iceBoxStep.CloseDoor)
        {
            Vector3 mousePos = Input.mousePosition;
            if(Input.GetMouseButtonDown(0))
            {
                _mouseDownPos = Input.mousePosition;
            }
            if(Input.GetMouseButtonUp(0) && _mouseDownPos.x - mousePos.x < -5f)
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/Open and close door", 1f, 0f);
                // The closed position is the world origin; the step advance and button enable wait
                // for the tween to finish.
                door.DOMove(Vector3.zero, 1).OnComplete(() =>
                {
                    _step = iceBoxStep.TurnOn;
                    // Clearing _isDoing lets Update show the click hint for TurnOn on the next
                    // frame.
                    _isDoing = false;
                    AudioManager.Instance.PlaySoundEffect("VO/Good job", 1f, 0f);
                    button.gameObject.GetComponent<Button>().enabled = true;
                });
            }
        }
    }

    /// <summary>
    /// Open door position, read in Start before any tween moves the door.
    /// </summary>
    Vector3 _doorPos;

    /// <summary>
    /// The door position is recorded first; Init then sets up the raspberry flavour as the default.
    /// </summary>
    void Start()
    {
        _state = IceBoxState.OFF;
        pb.gameObject.SetActive(false);
        _step = iceBoxStep.CloseDoor;
        _isDoing = false;
        _doorPos = door.position;
        button.gameObject.GetComponent<Button>().enabled = false;//关机
        Init(JuiceChooseView.ChooseStep.RaspBerry);
    }

    /// <summary>
    /// The success range is half-open: progress equal to successProccess counts, progress equal to
    /// failProccess does not.
    /// </summary>
    bool IsFrozenOK()
    {
        return pb.getProccess() >= pb.successProccess && pb.getProccess() < pb.failProccess;
    }

    // Update is called once per frame
    void Update()
    {
        // Each hint shows once per step; _isDoing stays true until a step change clears it.
        if(!_isDoing)
        {
            if(_step == iceBoxStep.CloseDoor)
            {
                showStepTips();
                _isDoing = true;
            }
            else if(_step == iceBoxStep.TurnOn)
            {
                showStepTips();
                _isDoing = true;
            }
            else if(_step == iceBoxStep.TurnOff)
            {
                // The stop hint waits until progress has reached the success range.
                if(IsFrozenOK())
                {
                    showStepTips();
                    _isDoing = true;
                }
            }
        }
        else
        {
            DoingCheck();
        }

        if(_state == IceBoxState.ON)//冷冻时进度条
        {
            // Progress rises 0.1 per second, e.g. from 0 to a successProccess of 0.5 takes 5
            // seconds.
            pb.setProccess(pb.getProccess() + Time.deltaTime * 0.1f);
            if(pb.getProccess() >= pb.successProccess && button.gameObject.GetComponent<Button>().enabled == false)
            {
                button.gameObject.GetComponent<Button>().enabled = true;
            }

            // The overlay grows more opaque than progress, e.g. progress 0.5 gives alpha 0.6, and
            // alpha reaches 1 at progress of about 0.83.
            float alpha = pb.getProccess() * 1.2f;

            if(!_isPlayedWarmVoice && pb.getProccess() >= pb.successProccess)
            {
                _isPlayedWarmVoice = true;
                // Looping alarm that marks the freeze as ready; turnOff stops it.
                AudioManager.Instance.PlayMusic("Sounds/Digital alarm clock warning", 1f, true, false);
            }
            doo2.gameObject.GetComponent<Image>().color = new Color(doo2.gameObject.GetComponent<Image>().color.r, doo2.gameObject.GetComponent<Image>().color.g, doo2.gameObject.GetComponent<Image>().color.b, alpha);
        }
    }
}
