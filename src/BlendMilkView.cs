/*
 * Runs a timed blender step: a tap on the button starts the work, and each frame afterwards a
 * timer advances. The timer cycles the blender sprite and swaps the bowl picture twice before the
 * step ends. OnButtonClick sets _isWorking, which Update reads. Update clears it again and sets
 * isFinished once workTime seconds have passed. Show and hide toggle this object together with its
 * UI root. ShowNextButton grows the next button from the zero scale that hide leaves it at.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BlendMilkView : MonoBehaviour {

    public Button button;
    public Image blenderItem;
    public Image milkInbow;
    public Image milkinbowCache;
    /// <summary>
    /// Set by Update when the mixing time runs out; nothing in this class clears it.
    /// </summary>
    public bool isFinished;

    /// <summary>
    /// Stage flags that make each bowl picture swap fire once; stage three is only checked after
    /// stage two has fired.
    /// </summary>
    private bool _isIntoStepTwo;
    private bool _isIntoStepThree;
    /// <summary>
    /// Counts blender sprite changes; the next change happens when _workedTime reaches _mixStep *
    /// 0.3 seconds.
    /// </summary>
    private int _mixStep;
    private bool _isWorking;
    private float _workedTime;

    /// <summary>
    /// Length of the mix in seconds; the bowl swaps happen at 30% and 70% of it, so 5 gives 1.5 s
    /// and 3.5 s.
    /// </summary>
    public int workTime = 5;


    public GameObject goMilkInBowl;
    public GameObject goCreamInBowl;
    public GameObject goVanillaInBowl;

    public Button btnNext;
    public Transform UI;

    public void Show()
    {
        this.gameObject.SetActive(true);
        UI.gameObject.SetActive(true);
    }

    public void ShowNextButton()
    {
        if(!btnNext.gameObject.activeSelf)
        {
            btnNext.gameObject.SetActive(true);
            // Tweens from the current scale, which hide sets to zero, so the button pops in.
            btnNext.transform.DOScale(Vector3.one,0.5f);
        }
    }

    public void hide()
    {
        btnNext.gameObject.SetActive(false);
        btnNext.transform.localScale = Vector3.zero;
        this.gameObject.SetActive(false);
        UI.gameObject.SetActive(false);
    }

    public void OnButtonClick () {
        // The guard keeps taps made during mixing from replaying the sounds or restarting the
        // looping music.
        if (!_isWorking)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Press keyboard",1.0f,0.0f);
            AudioManager.Instance.PlayMusic("Sounds/Liquid mixing",1.0f,true,false);
            button.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("BlenderForMilk/on", typeof(Sprite)) as Sprite;
            _isWorking = true;
        }
    }

    // Use this for initialization
    void Start () {
		
    }
	
	// Update is called once per frame
	void Update () {
		
        if(_isWorking)
        {
            _workedTime += Time.deltaTime;

            // Cycles through three frames: on the first working frame the threshold is 0, so the
            // step goes to 1 with blender3_2. At 0.3 s it becomes step 2 with blender3_3, and at
            // 0.6 s it becomes step 3 with blender3_1.
            if(_workedTime >= _mixStep * 0.3)
            {
                _mixStep++;
                blenderItem.overrideSprite = Resources.Load("BlenderForMilk/blender3_" + ((_mixStep%3)+ 1).ToString(), typeof(Sprite)) as Sprite;
            }

            if(!_isIntoStepTwo){
                if(_workedTime >= 0.3 * workTime)
                {
                    _isIntoStepTwo = true;
                    // Crossfade: the cache image starts transparent on top and fades in over 0.2
                    // s. Only then does the real bowl image take the sprite, the separate
                    // ingredient objects are hidden and the cache is put away.
                    milkinbowCache.color = new Color(1.0f, 1.0f , 1.0f , 0.0f);
                    milkinbowCache.gameObject.SetActive(true);
                    milkinbowCache.overrideSprite = Resources.Load("BlenderForMilk/2", typeof(Sprite)) as Sprite;
                    milkinbowCache.DOColor(new Color(1.0f, 1.0f, 1.0f, 1.0f), 0.2f).OnComplete(()=>{
                        goCreamInBowl.SetActive(false);
                        goMilkInBowl.SetActive(false);
                        goVanillaInBowl.SetActive(false);
                        milkInbow.gameObject.SetActive(true);
                        milkInbow.overrideSprite = Resources.Load("BlenderForMilk/2", typeof(Sprite)) as Sprite;
                        milkinbowCache.gameObject.SetActive(false);
                    });
                    
                }

            }else if(!_isIntoStepThree)
            {
                if(_workedTime >= 0.7 * workTime)
                {
                    _isIntoStepThree = true;
                    milkinbowCache.color = new Color(1.0f, 1.0f , 1.0f , 0.0f);
                    milkinbowCache.gameObject.SetActive(true);
                    milkinbowCache.overrideSprite = Resources.Load("BlenderForMilk/3", typeof(Sprite)) as Sprite;
                    milkinbowCache.DOColor(new Color(1.0f, 1.0f, 1.0f, 1.0f), 0.2f).OnComplete(()=>{
                        milkInbow.overrideSprite = Resources.Load("BlenderForMilk/3", typeof(Sprite)) as Sprite;
                        // The cache alpha is reset to zero before hiding, so the next fade also
                        // starts transparent.
                        milkinbowCache.color = new Color(1.0f, 1.0f , 1.0f , 0.0f);
                        milkinbowCache.gameObject.SetActive(false);
                    });
                }
            }
                

            // Finishing stops the looping mixing music started in OnButtonClick and drops
            // _isWorking, so Update stops advancing the timer.
            if(_workedTime >= workTime)
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/Ding",1.0f,0.0f);
                AudioManager.Instance.StopMusicByPath("Sounds/Liquid mixing");
                AudioManager.Instance.PlaySoundEffect("VO/Well done",1.0f,0.0f);
                isFinished = true;
                _isWorking = false;
            }
        }
	}
}
