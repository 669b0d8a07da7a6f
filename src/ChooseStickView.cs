/*
 * Lets the player fill five stick slots one pick at a time. Each pick loads the sprite for the
 * chosen index into the rolling images and into slot _step of sticks and sticksTemp. It also
 * records the index in stickindex and plays the roll animation for that slot. Update watches the
 * animation: a mask shows while it plays, and when it stops the slot's sticks appear and _step
 * moves on. After five slots isFinished is set. _step moves on only in Update, after an animation
 * ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChooseStickView : MonoBehaviour
{

    #region field

    private int _step = 0;          //当前的步骤
    /// <summary>
    /// One entry per slot holding the index chosen for that position; sticks and sticksTemp need at
    /// least five entries for the same reason.
    /// </summary>
    public int[] stickindex = new int[5];
    public Image imgStick;          //棍子的图片
    public Image imgStickTemp;
    public Animation anim;          //动画
    public Transform mask;          //动画完成后的结果
    public GameObject[] sticks;      //sticks 最后放到篮子里的所有的棍子
    public GameObject[] sticksTemp;
    /// <summary>
    /// Indexed by the same number as the pick; a null entry means that stick needs no unlock.
    /// </summary>
    public UnlockItem[] locker;

    public Transform scroll;        //滚动条
    public Transform scrollPos;     //滚动条显示出来的地方

    public bool isFinished = false;  //流程是否完成

    public Canvas can;
    public Button btnNext;            //下一步按钮
    public Transform UI;               //UI

    #endregion

    #region ui method

    public void Show()
    {
        this.gameObject.SetActive(true);//显示物体
        UI.gameObject.SetActive(true);//显示UI
        
    }

    public void ShowNextButton()//显示下一步的按钮
    {
        if (!btnNext.gameObject.activeSelf)
        {
            btnNext.gameObject.SetActive(true);
            btnNext.transform.DOScale(Vector3.one, 0.5f);
        }
    }

    public void hide()
    {        
        btnNext.gameObject.SetActive(false);
        btnNext.transform.localScale = Vector3.zero;

        this.gameObject.SetActive(false);
        UI.gameObject.SetActive(false);
    }

    #endregion
    #region method

    //选择不同的玉米棒子

    public void OnChooseStick(int index)
    {
        // All five slots are filled, so further picks are ignored.
        if (_step >= 5)
        {
            return;
        }
        
        // A locked stick opens the mini store and leaves _step and the slots untouched.
        if(locker[index] != null && !UnlockManager.instance.GetUnlockItem(locker[index].id))
        {
            GameObject uiroot = GameObject.FindWithTag("UITag");
            CommonDef.GetInstance().ShowMiniStore(
                    uiroot.transform, MiniStore.StoreType.decorate, locker[index].id, MiniStore.StoreType.store, null);
            return;
        }
        
        //添加音效
        AudioManager.Instance.PlaySoundEffect("Sounds/Drag corn");

        imgStick.overrideSprite = Resources.Load("mould/stick/" + index, typeof(Sprite)) as Sprite;
        imgStick.SetNativeSize();//设置原生大小
                                 //棍子变换的画布
        imgStickTemp.overrideSprite = Resources.Load("mould/stick/" + index, typeof(Sprite)) as Sprite;
        imgStickTemp.SetNativeSize();//设置原生大小

        //记录当前位置的木棍种类
        stickindex[_step] = index;

        //添加进筐变换的棍子
        sticks[_step].GetComponent<Image>().overrideSprite = Resources.Load("mould/stick/" + index, typeof(Sprite)) as Sprite;
        sticks[_step].GetComponent<Image>().SetNativeSize();
        //棍子变换的画布
        sticksTemp[_step].GetComponent<Image>().overrideSprite = Resources.Load("mould/stick/" + index, typeof(Sprite)) as Sprite;
        sticksTemp[_step].GetComponent<Image>().SetNativeSize();

        //木棍变化补丁
        if (index == 9)
        {
            sticks[_step].GetComponent<Image>().fillAmount = 0.69f;
            sticksTemp[_step].GetComponent<Image>().fillAmount = 0.7f;
        }
        imgStick.gameObject.SetActive(true);
        imgStickTemp.gameObject.SetActive(true);
        // The clip name counts from 1, so slot 0 plays StickRoll1 and slot 4 plays StickRoll5.
        anim.Play("StickRoll" + (_step + 1));
        /*播放音效*/
        AudioManager.Instance.PlaySoundEffect("Sounds/Liquid hit", 1f, 1.5f);
        //播放解说，随机播放
        AudioManager.Instance.PlaySoundEffect(CommonDef.GetInstance().getChoiceVoicePath(Random.Range(0, 7)));
        
    }

    #endregion
    #region unity default method

    // Use this for initialization
    void Start()
    {
        //滚动条——调整到指定位置
        //滚动条大小的调整
        //1.计算画布成比例放大后大小
        int lineScreenWidth = Mathf.CeilToInt(100 * Native2dScreenUtil.GetScreenWidth() / (100 * can.transform.localScale.x));
        int lineScreenHeight = Mathf.CeilToInt(100 * Native2dScreenUtil.GetScreenHeight() / (100 * can.transform.localScale.y));

        //2.调整线条在屏幕上的范围
        RectTransform lineRect = scroll.GetComponent<RectTransform>();
        // The scroll view is resized only if it has a RectTransform.
        if (lineRect != null)
        {
            lineRect.sizeDelta = new Vector2(lineScreenWidth, lineScreenHeight);
        }

        AudioManager.Instance.PlaySoundEffect("Sounds/Slide the sight");
        AudioManager.Instance.PlaySoundEffect("VO/See all those fancy sticks");
        //滚动条显示出来
        scroll.DOMove(scrollPos.position, 1f).OnComplete(delegate
        {

        });


    }

    // Update is called once per frame
    void Update()
    {
        //检测动画是否完成，完成标志位设置为true，将mask设置为false

        if (anim.isPlaying)
        {
            // The mask stays shown for as long as the roll animation plays.
            if (!mask.gameObject.activeSelf)
            {
                mask.gameObject.SetActive(true);
            }
        }
        else
        {
            //动画结束后显示棍子
            if (mask.gameObject.activeSelf)
            {
                // An active mask is what marks a roll that has just ended. Hiding it below makes
                // this block run once per animation.
                sticks[_step].SetActive(true);    //让进筐的棍子显示
                sticksTemp[_step].SetActive(true);//让画布上的棍子显示

                mask.gameObject.SetActive(false);   //让遮盖的东西不显示
                imgStick.gameObject.SetActive(false);//让UI上的棍子不显示
                imgStickTemp.gameObject.SetActive(false);//让UI上的棍子不显示

                //当棍子装满以后就可以进行下一步了


                _step++;
                // Five finished rolls complete the step.
                if (_step >= 5)
                {
                    isFinished = true;
                }
            }
        }
    }

    #endregion


}
