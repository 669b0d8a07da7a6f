/*
 * Runs the eating screen in two phases, tracked by _step. In phase 0, each press stamps the brush
 * at the tap point on the painter that holds the decorated food, and on release the decoration
 * checker passed to Init is checked. Above 70% progress the screen moves to phase 1. There, taps
 * work the same way on painterWithOutDecorate, and reaching 70% sets _step to 2 and isFinished.
 * Init must come before Update or Reset, since both use the checker that Init stores.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class EatView : MonoBehaviour {
    public RenderTexturePainter painter;
    public PaintCompleteChecker checker;

    public RenderTexturePainter painterWithOutDecorate;
    public PaintCompleteChecker checkerWithOutDecorate;

    /// <summary>
    /// Sprite objects shown as the food; Model[2] also carries the DynamicAsset that SetSpoon sets.
    /// </summary>
    public Transform[] Model;
    public bool isFinished;
    public Canvas can;
    public Transform UI;
    public UnityEngine.UI.Button btnNext;
    public UnityEngine.UI.Button btnEatAgain;
    public TapToEat tapToEat;

    /// <summary>
    /// Collider of this object, fetched in Start; it only decides whether a press plays the bite
    /// sound.
    /// </summary>
    BoxCollider2D col;
    PaintChecker _checker;
    /// <summary>
    /// Phase: 0 for the decorated layer, 1 for the plain layer, 2 when done, which makes Update
    /// return at once.
    /// </summary>
    int _step;
    public int[][] decorateCheckData;

    public void Show(){
        gameObject.SetActive(true);
        UI.gameObject.SetActive(true);
    }

    /// <summary>
    /// The check on btnNext stops repeated calls from restarting the grow tweens and the TapToEat
    /// animation.
    /// </summary>
    public void ShowNextButton()
    {
        if (!btnNext.gameObject.activeSelf) {
            btnNext.gameObject.SetActive(true);
            btnNext.transform.DOScale(Vector3.one, 0.5f);
            btnEatAgain.gameObject.SetActive(true);
            btnEatAgain.transform.DOScale(Vector3.one, 0.5f);
            btnEatAgain.gameObject.GetComponent<TapToEat>().Play();
        }
    }

    public void hide(){
        btnNext.gameObject.SetActive(false);
        // Scale is reset to zero so the next ShowNextButton grows the button from nothing.
        btnNext.transform.localScale = Vector3.zero;
        gameObject.SetActive(false);
        UI.gameObject.SetActive(false);
    }

    /// <summary>
    /// Paths are matched to models in order. With three models and two paths, the first two get
    /// sprites and the third is hidden.
    /// </summary>
    public void SetModelImg(string[] modelImagePath){

        int i = 0;
        foreach(Transform model in Model){
            // Any model beyond the supplied paths is hidden.
            if(modelImagePath.Length <= i){
                model.gameObject.SetActive(false);
                continue;
            }
            model.gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load(modelImagePath[i], typeof(Sprite)) as Sprite;
            i++;
        }
    }

    public void SetSpoon(string str)
    {
        Model[2].gameObject.GetComponent<DynamicAsset>().url = str;
    }

    public void Init(Texture2D texFood,Texture2D texFoodWithDecorate,PaintChecker decorateChecker){
        _step = 0;
        isFinished = false;

        // Canvas size is the screen size divided by the canvas scale, rounded up; the factors of
        // 100 cancel, so a 1080-wide screen with scale 0.5 gives 2160.
        painter.canvasWidth = Mathf.CeilToInt(100 * Native2dScreenUtil.GetScreenWidth() / (100*can.transform.localScale.x));
        painter.canvasHeight = Mathf.CeilToInt(100 * Native2dScreenUtil.GetScreenHeight() / (100 * can.transform.localScale.y));
        // The decorated texture goes on painter, and the plain food texture on
        // painterWithOutDecorate.
        painter.sourceTexture = texFoodWithDecorate;
        painter.Init();
        decorateChecker.Reset();


        painterWithOutDecorate.canvasWidth = Mathf.CeilToInt(100 * Native2dScreenUtil.GetScreenWidth() / (100 * can.transform.localScale.x));
        painterWithOutDecorate.canvasHeight = Mathf.CeilToInt(100 * Native2dScreenUtil.GetScreenHeight() / (100 * can.transform.localScale.y));
        painterWithOutDecorate.sourceTexture = texFood;
        painterWithOutDecorate.Init();
        checkerWithOutDecorate.Reset();

        // Kept for Update's phase 0 test and for Reset.
        _checker = decorateChecker;
        _checker.Reset();
    }

    /// <summary>
    /// Returns to phase 0: buttons hidden and shrunk, the tap animation stopped, and both canvases
    /// and all checkers cleared.
    /// </summary>
    public void Reset(){
        btnEatAgain.gameObject.SetActive(false);
        btnEatAgain.transform.localScale = Vector3.zero;
        btnEatAgain.gameObject.GetComponent<TapToEat>().Stop();
        btnNext.gameObject.SetActive(false);
        btnNext.transform.localScale = Vector3.zero;
        painter.ResetCanvas();
        checker.Reset();
        _checker.Reset();
        painterWithOutDecorate.ResetCanvas();
        checkerWithOutDecorate.Reset();
        _step = 0;
        isFinished = false;
    }
    void Start () {
        _step = 0;
        isFinished = false;
        col = gameObject.GetComponent<BoxCollider2D>();
        AudioManager.Instance.PlaySoundEffect("VO/Voila cant wait to try");

        tapToEat.gameObject.SetActive(true);
        // The tap hint grows over one second before its animation starts.
        tapToEat.transform.DOScale(Vector3.one, 1.0f).OnComplete(()=> {
            tapToEat.Play();
        });
    }

    // Update is called once per frame
    void Update () {
        if (_step >= 2)
            return;
        if (Input.GetMouseButtonDown(0)) {
            if (_step == 0) {
                if (painter) {
                    // The bite sound needs the press to lie on this object's collider; drawing
                    // happens wherever the press is.
                    if(col.OverlapPoint( Camera.main.ScreenToWorldPoint(Input.mousePosition))){
                        AudioManager.Instance.PlaySoundEffect("Sounds/BITE");
                    }

                    // The tap hint is dismissed on the first press of phase 0.
                    if (tapToEat.isPlaying()) {
                        tapToEat.Stop();
                        tapToEat.transform.DOScale(Vector3.zero, 1.0f).OnComplete(()=> {
                            tapToEat.gameObject.SetActive(false);
                        });
                    }
                        
                    // Each press stamps the same point 20 times on the painter and on both
                    // checkers.
                    for(int i = 0; i< 20; i++)
                    {
                        painter.ClickDraw(Input.mousePosition, null, null,
                            painter.brushScale,
                            null, null);
                        checker.ClickDraw(Input.mousePosition, null);
                        _checker.OnClickDraw(Input.mousePosition, null);
                    }
                    GameObject particle = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/eatParticle"));
                    particle.transform.SetParent(transform);
                    particle.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    particle.GetComponent<ParticleSystem>().Play();
                }
            }else if (_step == 1) {
                if (painterWithOutDecorate)
                {
                    if (col.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition)))
                    {
                        AudioManager.Instance.PlaySoundEffect("Sounds/BITE");
                    }
                    for (int i = 0; i < 20; i++)
                    {
                        painterWithOutDecorate.ClickDraw(Input.mousePosition, null, null,
                            painter.brushScale,
                            null, null);
                        checkerWithOutDecorate.ClickDraw(Input.mousePosition, null);
                    }
                    
                }
                GameObject particle = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/eatParticle"));
                particle.transform.SetParent(transform);
                particle.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                particle.GetComponent<ParticleSystem>().Play();
            }
        } 

        // Progress is checked only on release, so the phase changes at the end of a press.
        if (Input.GetMouseButtonUp(0)){
            if (_step == 0) {
                if (painter)
                {
                    painter.EndDraw();
                    // The test is strict here: progress of exactly 0.7 stays in phase 0, while
                    // phase 1 accepts 0.7.
                    if (_checker.getProgress() > 0.7f) {
                        _step = 1;
                        painter.ShowScribbleComplete();
                    }
                        
                }
                    
            }else if(_step == 1) {
                if (painterWithOutDecorate)
                {
                    painterWithOutDecorate.EndDraw();
                    // Phase 1 reads the Progress of its own checker, not the decoration checker.
                    if (checkerWithOutDecorate.Progress >= 0.7f) {
                        painterWithOutDecorate.ShowScribbleComplete();
                        _step = 2;
                        isFinished = true;
                    }
                    
                }
            }
            

            
        }
    }
    
}
