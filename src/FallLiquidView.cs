/*
 * Runs the pouring step. Init slides a draggable bowl of the chosen mix into view; once the player
 * drags its trigger point into the drop collider, Update plays a chained tween sequence that moves
 * and tilts the bowl, cross-fades the mix from bowl to box and animates a falling stream. When the
 * fade ends the bowl returns to where it sat at Awake and the next button appears, and
 * OnStartFrozen then hands the same mix index to FrozenView. _isDoing blocks new drop checks while
 * the sequence runs, and Reset restores positions, colours and flags for another round.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 融化后倒入碗的界面
/// </summary>
public class FallLiquidView : MonoBehaviour
{
   
    #region 成员变量
    public UGUIDrag bowl;//碗的位置
    private int _IceCreamIndex;
    public Transform bowlIntoPos;//第一次进场的位置
    public Transform bowlPos;//倒冰淇淋的位置
    private float _DoingTime;
    public UnityEngine.UI.Image imgLiquidInBowl;
    public Transform liquid;
    private bool _isFalling;//冰淇淋是否在倒
    private bool _isDoing;//动画是否还正在进行
    private int _step;//动画步
    public BoxCollider2D col;
    public UnityEngine.UI.Image iceInBox;
    private Vector3 bowlHidePos;
    #endregion
    #region 公共方法
    public FrozenView frozenView;
    public UnityEngine.UI.Button btnNext;
    public Transform UI;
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

    #endregion
    #region 生命周期
    private void Awake()
    {
        // Captured before any tween moves the bowl, so it is the scene-placed position, used both
        // as the hide spot and as the return target.
        bowlHidePos = bowl.transform.position;
    }
    // Use this for initialization
    void Start()
    {
      
    }
    #endregion
    #region 初始化
    public void Init(int iceCreamIndex)
    {
        _IceCreamIndex = iceCreamIndex;
        // Dragging stays off while the bowl slides in and comes back on when the 1 s move
        // finishes.
        bowl.enabled = false;
        bowl.transform.SetAsLastSibling();
        bowl.transform.DOMove(bowlIntoPos.position, 1.0f).OnComplete(() =>
        {
            bowl.enabled = true;
        });
        // Same image path that FrozenView.Init uses, e.g. index 3 gives
        // "mixforyogurt/bowl_mix/3_5.png".
        imgLiquidInBowl.gameObject.GetComponent<DynamicAsset>().url = "mixforyogurt/bowl_mix/" + _IceCreamIndex + "_5.png";
    }
    #endregion
    #region 重置
    public void Reset()
    {
        bowl.transform.SetAsLastSibling();
        bowl.transform.position = bowlHidePos;
        bowl.transform.rotation = bowlIntoPos.rotation;
        imgLiquidInBowl.color = new Color(1, 1, 1, 1);
        iceInBox.color = new Color(1, 1, 1, 0);
        bowl.enabled = true;
        _isFalling = false;
        _isDoing = false;
        _step = 0;
    }
    #endregion

    #region 点击下一步，进入结冰流程

    /// <summary>
    /// Init sets the mix image, Show activates the view, and Reset then rewinds its particle timers
    /// and state.
    /// </summary>
    public void OnStartFrozen()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        hide();
        frozenView.Init(_IceCreamIndex);
        frozenView.Show();
        frozenView.Reset();
    }
    #endregion
    #region 更新每一帧
    void Update()
    {
        if (!_isDoing)
        {
            // Checked every frame while idle; the drop counts once the bowl's trigger point lies
            // inside col.
            if(col.OverlapPoint(bowl.triggerPos.position))
            {
                // The drag is ended and disabled so the player cannot pull the bowl away during
                // the animation.
                bowl.OnEndDrag(null);
                bowl.enabled = false;
                _isDoing = true;

                //进行倒碗的动画
                bowl.transform.DOMove(bowlPos.position, 1.0f).OnComplete(() =>
                {
                   
                    // Draw order is changed before the tilt starts.
                    bowl.transform.SetSiblingIndex(5);
                    bowl.transform.DORotateQuaternion(bowlPos.rotation, 1.0f).OnComplete(() =>
                    {
                        _isFalling = true;
                        iceInBox.gameObject.GetComponent<DynamicAsset>().url = "mixforyogurt/bowl_mix/" + _IceCreamIndex + "_5.png";
                        iceInBox.DOColor(new Color(1, 1, 1, 1), 2.0f);
                        imgLiquidInBowl.DOColor(new Color(1, 1, 1, 0), 2.0f).OnComplete(() =>
                        {

                            _isFalling = false;
                            _isDoing = false;
                            _DoingTime = 0;
                            bowl.transform.DOMove(bowlHidePos, 0.5f);
                            liquid.gameObject.SetActive(false);
                            ShowNextButton();
                        });
                    });
                });

            }
        }
        else
        {
            if(_isFalling)
            {
                if(liquid.gameObject.activeSelf == false)
                {
                    liquid.gameObject.SetActive(true);
                }
                _DoingTime += Time.deltaTime;
                // Swaps the stream frame every 0.3 s: on the first frame step becomes 1 (frame 1),
                // at 0.3 s step 2 (frame 0), at 0.6 s step 3 (frame 1), alternating the "_1" and
                // "_0" images.
                if (_DoingTime >= _step * 0.3f)
                {
                    _step++;
                    int frame = _step % 2;
                    liquid.gameObject.GetComponent<DynamicAsset>().url = "mixforyogurt/fall/" + _IceCreamIndex + "_" + frame + ".png";
                }
            }
            
        }
    }
    #endregion
}
