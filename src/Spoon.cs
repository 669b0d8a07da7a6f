/*
 * Runs a stirring step: the spoon slides in, and stirring time builds up while its TriggerPos lies
 * inside the pot's box collider during a drag. Update turns that time into progress bar fill and
 * bowl mix steps and swaps the spoon sprite between stirring and idle. Once mixTime is reached, it
 * disables the drag, sends the spoon back and marks the view finished. The drag is enabled only
 * when the slide-in from Init finishes.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Spoon : MonoBehaviour {
    public GameObject spoon;
    public GameObject goPotCollider;
    public GameObject goSpoonCollider;
    public Transform TriggerPos;
    public SpriteDrag drag;
    public float mixTime;
    public ProccessBar pb;
    public float stepTwoTime;
    public float stepThreeTime;
    public float stepFourTime;
    public ChocolateBowl bowl;
    public ChocolateView view;
    public GameObject goMask;

    private bool _isMixing;
    private float _mixedTime;//已混合时间
    private Vector3 _srcPos;
    private bool _isPlayedVoice;
    private bool _isPlayingMixLiquid;
    private BoxCollider2D _potCollider;

    private  bool _isFullSpoon = true;


    public void Init(int chocolateIndex, ProcessDelegate proccess)
    {
        _mixedTime = 0f;
        // Recorded before the slide so the spoon can return here at the end.
        _srcPos = goSpoonCollider.transform.position;
        spoon.SetActive(true);
        goSpoonCollider.SetActive(true);
        pb.gameObject.SetActive(true);
        drag.enabled = false;
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out", 1f, 0f);
        goSpoonCollider.transform.DOMoveX(0f, 1f).OnComplete(()=>
        {
            if(proccess != null)
            {
                proccess();
            }
            drag.enabled = true;
            goPotCollider.SetActive(true);
        });
        goSpoonCollider.GetComponent<SpriteDrag>().releaseAutoBack = true;
        goSpoonCollider.GetComponent<SpriteDrag>().backEffect = SpriteDrag.DragBackEffect.TweenPosition;
    }


    private void OntouchDown(SpriteDrag drag)
    {
        // Mixing holds only while the tip point is over the pot; leaving the pot or releasing
        // stops the looping sound.
        if (_potCollider.OverlapPoint(TriggerPos.position))
        {
            if (!_isMixing)
            {
                _isMixing = true;

                // This flag keeps the looping sound from restarting on each event while the tip
                // stays in the pot.
                if (!_isPlayingMixLiquid)
                {
                    _isPlayingMixLiquid = true;
                    AudioManager.Instance.PlayMusic("Sounds/Liquid mixing", 1f, true, false);
                }
            }

        }
        else
        {
            _isMixing = false;
            _isPlayingMixLiquid = false;
            AudioManager.Instance.StopMusicByPath("Sounds/Liquid mixing");
        }
    }

    private void OnMove(SpriteDrag drag)
    {
        if (_potCollider.OverlapPoint(TriggerPos.position))
        {
            _isMixing = true;

            if (!_isPlayingMixLiquid)
            {
                _isPlayingMixLiquid = true;
                AudioManager.Instance.PlayMusic("Sounds/Liquid mixing", 1f, true, false);
            }
        }
        else
        {
            _isMixing = false;
            _isPlayingMixLiquid = false;
            AudioManager.Instance.StopMusicByPath("Sounds/Liquid mixing");
        }
    }

    private void moveEnd(SpriteDrag drag)
    {
        _isMixing = false;
        _isPlayingMixLiquid = false;
        AudioManager.Instance.StopMusicByPath("Sounds/Liquid mixing");
    }

    public bool isMixing()
    {
        return _isMixing;
    }

    private void Start () 
    {
        drag.OnBeginDragAction += OntouchDown;
        drag.OnDragAction += OnMove;
        drag.OnEndDragAction += moveEnd;

        _isMixing = false;
        _potCollider = goPotCollider.GetComponent<BoxCollider2D>();
	    
	}
    private int getStepIndex()
    {
        // These checks assume stepTwoTime < stepThreeTime < stepFourTime < mixTime. With 1, 2, 3
        // and 4, 2.5 s gives step 5, anything from 4 s on gives 7, and anything below stepTwoTime
        // gives 0.
        if (_mixedTime >= stepTwoTime && _mixedTime < stepThreeTime)
        {
            return 4;
        }
        else if (_mixedTime >= stepThreeTime && _mixedTime < stepFourTime)
        {
            return 5;
        }
        else if (_mixedTime >= stepFourTime && _mixedTime < mixTime)
        {
            return 6;
        }
        else if (_mixedTime >= mixTime)
        {
            return 7;
        }
        return 0;
    }

    private void checkImage()
    {
        int index = getStepIndex();
        // 0 leaves the bowl as it is; since checkImage runs every frame, step 7 is passed again on
        // each frame after completion.
        if(index != 0)
        {
            bowl.SetMixStep(index);
        }
    }
	
	// Update is called once per frame
	private void Update () {
        if (_mixedTime < mixTime)
        {
            if (_isMixing)
            {
                if (!_isPlayedVoice)
                {
                    _isPlayedVoice = true;
                    AudioManager.Instance.PlaySoundEffect("VO/Keep stirring until its even", 1f, 0f);
                }
                // The bar is set before the time is added, so it trails by one frame and is hidden
                // before it would show 1.
                pb.setProccess(_mixedTime / mixTime);
                _mixedTime += Time.deltaTime;

                // The sprite swaps only when stirring starts or stops, so Resources.Load runs only
                // then and not every frame.
                if(_isFullSpoon)
                {
                    SpriteRenderer sr = goSpoonCollider.GetComponent<SpriteRenderer>();
                    _isFullSpoon = false;
                    sr.sprite = (Resources.Load("chocolate/spoon0", typeof(Sprite)) as Sprite);
                }
            }
			else if(!_isFullSpoon)
			{
				_isFullSpoon = true;
				SpriteRenderer sr = goSpoonCollider.GetComponent<SpriteRenderer>();
				sr.sprite = (Resources.Load("chocolate/spoon1", typeof(Sprite)) as Sprite);
			}
        }
        else
        {
            // drag.enabled also works as a run-once guard: it is turned off here, so the sounds
            // and the return tween start only once.
            if (drag.enabled)
            {
				AudioManager.Instance.PlaySoundEffect("Sounds/Ding", 1f, 0f);
				AudioManager.Instance.PlaySoundEffect("VO/Good job", 1f, 0f);
                pb.gameObject.SetActive(false);
                drag.enabled = false;
				AudioManager.Instance.StopMusicByPath("Sounds/Liquid mixing");
                goSpoonCollider.transform.DOMove(_srcPos, 1f).OnComplete(()=>
                {
                    // Set only after the spoon is back at its start.
                    view.isFinished = true;
                });
                
            }        
             
        }
        checkImage();
	}
}
