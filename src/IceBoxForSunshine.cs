/*
 * Runs a freezer step as a small state machine. The player first swipes right to close the door,
 * then presses the button (turnOnOrOff) to start freezing. While it is on, Update fills the
 * progress bar and fades in the frost overlay doo2; once progress reaches successProccess, it
 * re-enables the button and loops an alarm. Pressing again calls turnOff, which opens the door and
 * animates the food. It then either shows the next button, when progress landed inside the success
 * window, or calls Reset to start over from closing the door. _step chooses which hand hint to
 * show, and _isDoing makes each hint show once per step.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class IceBoxForSunshine : MonoBehaviour
{

    public enum IceBoxState
    {
        ON,
        OFF
    }

    IceBoxState _state = IceBoxState.OFF;
    public ProccessBar pb;
    public Transform button;
    public Transform door;
    public Transform doo2;
    public HandTips handForOpen;
    public HandTips handForClose;
    public HandTips handForClick;
    public GameObject goMask;	
    public Button btnNext;
    public enum iceBoxStep
    {
        CloseDoor,
        TurnOn,
        TurnOff,
        OpenDoor
    }

    public Transform ice;
    public Transform food;
    public Transform up;
    public Transform down;
    public Image shadow;
    public Image juice;
    public ParticleSystem ps;
    int _mouldIndex = 0;
    bool _isStart = false;
    iceBoxStep _step;
    /// <summary>
    /// Screen position at mouse-down, compared at mouse-up to detect a rightward swipe.
    /// </summary>
    Vector3 _mouseDownPos;
    /// <summary>
    /// The open door position captured in Start, before any tween, so turnOff can return the door
    /// to it.
    /// </summary>
    Vector3 _doorPos;
    /// <summary>
    /// False when a step has just begun: Update then shows that step's hint once and sets this
    /// flag, after which DoingCheck polls for input.
    /// </summary>
    bool _isDoing = false;
    public Transform UI;

    public void Show()
    {
        gameObject.SetActive(true);
        UI.gameObject.SetActive(true);
    }

    public void ShowNextButton()
    {
        if (btnNext.gameObject.activeSelf == false)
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

    public void turnOnOrOff()
    {
        // A press while running turns it off.
        if (_state == IceBoxState.ON)
        {
            turnOff();
            AudioManager.Instance.PlaySoundEffect("Sounds/Ding", 1, 0);
        }
        else
        {
            turnOn();
			AudioManager.Instance.PlaySoundEffect("VO/Sweet", 1, 0);
            AudioManager.Instance.PlaySoundEffect("Sounds/Freezer running", 1, 0);
        }
        AudioManager.Instance.PlaySoundEffect("Sounds/Press keyboard", 1f, 0f);
        DynamicAsset asset = button.GetComponent<DynamicAsset>();			
		// Runs after the toggle, so the url reflects the new state, passed as the enum's int
		// value.
		asset.url = "icebox/" + CommonDef.GetInstance().getIceBoxStateStringByState((int)_state) + ".png";
    }


    /// <summary>
    /// Returns to the door-closing step after a failed freeze: it hides the ice, makes the frost
    /// overlay transparent and zeroes the bar; turnOff has already set _state to OFF.
    /// </summary>
    void Reset()
    {
        _step = iceBoxStep.CloseDoor;
        ice.gameObject.SetActive(false);
        _isDoing = false;
        doo2.gameObject.GetComponent<Image>().color = new Color(doo2.gameObject.GetComponent<Image>().color.r, doo2.gameObject.GetComponent<Image>().color.g, doo2.gameObject.GetComponent<Image>().color.b, 0);
        pb.setProccess(0f);
    }

    public void showMask()
    {
        goMask.SetActive(true);
    }

    public void hideMask()
    {
        goMask.SetActive(false);
    }

    public void turnOn()
    {
        _state = IceBoxState.ON;
        // The next expected action is switching off; clearing _isDoing lets Update show the click
        // hint once freezing is within the success window.
        _step = iceBoxStep.TurnOff;
        _isDoing = false;
        pb.gameObject.SetActive(true);
        doo2.gameObject.SetActive(true);
        // The button stays disabled until Update sees progress reach successProccess.
        button.gameObject.GetComponent<Button>().enabled = false;
    }

    public void turnOff()
    {
        _state = IceBoxState.OFF;
        _step = iceBoxStep.OpenDoor;
        _isDoing = false;
        button.gameObject.GetComponent<Button>().enabled = false;
        pb.gameObject.SetActive(false);
        // At or beyond failProccess the food is over-frozen and the ice overlay is shown;
        // otherwise praise plays.
        if (pb.getProccess() >= pb.failProccess)
        {
            ice.gameObject.SetActive(true);
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("VO/Well done", 1, 0);
        }
        AudioManager.Instance.StopMusicByPath("Sounds/Digital alarm clock warning");
        // The original scale is kept so the last tween in the chain can restore it.
        var srcScale = food.localScale;
        door.DOMove(_doorPos, 1.0F, false).OnComplete(() =>
        {
            if (!IsFrozenOK())
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/Ice craking", 1, 0);
            }            
            // Grows the food to 1.3 over 2 s, holds it for another 2 s through a second tween to
            // the same scale, then shrinks it back over 1 s before judging the result.
            food.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 2f).OnComplete(()=>
            {
                if(IsFrozenOK())
                {
                    ps.Play();
                }
             food.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 2f).OnComplete(()=>{
              food.DOScale(srcScale, 1f).OnComplete(()=>
              {
                   if(IsFrozenOK())
                    {                        
                        ShowNextButton();
                    }
                    else
                    {
                        Reset();                        
                    }
              });
             });
            });
			
        });
    }

    public void Init(int mouldIndex)
    {
        // mouldIndex is zero-based while asset names are one-based: index 0 loads mold1, d1.png
        // and shadow1.png.
        up.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("mould/mold" + (mouldIndex + 1), typeof(Sprite)) as Sprite;
        up.gameObject.GetComponent<Image>().SetNativeSize();
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,"mould/d"+(mouldIndex+1) + ".png",down.gameObject.GetComponent<Image>()));
        shadow.gameObject.SetActive(false);
        // The shadow stays hidden until its texture has loaded, then is shown with a Mask added.
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,"mould/shadow" + 
            (mouldIndex + 1) + ".png",shadow,()=>{
                shadow.gameObject.SetActive(true);      
                shadow.gameObject.AddComponent<Mask>();    
           }));
        AudioManager.Instance.PlaySoundEffect("Sounds/Rolling pin fall", 1.0f, 0);
    }

    public void startFrozen()
    {

    }

    void showStepTips()
    {
        if (_step == iceBoxStep.CloseDoor)
        {
            handForClose.ShowHand();
        }
        else if (_step == iceBoxStep.TurnOn || _step == iceBoxStep.TurnOff)
        {
            handForClick.ShowHand();
        }
        else if (_step == iceBoxStep.OpenDoor)
        {
            handForOpen.ShowHand();
        }
    }

    void DoingCheck()
    {
        if (_step == iceBoxStep.CloseDoor)
        {
            Vector3 mousePos = Input.mousePosition;
            if (Input.GetMouseButtonDown(0))
            {
                _mouseDownPos = Input.mousePosition;
            }
            if (Input.GetMouseButtonUp(0))
            {
                // A swipe counts when the pointer is released more than 5 pixels to the right of
                // where it was pressed; the door is then tweened to the world origin.
                if (_mouseDownPos.x - mousePos.x < -5)
                {
                    AudioManager.Instance.PlaySoundEffect("Sounds/Open and close door", 1.0f, 0);
                    door.DOMove(Vector3.zero, 1.0F, false).OnComplete(() =>
                    {
                        AudioManager.Instance.PlaySoundEffect("VO/Good job", 1, 0);
                        _step = iceBoxStep.TurnOn;
                        _isDoing = false;
                        button.gameObject.GetComponent<Button>().enabled = true;
                    });
                }
            }
        }
    }

    bool IsFrozenOK()
    {
        // The success window is half-open: with successProccess 0.6 and failProccess 0.8, progress
        // 0.7 passes while 0.8 fails.
        return pb.getProccess() >= pb.successProccess && pb.getProccess() < pb.failProccess;
    }
    // Use this for initialization
    void Start()
    {
        _state = IceBoxState.OFF;
        pb.gameObject.SetActive(false);
        _step = iceBoxStep.CloseDoor;
        _isDoing = false;
        _isStart = false;
        _doorPos = door.position;
        button.gameObject.GetComponent<Button>().enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Only CloseDoor, TurnOn and TurnOff get a hint here, and in TurnOff the hint waits until
        // IsFrozenOK holds.
        if (!_isDoing)
        {
            if (_step == iceBoxStep.CloseDoor)
            {
                showStepTips();
                _isDoing = true;
            }
            else if (_step == iceBoxStep.TurnOn)
            {
                showStepTips();
                _isDoing = true;
            }
            else if (_step == iceBoxStep.TurnOff && IsFrozenOK())
            {
                showStepTips();
                _isDoing = true;
            }
        }
        else
        {
            DoingCheck();
        }

        if (_state == IceBoxState.ON)
        {
            // The bar rises 0.1 per second while on, so reaching 1 takes about 10 seconds.
            pb.setProccess(pb.getProccess() + Time.deltaTime * 0.1f);
            // The disabled-button check makes this fire once per freeze, because the button is
            // enabled in the same branch.
            if (pb.getProccess() >= pb.successProccess && button.gameObject.GetComponent<Button>().enabled == false)
            {
                button.gameObject.GetComponent<Button>().enabled = true;
                AudioManager.Instance.PlayMusic("Sounds/Digital alarm clock warning", 1.0f, true);
            }
            // Overlay opacity is 1.2 times progress, so 0.5 gives 0.6, and it reaches full opacity
            // at about 0.83.
            float alpha = pb.getProccess() * 1.2f;
            doo2.gameObject.GetComponent<Image>().color = new Color(doo2.gameObject.GetComponent<Image>().color.r, doo2.gameObject.GetComponent<Image>().color.g, doo2.gameObject.GetComponent<Image>().color.b, alpha);
        }
    }
}
