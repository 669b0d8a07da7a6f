/*
 * Runs a yogurt mixing step in which the player drags either a spade or a blender onto the bowl.
 * While the mouse button is held and a tool's trigger point lies inside the bowl collider, the
 * progress bar grows and the bowl image steps through five mix stages. The first tool to touch the
 * bowl claims the step: the other tool is disabled and slid away. When progress reaches the bar's
 * success value, the chosen tool is released, the looping mix sound stops, completion sounds play
 * and the next button appears. Awake saves the starting positions that Reset restores, and Init
 * must supply the ice cream index used in the bowl image paths.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BlenderForYogurtView : MonoBehaviour {
    
    /// <summary>
    /// Drag handles for the two tools; each one's triggerPos is the point tested against the bowl
    /// collider every frame.
    /// </summary>
    public UGUIDrag spade;
    public UGUIDrag blender;
   
    public Transform banner;
    public ProccessBar pb;

    /// <summary>
    /// Raw ingredients, hidden on the first contact of either tool; yogurtInBowl is shown in their
    /// place and its image is swapped as mixing proceeds.
    /// </summary>
    public Transform[] thingsInBowl;
    public Transform yogurtInBowl;

    /// <summary>
    /// Bowl area; a tool mixes only while its trigger point overlaps this collider.
    /// </summary>
    public BoxCollider2D col;
    public FruitModelForYogurt mode;
    /// <summary>
    /// Set once progress reaches the success value; after that, Update ignores mouse input and
    /// skips the completion block.
    /// </summary>
    public bool isFinished = false;

    public enum BlenderType
    {
        spade,
        blender,
        none
    }

    /// <summary>
    /// The tool that claimed the bowl. It stays none until the first contact and goes back to none
    /// only through Reset.
    /// </summary>
    private BlenderType _type = BlenderType.none;
    public IceCreamMakerMake maker;
    public Transform blenders;
    public Transform blenderPos;

    /// <summary>
    /// Counts blender animation advances. The overlay frame changes whenever progress passes
    /// _blenderStep * 0.03.
    /// </summary>
    private int _blenderStep = 0;

    /// <summary>
    /// Start positions captured in Awake, before any tween or drag can move these objects.
    /// </summary>
    private Vector3 _bannerPos;
    private Vector3 _blenderPos;
    private Vector3 _spadePos;

    private int _iceCreamIndex;

    public Button btnNext;
    public Transform UI;
    /// <summary>
    /// Plays the slide sound and tweens the tool group to blenderPos over one second, then plays
    /// the voice prompt when the tween completes.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        UI.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out", 1f, 0f);
        blenders.DOMove(blenderPos.position, 1f).OnComplete(() =>
        {
            AudioManager.Instance.PlaySoundEffect("VO/Try automatic food mixer to mix your food even quicker", 1f, 0f);
        });
    }
    /// <summary>
    /// The activeSelf guard keeps the scale tween from restarting on every frame this is called.
    /// The tween grows the button from the zero scale that hide leaves.
    /// </summary>
    public void ShowNextButton()
    {
        if (!btnNext.gameObject.activeSelf)
        {
            btnNext.gameObject.SetActive(true);
            btnNext.transform.DOScale(Vector3.one, 0.5f);
        }
    }

    /// <summary>
    /// The scale is set back to zero so that the next ShowNextButton grows the button in from
    /// nothing.
    /// </summary>
    public void hide()
    {
        btnNext.gameObject.SetActive(false);
        btnNext.transform.localScale = Vector3.zero;
        gameObject.SetActive(false);
        UI.gameObject.SetActive(false);
    }

    public void Init(int iceCreamInde)
    {
        this._iceCreamIndex = iceCreamInde;
        mode.Init(_iceCreamIndex);
    }
    /// <summary>
    /// Puts the step back to its pre-mix state using the positions saved in Awake. The two voice
    /// flags are not cleared here, so the "Great choice" line plays at most once for the life of
    /// this component.
    /// </summary>
    public void Reset()
    {
        blender.enabled = true;
        spade.enabled = true;
        blender.transform.localPosition = _blenderPos;
        spade.transform.localPosition = _spadePos;

        banner.position = _bannerPos;
        for (int i = 0; i < thingsInBowl.Length; i++)
        {
            thingsInBowl[i].gameObject.SetActive(true);
        }
        yogurtInBowl.gameObject.SetActive(false);
        blender.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("mixforyogurt/blender/blender1", typeof(Sprite)) as Sprite;
        blender.transform.GetChild(0).gameObject.SetActive(false);
        pb.setProccess(0f);
        pb.gameObject.SetActive(false);
        isFinished = false;
        _type = BlenderType.none;
        _blenderStep = 0;
    }
    /// <summary>
    /// _isPlayMixVoice is a one-shot flag for the voice line. _isPlayingMixVoice records whether
    /// the looping mix music is on, so that every start is matched by a single stop.
    /// </summary>
    private bool _isPlayMixVoice = false;
    private bool _isPlayingMixVoice = false;

    /// <summary>
    /// Leaves this step for the ice cream maker in this order: hide this view, give the maker the
    /// same index, show it, then reset it.
    /// </summary>
    public void OnIceCreamMakerMake()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0f);
        hide();
        maker.Init(_iceCreamIndex);
        maker.Show();
        maker.Reset();
    }
    /// <summary>
    /// Runs when a blender drag begins. If the blender's unlock id is not owned, the drag is ended
    /// at once and the mini store opens for that id. Unlocked drags continue unchanged.
    /// </summary>
    void OntouchDown(UGUIDrag uguidrag,UnityEngine.EventSystems.PointerEventData pointer)
    {
        string itemid = blender.gameObject.GetComponent<UnlockItem>().id;
        if (!UnlockManager.instance.GetToolUnlockItem(itemid))
        {
            blender.OnEndDrag(pointer);
            GameObject UIRoot = GameObject.FindWithTag("UITag");
            CommonDef.GetInstance().ShowMiniStore(UIRoot.transform, MiniStore.StoreType.decorate, itemid, MiniStore.StoreType.food);
            return;
        }
    }
    void OnMove(UGUIDrag uguidrag, UnityEngine.EventSystems.PointerEventData pointer)
    {
        
    }
    void moveEnd(UGUIDrag uguidrag, UnityEngine.EventSystems.PointerEventData pointer)
    {
        
    }
    /// <summary>
    /// Saves the start positions and subscribes only to the blender's drag events, since only the
    /// blender is lock-checked.
    /// </summary>
    void Awake()
    {
        _blenderPos = blender.transform.localPosition;
        _spadePos = spade.transform.localPosition;
        _bannerPos = banner.position;
        blender.OnBeginDragAction += OntouchDown;
        blender.OnDragAction += OnMove;
        blender.OnEndDragAction += moveEnd;
    }
	void Start () {
	
	}
    /// <summary>
    /// Called on every frame the spade is held over the bowl. On the first contact it claims the
    /// step: it disables the blender, swaps the ingredients for the yogurt image, shows the bar and
    /// moves the blender to world x -10.
    /// </summary>
    private void DoSpadeMix()
    {
        if (_type == BlenderType.none)
        {
            blender.enabled = false;
            _type = BlenderType.spade;
            yogurtInBowl.gameObject.SetActive(true);
            for (int i = 0; i < thingsInBowl.Length; i++)
            {
                thingsInBowl[i].gameObject.SetActive(false);
            }
            pb.gameObject.SetActive(true);
            blender.transform.DOMoveX(-10f, 1f);
        }
        if (!_isPlayMixVoice)
        {
            _isPlayMixVoice = true;
            AudioManager.Instance.PlaySoundEffect("VO/Great choice", 1f, 0f);
        }
        if (!_isPlayingMixVoice)
        {
            _isPlayingMixVoice = true;
            AudioManager.Instance.PlayMusic("Sounds/Liquid mixing", 1f, true, false);
        }
        spade.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("mixforyogurt/blender/blender0_1", typeof(Sprite)) as Sprite;
        spade.gameObject.GetComponent<Image>().SetNativeSize();
        // Progress grows by 0.1 per second of contact, so 0 to 1 takes about ten seconds; at 60
        // fps each frame adds about 0.0017.
        pb.setProccess(pb.getProccess() + Time.deltaTime * 0.1f);

        // Picks one of five stage images in 0.2 bands. For example, progress 0.45 gives
        // "<index>_3.png". Progress above 1 matches no band and leaves the url unchanged.
        if (pb.getProccess() < 0.2f)
        {

            yogurtInBowl.GetComponent<DynamicAsset>().url = "mixforyogurt/bowl_mix/" + this._iceCreamIndex + "_1.png";
        }
        else if (pb.getProccess() >= 0.2f && pb.getProccess() < 0.4f)
        {
            yogurtInBowl.GetComponent<DynamicAsset>().url = "mixforyogurt/bowl_mix/" + this._iceCreamIndex + "_2.png";
        }
        else if (pb.getProccess() >= 0.4f && pb.getProccess() < 0.6f)
        {
            yogurtInBowl.GetComponent<DynamicAsset>().url = "mixforyogurt/bowl_mix/" + this._iceCreamIndex + "_3.png";
        }
        else if (pb.getProccess() >= 0.6f && pb.getProccess() < 0.8f)
        {
            yogurtInBowl.GetComponent<DynamicAsset>().url = "mixforyogurt/bowl_mix/" + this._iceCreamIndex + "_4.png";
        }
        else if (pb.getProccess() >= 0.8f && pb.getProccess() <= 1f)
        {
            yogurtInBowl.GetComponent<DynamicAsset>().url = "mixforyogurt/bowl_mix/" + this._iceCreamIndex + "_5.png";
        }
    }
    /// <summary>
    /// The blender counterpart of DoSpadeMix: the claim logic is the same with the roles swapped.
    /// It also shows and animates the blender's child overlay image.
    /// </summary>
    private void DoBlenderMix()
    {
        if (_type == BlenderType.none)
        {
            spade.enabled = false;
            _type = BlenderType.blender;
            yogurtInBowl.gameObject.SetActive(true);
            for (int i = 0; i < thingsInBowl.Length; i++)
            {
                thingsInBowl[i].gameObject.SetActive(false);
            }
            pb.gameObject.SetActive(true);
            spade.transform.DOMoveX(-10f, 1f);
        }
        if (!_isPlayMixVoice)
        {
            _isPlayMixVoice = true;
            AudioManager.Instance.PlaySoundEffect("VO/Great choice", 1f, 0f);
        }
        if (!_isPlayingMixVoice)
        {
            _isPlayingMixVoice = true;
            AudioManager.Instance.PlayMusic("Sounds/Liquid mixing", 1f, true, false);
        }
        blender.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("mixforyogurt/blender/blender1_0", typeof(Sprite)) as Sprite;
        blender.transform.GetChild(0).gameObject.SetActive(true);
        // The overlay advances once each time progress passes _blenderStep * 0.03. From step 0 the
        // threshold is 0, so the first call goes to step 1 and frame 2. Steps 1 to 5 give frames
        // 2, 3, 4, 5, 1 through % 5 + 1, and the cycle repeats.
        if (pb.getProccess() >= _blenderStep * 0.1f * 0.3f)
        {
            _blenderStep++;
            int frame = _blenderStep % 5 + 1;
            blender.transform.GetChild(0).gameObject.GetComponent<Image>().overrideSprite = Resources.Load("mixforyogurt/blender/blender1_" + frame, typeof(Sprite)) as Sprite;
        }
        pb.setProccess(pb.getProccess() + Time.deltaTime * 0.1f);
        
        if (pb.getProccess() < 0.2f)
        {

            yogurtInBowl.GetComponent<DynamicAsset>().url = "mixforyogurt/bowl_mix/" + this._iceCreamIndex + "_1.png";
        }
        else if (pb.getProccess() >= 0.2f && pb.getProccess() < 0.4f)
        {
            yogurtInBowl.GetComponent<DynamicAsset>().url = "mixforyogurt/bowl_mix/" + this._iceCreamIndex + "_2.png";
        }
        else if(pb.getProccess() >= 0.4f && pb.getProccess() < 0.6f)
        {
            yogurtInBowl.GetComponent<DynamicAsset>().url = "mixforyogurt/bowl_mix/" + this._iceCreamIndex + "_3.png";
        }
        else if (pb.getProccess() >= 0.6f && pb.getProccess() < 0.8f)
        {
            yogurtInBowl.GetComponent<DynamicAsset>().url = "mixforyogurt/bowl_mix/" + this._iceCreamIndex + "_4.png";
        }
        else if (pb.getProccess() >= 0.8f && pb.getProccess() <= 1f)
        {
            yogurtInBowl.GetComponent<DynamicAsset>().url = "mixforyogurt/bowl_mix/" + this._iceCreamIndex + "_5.png";
        }
    }
    /// <summary>
    /// Both tools are tested on each frame while the button is held. A tool that is not over the
    /// bowl is reset to its idle sprite.
    /// </summary>
    void Update () {
	    if(!isFinished)
        {
            if (Input.GetMouseButton(0))
            {
                if (col.OverlapPoint(spade.triggerPos.position))
                {
                    DoSpadeMix();
                }
                else
                {
                    // Only the claiming tool may stop the loop. Without the type check, the idle
                    // tool's else branch would stop the music every frame while the other tool
                    // mixes, and the music would restart on the next frame.
                    if (_isPlayingMixVoice && _type == BlenderType.spade)
                    {
                        _isPlayingMixVoice = false;
                        AudioManager.Instance.StopMusicByPath("Sounds/Liquid mixing");
                    }
                    spade.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("mixforyogurt/blender/blender0", typeof(Sprite)) as Sprite;
                    spade.gameObject.GetComponent<Image>().SetNativeSize();
                }

                if (col.OverlapPoint(blender.triggerPos.position))
                {
                    DoBlenderMix();
                }
                else
                {
                    if (_isPlayingMixVoice && _type == BlenderType.blender)
                    {
                        _isPlayingMixVoice = false;
                        AudioManager.Instance.StopMusicByPath("Sounds/Liquid mixing");
                    }
                    blender.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("mixforyogurt/blender/blender1", typeof(Sprite)) as Sprite;
                    blender.transform.GetChild(0).gameObject.SetActive(false);
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                if (_isPlayingMixVoice)
                {
                    _isPlayingMixVoice = false;
                    AudioManager.Instance.StopMusicByPath("Sounds/Liquid mixing");
                }
                spade.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("mixforyogurt/blender/blender0", typeof(Sprite)) as Sprite;
                spade.gameObject.GetComponent<Image>().SetNativeSize();
                blender.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("mixforyogurt/blender/blender1", typeof(Sprite)) as Sprite;
                blender.transform.GetChild(0).gameObject.SetActive(false);
            }
        }
        // Checked every frame, even without input, until isFinished is set, so it runs once.
        // OnEndDrag(null) forces the claiming tool out of any drag that is still active.
        if (pb.getProccess() >= pb.successProccess && !isFinished)
        {
            if (_type == BlenderType.blender)
            {
                blender.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("mixforyogurt/blender/blender1", typeof(Sprite)) as Sprite;
                blender.transform.GetChild(0).gameObject.SetActive(false);
                blender.OnEndDrag(null);
            }else if (_type == BlenderType.spade)
            {
                spade.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("mixforyogurt/blender/blender0", typeof(Sprite)) as Sprite;
                spade.gameObject.GetComponent<Image>().SetNativeSize();
                spade.OnEndDrag(null);
            }
            if (_isPlayingMixVoice)
            {
                _isPlayingMixVoice = false;
                AudioManager.Instance.StopMusicByPath("Sounds/Liquid mixing");
            }
            isFinished = true;
            AudioManager.Instance.PlaySoundEffect("Sounds/Ding", 1f, 0f);
            AudioManager.Instance.PlaySoundEffect("VO/Well done", 1f, 0f);
            ShowNextButton();
        }
	}
}
