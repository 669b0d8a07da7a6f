/*
 * Runs a drag-and-drop assembly puzzle in which three draggable parts must reach a drop area in
 * order: maker1, maker2, then maker3. Update polls each frame while the mouse button is held and
 * tests each part's trigger point against col. A correct drop starts a scale, rotate and move
 * tween chain that snaps the part onto maker0 and advances _step. Dragging a later part there too
 * early sets _isWrong, which OntouchUp turns into a hit sound. At _step 3, Update plays closing
 * voice lines once and shows the next button, whose handler passes the Init index to fallView;
 * Awake saves the starting transforms for Reset.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class IceCreamMakerMake : MonoBehaviour {

    /// <summary>
    /// Target of every part's final move: all three parts end at its world position.
    /// </summary>
    public Transform maker0;

    public UGUIDrag maker1;
    public UGUIDrag maker2;
    public UGUIDrag maker3;

    /// <summary>
    /// Starting world positions, rotations and scales are captured in Awake, before any drag, so
    /// Reset can put the parts back.
    /// </summary>
    Vector3 _maker1Pos;
    Vector3 _maker2Pos;
    Vector3 _maker3Pos;

    Quaternion _maker1Rotation;
    Quaternion _maker2Rotation;
    Quaternion _maker3Rotation;

    Vector3 _maker1Scale;
    Vector3 _maker2Scale;
    Vector3 _maker3Scale;

    public Transform maker1_1;
    /// <summary>
    /// Hint objects indexed by _step. Reset lights index 0, and step one moves the hint to 1. Step
    /// two lights 2 and 3, and step three turns 2 and 3 off, so the array needs at least four
    /// entries.
    /// </summary>
    public Transform[] shadow;
    /// <summary>
    /// Drop area; a part counts as dropped when its triggerPos lies inside this collider.
    /// </summary>
    public BoxCollider2D col;

    public Transform item;
    /// <summary>
    /// Number of parts assembled, from 0 to 3; a part is accepted only when _step equals its own
    /// place in the order.
    /// </summary>
    int _step = 0;

    public bool isFinished;

    /// <summary>
    /// True from an accepted drop until its tween chain finishes, about 2.5 seconds, so Update
    /// tests no drops meanwhile.
    /// </summary>
    bool _isDoing;

    public FallLiquidView fallView;

    int _iceCreamIndex;

    /// <summary>
    /// Set when a part reaches the drop area before its turn; cleared by the next end-of-drag
    /// event, which plays the hit sound.
    /// </summary>
    bool _isWrong = false;

    /// <summary>
    /// Hand hints shown in order: index 0 at Start, 1 after step one and 2 after step two.
    /// </summary>
    public HandTips[] handFormMaker;


    public Button btnNext;

    public Transform UI;

    public void Show()
    {
        gameObject.SetActive(true);
        UI.gameObject.SetActive(true);
    }

    /// <summary>
    /// The guard keeps a repeated call from restarting the grow tween; hide leaves the button at
    /// zero scale, so it grows from zero to full size over 0.5 s.
    /// </summary>
    public void ShowNextButton()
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
        gameObject.SetActive(false);
        UI.gameObject.SetActive(false);
    }

    /// <summary>
    /// Puts the puzzle back at _step 0: it re-enables dragging, restores the saved transforms and
    /// hides the assembled pieces. _isDoing and _isWrong are not touched, so a tween chain still
    /// running would later clear _isDoing and advance _step.
    /// </summary>
    public void Reset()
    {
        maker1.enabled = true;
        maker2.enabled = true;
        maker3.enabled = true;

        maker1.transform.position = _maker1Pos;
        maker2.transform.position = _maker2Pos;
        maker3.transform.position = _maker3Pos;

        maker1.transform.rotation = _maker1Rotation;
        maker2.transform.rotation = _maker2Rotation;
        maker3.transform.rotation = _maker3Rotation;

        maker1.transform.localScale = _maker1Scale;
        maker2.transform.localScale = _maker2Scale;
        maker3.transform.localScale = _maker3Scale;

        maker1_1.gameObject.SetActive(false);
        item.gameObject.SetActive(false);

        for (int i = 0;i<shadow.Length;i++)
        {
            shadow[i].gameObject.SetActive(false);
        }

        // After all hints are turned off, only the first one is lit again, matching _step 0.
        shadow[0].gameObject.SetActive(true);

        _step = 0;

        // DoStepThree hides this child, so it is shown again here.
        maker3.transform.GetChild(0).gameObject.SetActive(true);

        isFinished = false;
    }

    /// <summary>
    /// Saves the transforms before any drag and hooks the same two handlers to all three parts, so
    /// the drag sounds do not depend on which part is dragged.
    /// </summary>
    void Awake()
    {
        _maker1Pos = maker1.transform.position;
        _maker2Pos = maker2.transform.position;
        _maker3Pos = maker3.transform.position;

        _maker1Rotation = maker1.transform.rotation;
        _maker2Rotation = maker2.transform.rotation;
        _maker3Rotation = maker3.transform.rotation;

        _maker1Scale = maker1.transform.localScale;
        _maker2Scale = maker2.transform.localScale;
        _maker3Scale = maker3.transform.localScale;

        maker1.OnBeginDragAction += OntouchDown;
        maker2.OnBeginDragAction += OntouchDown;
        maker3.OnBeginDragAction += OntouchDown;

        maker1.OnEndDragAction += OntouchUp;
        maker2.OnEndDragAction += OntouchUp;
        maker3.OnEndDragAction += OntouchUp;

    }

    public void Init(int iceCreamIndex)
    {
        _iceCreamIndex = iceCreamIndex;
    }

    /// <summary>
    /// Hands over to the liquid view: hide turns off this object and its UI, then fallView gets the
    /// stored index before Show and Reset.
    /// </summary>
    public void OnStartFallLiquid()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        hide();
        fallView.Init(_iceCreamIndex);
        fallView.Show();
        fallView.Reset();
    }


    void Start()
    {
        AudioManager.Instance.PlaySoundEffect("VO/Oops! What a mess! Try to assemble the ice cream maker");
        AudioManager.Instance.PlaySoundEffect("VO/I belive you can do it", 1, 3f);

        handFormMaker[0].ShowHand();
    }

    /// <summary>
    /// Disabling maker1 stops further drags of it. The chain then scales it to one over 1 s,
    /// rotates it to zero over 1 s and moves it to maker0 over 0.5 s; only the last callback
    /// advances _step and clears _isDoing.
    /// </summary>
    void DoStepOne()
    {

        maker1.enabled = false;
        maker1.transform.DOScale(Vector3.one, 1.0f).OnComplete(delegate()
        {
            maker1.transform.DORotate(Vector3.zero, 1.0f).OnComplete(delegate ()
            {
                maker1.transform.DOMove(maker0.position, 0.5f).OnComplete(delegate ()
                {
                    // Moves the hint from shadow[0] to shadow[1] as _step goes from 0 to 1.
                    shadow[_step].gameObject.SetActive(false);
                    _step++;
                    shadow[_step].gameObject.SetActive(true);
                    _isDoing = false;
                    maker1_1.gameObject.SetActive(true);
                    AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");

                    // Integer Random.Range excludes its upper bound, so index is 0 to 7.
                    int index = Random.Range(0, 8);

                    string voicePath = "";
                    // Two of the eight values pick fixed lines, 0 one and 7 another, and the six
                    // values 1 to 6 go to getChoiceVoicePath.
                    if (index == 0) {
                        voicePath = "VO/Well done";
                    }
                    else if (index == 7) {
                        voicePath = "VO/Wow! You are so talented";
                    }
                    else {
                        voicePath = CommonDef.GetInstance().getChoiceVoicePath(index);
                    }

                    // Points the player at the next part once the first is in place.
                    handFormMaker[1].ShowHand();

                    AudioManager.Instance.PlaySoundEffect(voicePath);

                });

            });

        });


    }


    void DoStepTwo()
    {

        maker2.enabled = false;
        maker2.transform.DOScale(Vector3.one, 1.0f).OnComplete(delegate ()
        {
            maker2.transform.DORotate(Vector3.zero, 1.0f).OnComplete(delegate ()
            {
                maker2.transform.DOMove(maker0.position, 0.5f).OnComplete(delegate ()
                {
                    shadow[_step].gameObject.SetActive(false);
                    _step++;
                    shadow[_step].gameObject.SetActive(true);
                    // With _step now 2, both shadow[2] and shadow[3] are lit; DoStepThree turns
                    // both off.
                    shadow[_step+1].gameObject.SetActive(true);
                     

                    _isDoing = false;

                    AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");

                    // Same choice as in DoStepOne: 0 and 7 give fixed lines, and 1 to 6 come from
                    // CommonDef.
                    int index = Random.Range(0, 8);

                    string voicePath = "";
                    if (index == 0)
                    {
                        voicePath = "VO/Well done";
                    }
                    else if (index == 7)
                    {
                        voicePath = "VO/Wow! You are so talented";
                    }
                    else
                    {
                        voicePath = CommonDef.GetInstance().getChoiceVoicePath(index);
                    }

                    handFormMaker[2].ShowHand();
                    AudioManager.Instance.PlaySoundEffect(voicePath);

                });

            });

        });
    }



    void DoStepThree()
    {

        maker3.enabled = false;
        maker3.transform.DOScale(Vector3.one, 1.0f).OnComplete(delegate ()
        {
            maker3.transform.DORotate(Vector3.zero, 1.0f).OnComplete(delegate ()
            {
                maker3.transform.DOMove(maker0.position, 0.5f).OnComplete(delegate ()
                {
                    shadow[_step].gameObject.SetActive(false);
                    shadow[_step + 1].gameObject.SetActive(false);
                    item.gameObject.SetActive(true);
                    // Hides the first child of maker3; Reset shows it again.
                    maker3.transform.GetChild(0).gameObject.SetActive(false);
                    // _step becomes 3 here, and Update's completion check picks that up on its
                    // next frame.
                    _step++;
                    _isDoing = false;

                    AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");

                    int index = Random.Range(0, 8);

                    string voicePath = "";
                    if (index == 0)
                    {
                        voicePath = "VO/Well done";
                    }
                    else if (index == 7)
                    {
                        voicePath = "VO/Wow! You are so talented";
                    }
                    else
                    {
                        voicePath = CommonDef.GetInstance().getChoiceVoicePath(index);
                    }

                    AudioManager.Instance.PlaySoundEffect(voicePath);
                });

            });

        });
    }




    /// <summary>
    /// Plays the drag sound when a drag of any of the three parts begins.
    /// </summary>
    void OntouchDown(UGUIDrag uguidrag, PointerEventData pointer)
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Drag corn");
    }


    /// <summary>
    /// Plays the hit sound at most once per flagged wrong drop, since the flag is cleared here.
    /// </summary>
    void OntouchUp(UGUIDrag uguidrag, PointerEventData pointer)
    {
        if (_isWrong)
        {
            _isWrong = false;
            AudioManager.Instance.PlaySoundEffect("Sounds/Hit");
        }

    }

    // Update is called once per frame
    void Update () {

        // Drops are tested only while the button is held and no tween chain is running; releasing
        // the button first means no test happens.
        if (!_isDoing&& Input.GetMouseButton(0))
        {

            // For maker1 the _step <= 0 test only passes at step 0, so the part is accepted then
            // and ignored at every later step.
            if (col.OverlapPoint(maker1.triggerPos.position)&&_step <= 0 && maker1.isDragging)
            {
                if (_step == 0)
                {
                    _isDoing = true;
                    // Calls the drag end handler with no pointer data before the tween takes over
                    // the part.
                    maker1.OnEndDrag(null);
                    DoStepOne();
                }
                else
                {
                    _isWrong = true;
                }

            }

            // At _step 0 this part is too early and only sets _isWrong; once _step passes 1 it is
            // ignored.
            if (col.OverlapPoint(maker2.triggerPos.position)&&_step <= 1 && maker2.isDragging)
            {
                if (_step == 1)
                {
                    _isDoing = true;
                    maker2.OnEndDrag(null);
                    DoStepTwo();
                }
                else
                {
                    _isWrong = true;
                }

            }


            // At _step 0 or 1 maker3 is too early and sets _isWrong; at _step 2 it is accepted.
            if (col.OverlapPoint(maker3.triggerPos.position) && _step <= 2&& maker3.isDragging)
            {
                if (_step == 2)
                {
                    _isDoing = true;
                    maker3.OnEndDrag(null);
                    DoStepThree();
                }
                else
                {
                    _isWrong = true;
                }

            }

        }

        // Runs whether or not the button is held; isFinished makes the closing lines and the
        // button happen once until Reset clears it.
        if (!isFinished && _step >= 3)
        {
            isFinished = true;

            AudioManager.Instance.PlaySoundEffect("VO/Well done! Your ice cream maker is ready now");
            AudioManager.Instance.PlaySoundEffect("VO/You can use it to make yummy ice cream",1,3f);

            ShowNextButton();
        }
	}
}
