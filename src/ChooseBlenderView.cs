/*
 * Slides two blenders into place when the scene starts, then records the player's pick in Type and
 * marks the step finished. Red is always accepted. Purple is checked against an UnlockItem on
 * blender2, and a locked tool opens a mini store instead of being picked. OK1 and OK2 mark the
 * current pick, and only one is shown at a time. Show and hide switch this object and its UI
 * together.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ChooseBlenderView : MonoBehaviour
{


    #region filed

    public Transform blender1;        //红色搅拌机 ；
    public Transform blender1Pos;     //红色搅拌机的位置 

    public Transform blender2;        //紫色搅拌机
    public Transform blender2Pos;     //紫色搅拌机的位置

    public Button btnNext;            //下一步按钮
    public Transform UI;               //UI

    public Transform OK1;             //ok图标 
    public Transform OK2;             //ok图标
    public enum BlenderType
    {
        /// <summary>
        /// Stays none until a pick is made; BlendView.Init treats anything other than red as
        /// purple.
        /// </summary>
        none = 0,
        red,                          
        purple                        
    }
    private BlenderType _type = BlenderType.none;
    /// <summary>
    /// Lets other code read or overwrite the pick directly, without the sounds or OK marks that the
    /// click handlers apply.
    /// </summary>
    public BlenderType Type
    {
        get { return _type; }
        set { _type = value; }
    }

    public bool isFinished = false;  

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

    public void OnRedBlenderChoosing()  
    {
        

        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        AudioManager.Instance.PlaySoundEffect("VO/Great choice");

        _type = BlenderType.red;
        OK2.gameObject.SetActive(false);
        OK1.gameObject.SetActive(true);
        // A later pick changes only _type and the marks; isFinished is already true.
        isFinished = true;
    }

    public void OnPurpleBlenderChoosing()  
    {

        /* unlock control */
        UnlockItem item = (UnlockItem)blender2.gameObject.GetComponent(typeof(UnlockItem));
        // With no UnlockItem on blender2 the check is skipped and purple is always allowed.
        if(item && !UnlockManager.instance.GetToolUnlockItem(item.id))
        {
            GameObject uiroot = GameObject.FindWithTag("UITag");
            CommonDef.GetInstance().ShowMiniStore(
                    uiroot.transform, MiniStore.StoreType.decorate, item.id, MiniStore.StoreType.food, null);
            return;
        }

        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        AudioManager.Instance.PlaySoundEffect("VO/Great choice");

        _type = BlenderType.purple;
        OK1.gameObject.SetActive(false);
        OK2.gameObject.SetActive(true);
        isFinished = true;
    }

    #endregion
    #region unity methed

    // Use this for initialization
    void Start()
    {
       

        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
        // Both blenders tween to their marker positions over one second at the same time.
        blender1.DOMove(blender1Pos.position, 1f);
        blender2.DOMove(blender2Pos.position, 1f);
    }

    // Update is called once per frame
    void Update()
    {
		
    }

    #endregion
}
