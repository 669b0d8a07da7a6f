/*
 * Runs a decorating screen where the player draws on the food with a pen, erases, stamps stickers
 * and changes the background paper. Two UGUIDrag components start pen and eraser strokes. Each
 * frame, Update reads the mouse and acts on the mode held in _type: it stamps a sticker where the
 * background is hit, or passes the screen position of the pen or eraser tool to the painter
 * through ClickDraw, Drawing and EndDraw. The buttons change _type and slide the sticker and paper
 * scroll panels between srcPos and dstPos. Awake wires the drag events, Start sets pen mode with
 * no sticker or paper chosen, and Init prepares the painter and the food images.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DoodleView : MonoBehaviour {
    /// <summary>
    /// Editing modes read by Update; none is used only to mark that no mode is saved in _tempType.
    /// </summary>
    public enum DoingType {
        stiker,
        paper,
        eraser,
        pen,
        none,
    }
    public Button btnStiker;
    public Button btnPaper;
    public Button btnEraser;
    public Button btnBack;

    public Transform buttonPanel;
    public CommonScrollBar scrollStiker;
    public CommonScrollBar scrollPaper;
    public Transform srcPos;
    public Transform dstPos;
    public Transform parent;
    public GameObject goBg;
    public Button btnNext;
    public RenderTexturePainter painter;
    public Transform pen;
    public UGUIDrag drag;
    public FruitModel fruitModex;
    public Image imgJuice;
    public Image chocolate;
    public Transform foodPos;
    public UGUIDrag dragForEraser;
    public Transform decorateParent;

    private bool _isDrawing;
    /// <summary>
    /// Stored as passed to Init; the sprite path uses it as is, while the colour lookup uses it
    /// minus one.
    /// </summary>
    private int _chocolateIndex;

    /// <summary>
    /// Current mode, checked by Update every frame to decide what a press does; Start sets it to
    /// pen.
    /// </summary>
    private DoodleView.DoingType _type;

    /// <summary>
    /// Zero-based index of the chosen sticker, or -1 when none is chosen; Update stamps only while
    /// it is not -1.
    /// </summary>
    private int _stikerIndex;
    /// <summary>
    /// Zero-based index of the chosen paper, or -1 after the paper panel is closed.
    /// </summary>
    private int _paperIndex;
    private bool _isShowBackButton;
    /// <summary>
    /// Mode to return to when a pen or eraser stroke ends, captured at the start of each drag;
    /// none while no stroke is under way, so a click without a drag keeps the current mode.
    /// </summary>
    private DoodleView.DoingType _tempType;
    

    /// <summary>
    /// Must run before drawing: it sets the pen colour before painter.Init is called and clears the
    /// erase flag so strokes paint.
    /// </summary>
    public void Init(int chocolateIndex, int juiceIndex, Fruit.FruitIndex fruitIndex)
    {
        _chocolateIndex = chocolateIndex;
        btnNext.gameObject.SetActive(true);
        btnNext.transform.DOScale(Vector3.one, 0.5f);
        // For example, chocolateIndex 3 loads the sprite "chocolate/icecream/p3" and looks up
        // colour index 2.
        painter.penColor = CommonDef.GetInstance().getColorByChocolateIndex(_chocolateIndex-1);
        painter.Init();
        _isDrawing = false;
        painter.isErase = false;

        chocolate.overrideSprite = Resources.Load<Sprite>("chocolate/icecream/p" + chocolateIndex);
        // For example, juiceIndex 2 loads "juiceice/2.0".
        imgJuice.overrideSprite = Resources.Load<Sprite>("juiceice/" + juiceIndex + ".0");
        fruitModex.Init(fruitIndex);
        // The pen drag stays off while the tool slides to foodPos over one second and is turned
        // back on when the slide ends, so a stroke can't begin mid-slide.
        drag.enabled = false;
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
        drag.transform.DOMove(foodPos.position, 1.0f).OnComplete(() => {
            drag.enabled = true;
        });
    }

    /// <summary>
    /// Puts a decoration under decorateParent at the parent's origin with unit scale, whatever its
    /// earlier transform was.
    /// </summary>
    public void OnSetDecorate(Transform decorate) {
        decorate.SetParent(decorateParent);
        decorate.localPosition = Vector3.zero;
        decorate.localScale = Vector3.one;
    }
    /// <summary>
    /// Pen drag start: the current mode is saved so that Update can restore it on mouse release,
    /// then pen mode makes Update draw at the pen's position. The mode is saved even when it is
    /// already pen.
    /// </summary>
    private void OntouchDown(UGUIDrag uguidrag,UnityEngine.EventSystems.PointerEventData pointer)
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Pouring sauce");
        _tempType = _type;
        setCurrentType(DoodleView.DoingType.pen);
        painter.isErase = false;

    }

    private void OnMove(UGUIDrag uguidrag,UnityEngine.EventSystems.PointerEventData pointer)
    {

    }

    private void moveEnd(UGUIDrag uguidrag,UnityEngine.EventSystems.PointerEventData pointer)
    {
    }

    /// <summary>
    /// Eraser drag start, the counterpart of OntouchDown, which also shows the highlighted eraser
    /// icon.
    /// </summary>
    private void OntouchDownForEraser(UGUIDrag uguidrag, UnityEngine.EventSystems.PointerEventData pointer)
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Pouring sauce");
        // A stroke begun in eraser mode has no mode to return to, so eraser mode outlasts it.
        _tempType = _type == DoodleView.DoingType.eraser ? DoodleView.DoingType.none : _type;
        setCurrentType(DoodleView.DoingType.eraser);
        btnEraser.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("EraserButton/btn_eraser_h", typeof(Sprite)) as Sprite;
        painter.isErase = true;
        // While erasing, the pen drag is switched off so that a touch can't start a pen stroke at
        // the same time; it is turned back on when the eraser stroke ends or the eraser is
        // toggled off.
        drag.enabled = false;
    }

    private void OnMoveForEraser(UGUIDrag uguidrag, UnityEngine.EventSystems.PointerEventData pointer)
    {
    }

    private void moveEndForEraser(UGUIDrag uguidrag, UnityEngine.EventSystems.PointerEventData pointer)
    {
    }

    
    /// <summary>
    /// Loads the sticker prefab on every call, puts the copy under parent at the given world
    /// position, and points its DynamicAsset at a one-based file, so index 0 gives
    /// "stiker/stiker1.png".
    /// </summary>
    public void createStiker(int index,Vector3 pos) {
        GameObject prefabStiker = Resources.Load("Prefabs/stiker", typeof(GameObject)) as GameObject;

        GameObject stiker = GameObject.Instantiate(prefabStiker);
        stiker.transform.SetParent(parent);
        stiker.transform.position = pos;
        stiker.GetComponent<DynamicAsset>().url = "stiker/stiker" + (index+1) + ".png";
    }
    /// <summary>
    /// Changes only _type; the eraser icon, the erase flag and the drag state are left for callers
    /// to set.
    /// </summary>
    public void setCurrentType(DoingType type) {
        _type = type;

    }
        


    public void OnStikerClick() {
        // Leaving eraser mode by this button must also restore the normal eraser icon, the pen
        // colour and the pen drag, since the mode change below won't do it.
        if (_type == DoodleView.DoingType.eraser) {
            btnEraser.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("EraserButton/btn_eraser", typeof(Sprite)) as Sprite;
            painter.isErase = false;
            drag.enabled = true;
        }
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        // With the paper panel open, it slides back to srcPos over one second, then hides, and the
        // sticker panel slides to dstPos; the paper choice is cleared only once that first slide
        // ends.
        if (_type == DoodleView.DoingType.paper) {
            scrollPaper.transform.DOMove(srcPos.position, 1.0f).OnComplete(()=> {
                scrollPaper.gameObject.SetActive(false);
                scrollStiker.gameObject.SetActive(true);
                scrollStiker.transform.DOMove(dstPos.position, 0.5f).OnComplete(()=> {
                    scrollStiker.Show();
                });
                _paperIndex = -1;
            });
        }else {
            scrollStiker.gameObject.SetActive(true );
            scrollStiker.transform.DOMove(dstPos.position, 0.5f).OnComplete(()=> {
                scrollStiker.Show();
            });
        }
        // Set at once, before the panel tweens finish, so Update already treats presses as sticker
        // mode.
        setCurrentType(DoodleView.DoingType.stiker);
    }


    public void OnPaperClick() {
        if (_type == DoodleView.DoingType.eraser) {
            btnEraser.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("EraserButton/btn_eraser", typeof(Sprite)) as Sprite;
            painter.isErase = false;
            drag.enabled = true;
        }
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        // Mirror of OnStikerClick: with stickers open, that panel slides away first and the
        // sticker choice is cleared when it has gone.
        if (_type == DoodleView.DoingType.stiker) {
            scrollStiker.transform.DOMove(srcPos.position, 1.0f).OnComplete(()=> {
                scrollStiker.gameObject.SetActive(false);
                scrollPaper.gameObject.SetActive(true);
                scrollPaper.transform.DOMove(dstPos.position, 0.5f).OnComplete(()=> {
                    scrollPaper.Show();
                });
                _stikerIndex = -1;
            });
        }else {
            scrollPaper.gameObject.SetActive(true );
            scrollPaper.transform.DOMove(dstPos.position, 0.5f).OnComplete(()=> {
                scrollPaper.Show();
            });
        }
        setCurrentType(DoodleView.DoingType.paper);
    }

    /// <summary>
    /// Only records the choice; the sticker is placed by Update on a later press on the background.
    /// </summary>
    public void OnStickerChoose(int index) {
        _stikerIndex = index;
        
    }

    /// <summary>
    /// Toggles the eraser. Turning it off always goes to pen mode, not to the mode that was active
    /// before.
    /// </summary>
    public void OnEraserClick(){
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        if (_type == DoodleView.DoingType.eraser) {
            setCurrentType(DoodleView.DoingType.pen);
            btnEraser.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("EraserButton/btn_eraser", typeof(Sprite)) as Sprite;
            painter.isErase = false;
            drag.enabled = true;
        }else{
            setCurrentType(DoodleView.DoingType.eraser);
            btnEraser.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("EraserButton/btn_eraser_h", typeof(Sprite)) as Sprite;
            painter.isErase = true;
            drag.enabled = false;
        }
    }

    /// <summary>
    /// Sets the background to a one-based paper file, so index 0 gives "paper/paper1.png".
    /// </summary>
    public void OnPaperChoose(int index) {
        _paperIndex = index;
        goBg.GetComponent<DynamicAsset>().url="paper/paper" +(_paperIndex+1)+".png";
    }

    /// <summary>
    /// Closes whichever scroll panel is open, slides the main button panel back to dstPos once that
    /// panel has gone, and shrinks the back button away.
    /// </summary>
    public void OnBackClick() {
        if (_type == DoodleView.DoingType.paper) {
            scrollPaper.transform.DOMove(srcPos.position, 1.0f).OnComplete(()=> {
                scrollPaper.gameObject.SetActive(false);
                buttonPanel.gameObject.SetActive(true);
                buttonPanel.DOMove(dstPos.position, 0.5f);
                _paperIndex = -1;
            });
        }else if (_type == DoodleView.DoingType.stiker) {
            scrollStiker.transform.DOMove(srcPos.position, 1.0f).OnComplete(()=> {
                scrollStiker.gameObject.SetActive(false);
                buttonPanel.gameObject.SetActive(true);
                buttonPanel.DOMove(dstPos.position, 0.5f);
                _stikerIndex = -1;
            });
        }
        // Stops running tweens on the back button without completing them, so the shrink starts
        // from the current scale.
        btnBack.transform.DOKill(false);
        btnBack.transform.DOScale(Vector3.zero, 0.5f).OnComplete(()=> {
            btnBack.gameObject.SetActive(false);
        });
        drag.enabled = true;
        // The mode is set directly instead of through setCurrentType; the effect is the same.
        _type = DoodleView.DoingType.pen;
        _isShowBackButton = false;
        painter.isErase = false;
    }

    

    // Use this for initialization
    void Awake () {
        // Handlers are attached in Awake, before Start and before any drag can be delivered.
        drag.OnBeginDragAction += OntouchDown;
        drag.OnDragAction += OnMove;
        drag.OnEndDragAction += moveEnd;

        dragForEraser.OnBeginDragAction += OntouchDownForEraser;
        dragForEraser.OnDragAction += OnMoveForEraser;
        dragForEraser.OnEndDragAction += moveEndForEraser;
    }
    void Start () {
        _stikerIndex = -1;
        _paperIndex = -1;
        _type = DoodleView.DoingType.pen;
        // No mode is saved, so a press without a drag doesn't switch modes on release.
        _tempType = DoodleView.DoingType.none;
	}
    
    // Update is called once per frame
    void Update () {
        if (_type == DoodleView.DoingType.stiker) {
            // Stickers are placed only after one is chosen, and only on the frame the button goes
            // down.
            if (_stikerIndex != -1) {
                if (Input.GetMouseButtonDown(0))
                {
                    // A ray with zero direction acts as a point query at the click; a sticker is
                    // placed only when the collider there is the background's BoxCollider2D.
                    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                    if (hit.collider == goBg.GetComponent<BoxCollider2D>())
                    {
                        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        // Z is forced to 0 because ScreenToWorldPoint returns the camera's depth.
                        createStiker(_stikerIndex,new Vector3(mousePos.x, mousePos.y, 0));
                    }
                }
            }
        }else if (_type == DoodleView.DoingType.eraser) {
            if (Input.GetMouseButtonDown(0)) {
                if (painter) {
                    // The eraser draws at dragForEraser.triggerPos, converted from world to screen
                    // space, not at the mouse position. On the press frame, ClickDraw and Drawing
                    // both run.
                    painter.ClickDraw(Camera.main.WorldToScreenPoint(dragForEraser.triggerPos.position), null, null,
                        painter.brushScale,
                        null, null);
                }
            }
                
            if (Input.GetMouseButton(0)) {
                if (painter)
                painter.Drawing(Camera.main.WorldToScreenPoint(dragForEraser.triggerPos.position),null, false);
            }

            if (Input.GetMouseButtonUp(0))
            {
                // Releasing an eraser stroke returns to the mode saved when the drag began,
                // resetting the icon and the erase flag; eraser mode chosen by its button stays.
                if (_tempType != DoodleView.DoingType.none) {
                    setCurrentType(_tempType);
                    _tempType = DoodleView.DoingType.none;
                    btnEraser.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("EraserButton/btn_eraser", typeof(Sprite)) as Sprite;
                    painter.isErase = false;
                    drag.enabled = true;
                }
                if (painter)
                {
                    painter.EndDraw();
                }
            }
        }else if(_type == DoodleView.DoingType.pen) {
            // Pen mode works like eraser mode but follows pen.position; the erase flag on painter
            // decides whether it paints or erases.
            if (Input.GetMouseButtonDown(0)) {
                if (painter)
                painter.ClickDraw(Camera.main.WorldToScreenPoint(pen.position), null, null,
                    painter.brushScale,
                    null, null);
            }
            if (Input.GetMouseButton(0)) {
                if (painter) {
                    painter.Drawing(Camera.main.WorldToScreenPoint(pen.position),null, false);
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                // When a stroke ends, the mode goes back to the one saved at drag start, for
                // example the sticker mode if a stroke began while stickers were open.
                if (_tempType != DoodleView.DoingType.none) {
                    setCurrentType(_tempType);
                    _tempType = DoodleView.DoingType.none;
                }
                if (painter)
                {
                    painter.EndDraw();
                }
            }
        }

        


    }
}
