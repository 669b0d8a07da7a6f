/*
 * Runs the freezer mini-game as a sequence of steps: swipe the door shut, press the button to
 * start freezing, then press again to stop within a target range on the progress bar. Update shows
 * the hint hand for the current step once, then polls DoingCheck, which acts only on the door
 * swipe; turnOnOrOff flips between turnOn and turnOff. While the freezer is on, Update raises the
 * progress and re-enables the button at the success threshold. turnOff judges the result: a stop
 * in range reveals the next button, and anything else resets to the door-closing step.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class IceBoxView : MonoBehaviour
{
    public enum IceBoxState
    {
        ON,
        OFF
    }

    public enum iceBoxStep
    {
        CloseDoor,
        TurnOn,
        TurnOff,
        OpenDoor
    }

    /// <summary>
    /// Power state. turnOnOrOff uses it to pick the next action and to choose the button image.
    /// </summary>
    private IceBoxView.IceBoxState _state;

    public ProccessBar pb;
    public Transform button;
    public Transform door;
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
    private bool _isStart = false;
    private Vector3 _mouseDownPos;
    /// <summary>
    /// The door's starting world position, taken in Start. turnOff moves the door back here.
    /// </summary>
    private Vector3 _doorPos;
    /// <summary>
    /// Current step. Update and DoingCheck branch on it, and turnOn, turnOff, Reset and the
    /// door-close tween move it along.
    /// </summary>
    private IceBoxView.iceBoxStep _step = IceBoxView.iceBoxStep.CloseDoor;

    /// <summary>
    /// False means the current step's hint still has to be shown. Once the hint is shown this turns
    /// true, and Update polls DoingCheck until a step change clears it.
    /// </summary>
    private bool _isDoing = false;

    private Fruit.FruitIndex _fruitIndex;
    private int _juiceIndex;
    /// <summary>
    /// Ensures the looping alarm starts only once per freezing run. Reset clears it.
    /// </summary>
    public bool _isPlayedWarmVoice = false;

    public void turnOnOrOff()
    {
        if (_state == IceBoxView.IceBoxState.ON)
        {
            turnOff();
        }
        else
        {
            turnOn();
            AudioManager.Instance.PlaySoundEffect("VO/Sweet",1f,0);
        }
        AudioManager.Instance.PlaySoundEffect("Sounds/Press keyboard", 1f, 0);
        DynamicAsset asset = this.button.GetComponent<DynamicAsset>();
        // The image path is built from the state after the toggle, so it shows the new on or off
        // state.
        asset.url = "icebox/" + CommonDef.GetInstance().getIceBoxStateStringByState((int)this._state) + ".png";
    }

    /// <summary>
    /// Returns to the door-closing step after a failed freeze: hides the ice, clears the overlay's
    /// alpha and empties the bar. The power state stays OFF, as turnOff left it.
    /// </summary>
    private void Reset()
    {
        this._step = IceBoxView.iceBoxStep.CloseDoor;
        ice.gameObject.SetActive(false);
        this._isDoing = false;
        // Only the alpha changes; the overlay keeps its colour.
        this.doo2.gameObject.GetComponent<Image>().color = new Color(this.doo2.gameObject.GetComponent<Image>().color.r, this.doo2.gameObject.GetComponent<Image>().color.g, this.doo2.gameObject.GetComponent<Image>().color.b, 0f);
        this.pb.setProccess(0f);
        _isPlayedWarmVoice = false;
    }

    public void showMask()
    {
        this.goMask.SetActive(true);
    }

    public void hideMask()
    {
        this.goMask.SetActive(false);
    }

    public void turnOn()
    {
        // Switching on jumps straight to the TurnOff step and disables the button. Update
        // re-enables it once progress reaches the success threshold.
        this._state = IceBoxView.IceBoxState.ON;
        this._step = IceBoxView.iceBoxStep.TurnOff;
        this._isDoing = false;
        this.pb.gameObject.SetActive(true);
        this.doo2.gameObject.SetActive(true);
        this.button.gameObject.GetComponent<Button>().enabled = false;
        AudioManager.Instance.PlaySoundEffect("Sounds/Freezer running", 1f, 0);
    }

    public void turnOff()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Ding",1f,0);
        AudioManager.Instance.PlaySoundEffect("VO/Well done",1f,0);
        // Stops the alarm loop that Update starts at the success threshold.
        AudioManager.Instance.StopMusicByPath("Sounds/Digital alarm clock warning");
        this._state = IceBoxView.IceBoxState.OFF;
        this._step = IceBoxView.iceBoxStep.OpenDoor;
        this._isDoing = false;
        this.button.gameObject.GetComponent<Button>().enabled = false;
        this.pb.gameObject.SetActive(false);
        // Progress at or past the fail threshold counts as over-frozen and shows the ice.
        if (this.pb.getProccess() >= this.pb.failProccess)
        {
            this.ice.gameObject.SetActive(true);
        }
        // Swaps the cup image to the juice's .1 texture, in place of the .0 one loaded in Init.
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "juiceincup/" + this._juiceIndex + ".1.png", this.imgJuice, null));
        // Keeps the food's current scale so the last tween can return to it.
        Vector3 scale = this.food.localScale;
        // The door returns to its start, then the food grows to 1.3 over 2 s. It holds there
        // another 2 s, because the second tween targets the same scale, then shrinks back over 1 s
        // before the result is applied.
        this.door.DOMove(this._doorPos, 1f, false).OnComplete(delegate
        {
            if (!this.IsFrozenOK())
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/Ice craking", 1f, 0);
            }
            this.food.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 2f).OnComplete(delegate
            {
                this.food.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 2f).OnComplete(delegate
                {
                    this.food.DOScale(scale, 1f).OnComplete(delegate
                    {
                        if (this.IsFrozenOK())
                        {
                            this.ShowNextButton();
                        }
                        else
                        {
                            this.Reset();
                        }
                    });
                });
            });
        });
    }
    public void Init(int juiceIndex, Fruit.FruitIndex fruitIndex)
    {
        this._fruitIndex = fruitIndex;
        this._juiceIndex = juiceIndex;
        this.fruitModel.Init(this._fruitIndex);
        this.imgJuice.gameObject.SetActive(false);
        // The juice image stays hidden until its .0 texture has loaded, so it appears only with
        // the new texture in place.
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "juiceincup/" + this._juiceIndex + ".0.png", this.imgJuice, new Action(() =>
        {
            imgJuice.gameObject.SetActive(true);
        }))); 
        this.ice.gameObject.SetActive(false);
        AudioManager.Instance.PlaySoundEffect("Sounds/Rolling pin fall", 1f, 0);
    }


    public void startFrozen()
    {
    }
    /// <summary>
    /// show hand's tips
    /// </summary>
    private void showStepTips() {
        // Picks the hint hand for the current step; both button steps share the click hand.
        switch (_step)
        {
            case iceBoxStep.CloseDoor:
                handForClose.ShowHand();
                break;
            case iceBoxStep.OpenDoor:
                handForOpen.ShowHand();
                break;
            case iceBoxStep.TurnOn:
            case iceBoxStep.TurnOff:
                handForClick.ShowHand();
                break;

        }
    }

    private void DoingCheck()
    {
        switch (_step)
        {
            case iceBoxStep.CloseDoor:
                //Check Close
                Vector3 pos = Input.mousePosition;

                if (Input.GetMouseButtonDown(0))
                {
                    _mouseDownPos = Input.mousePosition;
                }
                if (Input.GetMouseButtonUp(0))
                {
                    // A release more than 5 pixels to the right of the press counts as a swipe
                    // shut. For example, down at x 100 and up at x 110 gives -10 < -5. Leftward or
                    // short drags do nothing.
                    if (_mouseDownPos.x - pos.x < -5f)
                    {
                        AudioManager.Instance.PlaySoundEffect("Sounds/Open and close door", 1f, 0);
                        AudioManager.Instance.PlaySoundEffect("VO/Good job",1f,0);
                        // Step and button change only when the door tween completes, so the button
                        // stays disabled while the door is moving.
                        door.DOMove(Vector3.zero, 1f).OnComplete(
                            () =>
                            {
                                _step = iceBoxStep.TurnOn;
                                _isDoing = false;
                                button.gameObject.GetComponent<Button>().enabled = true;
                            });
                    }
                }
                break;
        }
    }

    private bool IsFrozenOK()
    {
        // Success is the half-open range from successProccess up to, but not including,
        // failProccess.
        return (pb.getProccess() >= pb.successProccess) && (pb.getProccess() < pb.failProccess);
    }

    public void ShowNextButton()
    {
        btnNext.gameObject.SetActive(true);
        btnNext.transform.DOScale(Vector3.one, 0.5f);
    }

	void Start () {
        // Starts with the freezer off, the bar hidden and the button locked until the door is
        // shut.
        _state = IceBoxState.OFF;
        pb.gameObject.SetActive(false);
        _step = iceBoxStep.CloseDoor;
        _isDoing = false;
        _isStart = false;
        _doorPos = door.position;
        button.gameObject.GetComponent<Button>().enabled = false;
	}
	
	void Update () {

        if (!_isDoing)
        {
            switch (_step)
            {
                case iceBoxStep.CloseDoor:
                    showStepTips();
                    _isDoing = true;
                    break;
                case iceBoxStep.TurnOn:
                    showStepTips();
                    _isDoing = true;
                    break;

                case iceBoxStep.TurnOff:

                    // The stop hint waits until progress is inside the success range. If progress
                    // passes the fail threshold first, this hint is not shown.
                    if (IsFrozenOK())
                    {
                        showStepTips();
                        _isDoing = true;
                    }
                    break;
            }
        }
        else {
            DoingCheck();
        }

        if (_state == IceBoxState.ON)
        {
            // Progress grows by 0.1 per second, so going from 0 to 0.6 takes 6 seconds.
            pb.setProccess(pb.getProccess() + (Time.deltaTime*0.1f));
            if (pb.getProccess() >= pb.successProccess && !button.gameObject.GetComponent<Button>().enabled)
            {
                button.gameObject.GetComponent<Button>().enabled = true;
            }
            if (!_isPlayedWarmVoice&&pb.getProccess()>=pb.successProccess)
            {
                _isPlayedWarmVoice = true;
                AudioManager.Instance.PlayMusic("Sounds/Digital alarm clock warning", 1f, true, false);
            }
            // Overlay alpha is progress times 1.2, so it reaches full opacity at about 0.83
            // progress; for example, 0.5 gives 0.6.
            float alpha = this.pb.getProccess() * 1.2f;
            this.doo2.gameObject.GetComponent<Image>().color = new Color(this.doo2.gameObject.GetComponent<Image>().color.r, this.doo2.gameObject.GetComponent<Image>().color.g, this.doo2.gameObject.GetComponent<Image>().color.b, alpha);
        }
	}
}
