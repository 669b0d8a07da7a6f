/*
 * Drives the chocolate melting step. Start slides the selection scroll in. A choice resets the
 * bowl, slides it to x = 0, slides the scroll away, then shows the hand hint and enables taps.
 * Update waits for the bowl's tap count to reach 4, then hides the plate and shows the spoon once,
 * passing bowl.DestoryAllRigidBody as its callback. Update also alternates the fire sprite between
 * two images.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChocolateView : MonoBehaviour
{

    public Transform chocolateScroll;
    public ChocolateBowl bowl;
    public HandTips handTips;
    public Spoon spoon;
    public Transform btnNext;

    private int _chocolateIndex;
    private Vector3 _bowlPos;
    private bool _isShowedSpoon;
    public bool isFinished;
    public Transform UI;
    public Transform scroll;
    public SpriteRenderer sprFire;
    public Ingredients menu;

    private float _fireTime = 0f;
    private int _fireIndex = 0;

    public void Show()
    {
        gameObject.SetActive(true);
        UI.gameObject.SetActive(true);
    }

    public void ShowNextButton()
    {
        if(!btnNext.gameObject.activeSelf)
        {
            btnNext.gameObject.SetActive(true);
            // Grows from the zero scale that hide leaves behind, so the button pops in.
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

    public int getChocolateindex()
    {
        return _chocolateIndex;
    }

    public void OnChocolateClick(int chocolateIndex)
    {
        // Stored so Update can pass the chosen chocolate to the spoon.
        _chocolateIndex = chocolateIndex;
        menu.SetItemFinished(0);
        // Random.Range with ints excludes the upper bound, so one of voices 0 to 8 is picked.
        AudioManager.Instance.PlaySoundEffect(CommonDef.GetInstance().getChoiceVoicePath(UnityEngine.Random.Range(0, 9)), 1f);
        bowl.Init(chocolateIndex);
        // Puts the bowl back at the position recorded in Start before sliding it to x = 0, so it
        // slides in the same way on every choice.
        bowl.transform.position = _bowlPos;
        bowl.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
        bowl.transform.DOMoveX(0, 1f).OnComplete(()=>{
            scroll.DOMoveY(-10f, 1f).OnComplete(() =>
                {
                    scroll.gameObject.SetActive(false);
                    handTips.ShowHand();
                    // Taps are enabled only after both the bowl and the scroll have finished
                    // moving.
                    bowl.canTouch = true;
                });
        });
    }

    public void OnClick()
    {
        bowl.touchChocolate();
    }
    // Use this for initialization
    void Start ()
    {
        UI.gameObject.SetActive(true);
        scroll.gameObject.SetActive(true);
        _isShowedSpoon = false;
        // Recorded here for OnChocolateClick, which moves the bowl back to this position.
        _bowlPos = bowl.transform.position;
        AudioManager.Instance.PlaySoundEffect("Sounds/Selection bar move in");
        scroll.gameObject.GetComponent<ScrollRect>().horizontalNormalizedPosition = 1f;
        scroll.DOMoveY(-3.5f, 1f).OnComplete(() =>
        {
            scroll.gameObject.GetComponent<ScrollRect>().DOHorizontalNormalizedPos(0f, 0.5f);
            AudioManager.Instance.PlaySoundEffect("Vo/Now let's use induction cooker to melt 500-gram chocolate");
        });
    }

    void Update()
    {
        if (!_isShowedSpoon)
        {
            // Checked every frame; _isShowedSpoon makes the hand-over run once even though the
            // count stays at 4 or higher.
            if (bowl.getTouchTime() >= 4)
            {
                _isShowedSpoon = true;
                bowl.hidePlate();
                spoon.gameObject.SetActive(true);
                spoon.Init(_chocolateIndex, bowl.DestoryAllRigidBody);
            }
        }
        
        _fireTime += Time.deltaTime;
        // Flips the fire sprite every 0.2 seconds. At 0 s _fireIndex becomes 1 and light2 is
        // shown, at 0.2 s it becomes 2 and light1 is shown, and so on.
        if (_fireTime >= _fireIndex*0.2) {
            _fireIndex++;
            // Resets both counters together, after about 2000 seconds, so the threshold starts
            // again from zero.
            if (_fireIndex >= 10000) {
                _fireIndex = 0;
                _fireTime = 0f;
            }
            int curImgIndex = _fireIndex % 2 + 1;
            sprFire.sprite = Resources.Load("chocolate/mix/light"+curImgIndex, typeof(Sprite)) as Sprite;
        }
    }
}
