/*
 * Runs the freezing step. OnStartFrozen starts the freezer once per Reset, swapping the button
 * sprite, starting the freezer music and playing the first particle system. Update polls particle
 * playback times: after 10 s of the first system it swaps the button back, plays the jump
 * animation, stops the music and starts the second system, and after 3 s of that one it reveals
 * the next button. OnNextButton hides this view and returns control to ChooseIceCreamView.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 冰淇淋冰冻界面类
/// </summary>
public class FrozenView : MonoBehaviour
{
    #region 成员变量
    public ParticleSystem ps;
    public Animation anim;
    public UnityEngine.UI.Image imgButton;
    /// <summary>
    /// 0 means not yet started; OnStartFrozen sets 1, so it runs once until Reset.
    /// </summary>
    private int State;
    private float _time;
    private bool _isPlayedMakerAnim;
    public ParticleSystem ps2;
    public ChooseIceCreamView iceCreamView;
    public UnityEngine.UI.Image imgIce;
    #endregion

    #region 公共方法
    #region 按钮下一步
    public UnityEngine.UI.Button btnNext;
    #region 显示
    public void Show()
    {
        this.gameObject.SetActive(true);
        UI.gameObject.SetActive(true);
    }
    #endregion
    #region 下一步按钮显示
    public void ShowNextButton()
    {
        if (btnNext.gameObject.activeSelf == false)
        {
            btnNext.gameObject.SetActive(true);
            btnNext.transform.DOScale(Vector3.one, 0.5f);
        }
        
    }
    #endregion
    #region 隐藏
    public void hide()
    {
        btnNext.gameObject.SetActive(false);
        btnNext.transform.localScale = Vector3.zero;
        this.gameObject.SetActive(false);
        UI.gameObject.SetActive(false);
    }
    #endregion
    public Transform UI;
    #region 下一步按钮的响应
    public void OnNextButton()
    {
		AudioManager.Instance.PlaySoundEffect("Sounds/Click button");

		//隐藏冰冻界面
		hide();
       
        //显示下一个制作冰淇淋界面
        iceCreamView.Show();
        iceCreamView.OnIceCreamFinished();

    }
    #endregion
    #region 初始化
    public void Init(int iceCreamIndex)
    {
        imgIce.gameObject.GetComponent<DynamicAsset>().url = "mixforyogurt/bowl_mix/" + iceCreamIndex + "_5.png";
    }
    #endregion
    #region 开始冰冻
    public void OnStartFrozen()
    {
        if (State == 0)
        {
            State = 1;
			AudioManager.Instance.PlayMusic("Sounds/Freezer running");
            imgButton.overrideSprite = Resources.Load("mixforyogurt/box_btn_off", typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
            ps.Play();
        }
    }
    #endregion
    #endregion
    #endregion

    #region 生命周期
    public HandTips hand;
    // Use this for initialization
    void Start()
    {
        hand.ShowHand();
    }
    #endregion
    #region 重置
    public void Reset()
    {
        // Rewinding both timers keeps Update's 10 s and 3 s checks from firing at once on a repeat
        // visit.
        ps.time = 0;
        ps2.time = 0;
        State = 0;
        ps.maxParticles = 100;
        _isPlayedMakerAnim = false;
    }
    #endregion

    #region 更新每一帧
    void Update()
    {
        // _isPlayedMakerAnim limits this block to one run between Resets.
        if (ps.time >= 10)
        {
            if (_isPlayedMakerAnim == false)
            {
                _isPlayedMakerAnim = true;
                imgButton.overrideSprite = Resources.Load("mixforyogurt/box_btn_on", typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
                anim.Play("IceCreamMakerJump");
                AudioManager.Instance.StopMusicByPath("Sounds/Freezer running");
                ps2.Play();
            }

        }
        // Stays true on later frames too; ShowNextButton's own visibility check keeps the reveal
        // from repeating.
        if (ps2.time >= 3)
        {
            //走结束冰冻
            ShowNextButton();
        }
    }
    #endregion
}
