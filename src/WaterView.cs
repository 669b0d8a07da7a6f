/*
 * Runs the pouring step. Init shows the blender picked earlier and slides the water cup in,
 * turning on drag once the cup arrives. During a drag, OnMove checks whether triggerPos lies
 * inside the chosen blender's collider. If it does, OnMove stops dragging, moves and tilts the cup
 * to the pour point, and starts pouring. Update then cycles the stream sprites and fills the
 * blender image from elapsed time. At 80% full it stops the pour sound, sends the cup away and
 * sets isFinished.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WaterView : MonoBehaviour
{
    public Transform blenderRed;
    public Transform redPos;
    public Transform blenderPurple;
    public Transform purplePos;
    public Transform triggerPos;
    private ChooseBlenderView.BlenderType _type;
    public Transform waterCup;
    public Image waterInCupRed;
    public Image waterInCupPurple;
    public Transform water;
    public UGUIDrag drag;
    /// <summary>
    /// Seconds for a full fill. Pouring stops at 0.8, so one pour lasts 4s.
    /// </summary>
    private float _fillTime = 5f;
    public BoxCollider2D colliderRed;
    public BoxCollider2D colliderPurple;
    /// <summary>
    /// Set only after the cup has finished moving and tilting, and cleared when the fill reaches
    /// 0.8.
    /// </summary>
    private bool _isWaterring;
    private float _elapsedTime;
    /// <summary>
    /// Counts stream-frame changes; step modulo 3 picks the sprite.
    /// </summary>
    private int _waterStep;
    public bool isFinished;
    
    public Button btnNext;
    public Transform UI;
    
    public void Show()
    {
        gameObject.SetActive(true);
        UI.gameObject.SetActive(true);
    }
    public void ShowNextButton()
    {
        if (!btnNext.gameObject.activeSelf)
        {
            btnNext.gameObject.SetActive(true);
            btnNext.transform.DOScale(Vector3.one,0.5f);
        }
    }
    public void hide()
    {
        btnNext.gameObject.SetActive(false);
        btnNext.transform.localScale = Vector3.zero;
        gameObject.SetActive(false);
        UI.gameObject.SetActive(false);
    }
    
    void Start()
    {
        _isWaterring = false;
        _elapsedTime = 0f;
        _waterStep = 0;
        // Drag stays off until the cup finishes sliding in through Init.
        drag.enabled = false;
        // The handlers are subscribed once here. Only the move handler does anything; the begin
        // and end handlers are empty.
        drag.OnBeginDragAction += OntouchDown;
        drag.OnDragAction += OnMove;
        drag.OnEndDragAction += moveEnd;
        waterInCupRed.fillAmount = 0f;
        waterInCupPurple.fillAmount = 0f;
    }

    public void Init(ChooseBlenderView.BlenderType type)
    {
        _type = type;
        if (_type == ChooseBlenderView.BlenderType.red)
        {
            blenderRed.gameObject.SetActive(true);
            blenderPurple.gameObject.SetActive(false);
            waterCup.gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out", 1f, 0f);
            waterCup.DOMoveX(2f, 1f)
                .OnComplete(delegate()
                {
                    drag.enabled = true;
                });
        }
        else
        {
            blenderPurple.gameObject.SetActive(true);
            blenderRed.gameObject.SetActive(false);
            waterCup.gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out", 1f, 0f);
            waterCup.DOMoveX(2f, 1f)
                .OnComplete(delegate()
                {
                    drag.enabled = true;
                });
        }
    }

    private void OntouchDown(UGUIDrag uGUIDrag,PointerEventData pointerEventData)
    {
        
        
    }

    private void OnMove(UGUIDrag uGUIDrag,PointerEventData pointerEventData)
    {
  
        if (_type == ChooseBlenderView.BlenderType.red)
        {
            // The test runs on each drag move. On the first hit, drag is turned off before the cup
            // is tweened into place.
            if (colliderRed.OverlapPoint(triggerPos.position))
            {
                drag.enabled = false;
                waterCup.DOMove(redPos.position, 1f)
                    .OnComplete(delegate()
                    {
                        waterCup.DORotateQuaternion(redPos.localRotation, 1f)
                        .OnComplete(delegate ()
                        {
                                // The stream appears and the looping pour sound starts only after
                                // both the move and the tilt, 2s in total.
                                water.gameObject.SetActive(true);                           
                                AudioManager.Instance.PlayMusic("Sounds/Pouring juice", 1f, true, false);
                                _isWaterring = true;
                        });
                    });
            }
        }
        else
        {
            if (colliderPurple.OverlapPoint(triggerPos.position))
            {
                drag.enabled = false;
                waterCup.DOMove(purplePos.position, 1f)
                    .OnComplete(delegate ()
                    {
                        waterCup.DORotateQuaternion(purplePos.localRotation, 1f)
                        .OnComplete(delegate ()
                        {
                                water.gameObject.SetActive(true);
                                AudioManager.Instance.PlayMusic("Sounds/Pouring juice", 1f, true, false);
                                _isWaterring = true;
                        });
                    });
            }
        }
        
    }

    private void moveEnd(UGUIDrag uGUIDrag,PointerEventData pointerEventData)
    {
        
    }

    private string getWaterPicByIndex(int index)
    {
        // Maps 0, 1, 2 to "water1", "water2", "water3".
        int groupIndex = index + 1;
        return "water"+ groupIndex;
    }

    void Update()
    {
        if (_isWaterring)
        {
            _elapsedTime += Time.deltaTime;
            // Advances at most one step per frame, once elapsed time passes 0.3s times the step.
            // The first frame goes from step 0 to 1, then changes come about every 0.3s.
            if(_elapsedTime  >= 0.3*_waterStep)
            {
                _waterStep++;
            }
            // Cycles the stream through three frames: step 4 gives index 1, which loads water2.
            int index = _waterStep%3;
            water.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("water/"+getWaterPicByIndex(index),typeof(Sprite)) as Sprite;
            
            Image img;
            if (_type == ChooseBlenderView.BlenderType.red)
            {
                img = waterInCupRed;
            }
            else
            {
                img = waterInCupPurple;
            }

            // The fill grows linearly with time: after 2s with _fillTime 5, fillAmount is 0.4, and
            // it reaches 0.8 at 4s.
            img.fillAmount = _elapsedTime / _fillTime;
            if (img.fillAmount >= .8f)
            {
                _isWaterring = false;
                water.gameObject.SetActive(false);
                AudioManager.Instance.StopMusicByPath("Sounds/Pouring juice");
                AudioManager.Instance.PlaySoundEffect("VO/Good", 1f, 0f);
                // Sends the cup to world x = 20 in half a second, and isFinished is set at the
                // same moment without waiting for the move to end.
                waterCup.DOMoveX(20, 0.5f);
                isFinished = true;
            }
        }
    }
}
