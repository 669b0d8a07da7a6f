/*
 * Shows one of two blenders, lets the player switch it on and off, and fills a progress bar while
 * it runs. The cup image moves through four stages as the bar fills. Init must run first, because
 * the click handlers and Update rely on the _type it sets. While the blender is on, Update adds
 * frame time to _elapsedTime and passes the ratio to the bar. At proccess.successProccess it plays
 * the chosen blender's animation once, then sets isFinished when that animation stops. Show and
 * hide switch this object and its UI together.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class BlendView : MonoBehaviour
{

    #region field

    public Transform blenderPurple;  
    public Transform blenderRed;      
    /// <summary>
    /// Set only by Init; it picks which blender, cup and animation Update uses.
    /// </summary>
    private ChooseBlenderView.BlenderType _type;
    public GameObject goInCupRed;     
    public GameObject goInCupPurple; 
    public enum BlenderState
    {
        Off = 0,
        On
    }
    private BlenderState _state = BlenderState.Off;

    public ProccessBar proccess;
    public Animation animPurple; 
    public Animation animRed;   
    /// <summary>
    /// Seconds spent in the On state so far, added to only in Update.
    /// </summary>
    private float _elapsedTime;      
    /// <summary>
    /// Seconds of On time needed for a ratio of 1.0; with blendTime 8, four seconds on gives a
    /// ratio of 0.5.
    /// </summary>
    public float blendTime;         
    /// <summary>
    /// Set once the finishing animation starts; from then on both click handlers return at once, so
    /// the blender cannot be turned off.
    /// </summary>
    private bool _isPlayedAnim=false;  

    public bool isFinished = false;  

    public Button btnNext;            
    public Transform UI;               

    public Transform buttonRed;  //按钮图片
    public Transform buttonPurple;//按钮图片

    /// <summary>
    /// Picks the raspberry image folder instead of the peach one for the cup stages.
    /// </summary>
    public bool isRaspBerry = false;  
    #endregion
#region method

    #region ui method

    public void Show()
    {
        this.gameObject.SetActive(true);//显示物体
        UI.gameObject.SetActive(true);//显示UI
        
    }

    public void ShowNextButton()//显示下一步的按钮
    {
        // The guard stops repeated calls from restarting the grow tween.
        if (!btnNext.gameObject.activeSelf)
        {
            btnNext.gameObject.SetActive(true);
            // Grows the button from the zero scale that hide leaves it at.
            btnNext.transform.DOScale(Vector3.one, 0.5f);
        }
    }

    public void hide()
    {        
        btnNext.gameObject.SetActive(false);
        // Resetting the scale to zero means the next ShowNextButton grows the button from nothing
        // again.
        btnNext.transform.localScale = Vector3.zero;

        this.gameObject.SetActive(false);
        UI.gameObject.SetActive(false);
    }
    #endregion

    public void Init(ChooseBlenderView.BlenderType type)  //初始化当前应该显示哪个搅拌机，默认显示紫色搅拌机
    {
        _type = type;
        // Any type other than red, including none, falls through to the purple blender.
        if (_type == ChooseBlenderView.BlenderType.red)
        {
            blenderPurple.gameObject.SetActive(false);
            blenderRed.gameObject.SetActive(true);
        }
        else
        {
            blenderPurple.gameObject.SetActive(true);
            blenderRed.gameObject.SetActive(false);
        }
    }
    public void OnRedClick()  //按下红色搅拌机按钮
    {
        // Once the finishing animation has started, clicks are ignored.
        if (_isPlayedAnim)
        {
            return;
        }
        proccess.gameObject.SetActive(true);
        //添加音效
        AudioManager.Instance.PlaySoundEffect("Sounds/Press keyboard");
        AudioManager.Instance.PlaySoundEffect("VO/Good job");


        if (_state == BlenderState.Off)//如果当前是关闭状态
        {
            _state = BlenderState.On;
            AudioManager.Instance.PlayMusic("Sounds/Food blender running",1f,true);
            AudioManager.Instance.PlaySoundEffect("VO/Your fruit mixture will be ready soon, please be patient");
            // The sprite swap happens only when turning on; the off branch leaves the sprite as it
            // is.
            buttonRed.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("button/btn_button_red", typeof(Sprite)) as Sprite;


        }
        else                           //如果当前是开启状态
        {
            // Only the running loop stops; _elapsedTime is kept for the next time the blender is
            // switched on.
            AudioManager.Instance.StopMusicByPath("Sounds/Food blender running");
            _state = BlenderState.Off;
          

        }
    }
    public void OnPurpleClick()  //按下紫色搅拌机按钮
    {
        if (_isPlayedAnim)
        {
            return;
        }
        proccess.gameObject.SetActive(true);
        //添加音效
        AudioManager.Instance.PlaySoundEffect("Sounds/Press keyboard");
        AudioManager.Instance.PlaySoundEffect("VO/Good job");

        if (_state == BlenderState.Off)//如果当前是关闭状态
        {
            _state = BlenderState.On;
            // Same toggle as OnRedClick, applied to the purple button's image.
            buttonPurple.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("button/btn_button_red", typeof(Sprite)) as Sprite;
            AudioManager.Instance.PlayMusic("Sounds/Food blender running", 1f, true);
            AudioManager.Instance.PlaySoundEffect("VO/Your fruit mixture will be ready soon, please be patient");

        }
        else                                    //如果当前是开启状态
        {
            _state = BlenderState.Off;
            AudioManager.Instance.StopMusicByPath("Sounds/Food blender running");
        }
    }

    #endregion
    #region unity methed

    // Use this for initialization
    void Start()
    {
       

    }

    // Update is called once per frame
    void Update()
    {
        // Progress advances only while On; _elapsedTime is not reset here, so turning it back on
        // resumes where it stopped.
        if (_state == BlenderState.On)
        {
            _elapsedTime += Time.deltaTime;
            //更新进度条
            proccess.setProccess(_elapsedTime / blendTime);
            
            // Splits progress into quarters, counting from 1: a progress of 0.6 gives (int)2.4 + 1
            // = 3, and 1.0 gives 5, which the next check skips.
            int proccessLevel = (int)(proccess.getProccess()/0.25f)+1;
            if (proccessLevel <= 4)
            {
                if (_type == ChooseBlenderView.BlenderType.red)
                {
                    if (!isRaspBerry)
                    {
                        goInCupRed.GetComponent<DynamicAsset>().url = "peachInBlender/" + proccessLevel+".png";
                    }
                    else
                    {
                        goInCupRed.GetComponent<DynamicAsset>().url = "raspBerryinBlender/" + proccessLevel + ".png";
                    }
                    
                }
                else
                {
                    if (!isRaspBerry)
                    {
                        goInCupPurple.GetComponent<DynamicAsset>().url = "peachInBlender/" + proccessLevel + ".png"; ;
                    }
                    else
                    {
                        goInCupPurple.GetComponent<DynamicAsset>().url = "raspBerryinBlender/" + proccessLevel + ".png"; 
                    }
                    
                }
            }

            //播放动画
            if (proccess.getProccess() >= proccess.successProccess && !_isPlayedAnim && !animRed.isPlaying && !animPurple.isPlaying)  
            
			{
            	//添加搅拌机完成的提示音
           		AudioManager.Instance.PlaySoundEffect("Sounds/Ding");
                AudioManager.Instance.PlaySoundEffect("VO/Well done");
                AudioManager.Instance.StopMusicByPath("Sounds/Food blender running");
                // Setting _isPlayedAnim makes this branch run only once, and it also blocks any
                // later clicks.
                if (_type == ChooseBlenderView.BlenderType.red)
                {
                    animRed.Play();
                    _isPlayedAnim = true;
                }
                else
                {
                    animPurple.Play();
                    _isPlayedAnim = true;
                }
            }
            //动画播放完成后结束本流程
            if (_isPlayedAnim && !animRed.isPlaying && !animPurple.isPlaying && !isFinished)
            {
                    // Reached only while _state is On, which clicks can no longer change once
                    // _isPlayedAnim is true. The flag stays set after this.
                    isFinished = true;
            }
        }
    }

    #endregion
}
