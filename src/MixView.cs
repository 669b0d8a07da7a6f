/*
 * Drives the fruit-into-cup step. Init spawns the fruit objects under parent and loads the cup's
 * juice sprite, and OnStartStep slides the bowl in. Before the drop, Update watches for a mouse
 * release above the press point. That tips the bowl, moves the fruit under inCupParent and sets
 * _isDropFruit. After the drop, Update waits a second, rights and removes the bowl, lowers the cap
 * and enables its drag. Once the cap is pulled more than 0.3 units down, it moves to capPos, the
 * particles play and isFinished is set.
 */
using UnityEngine;
using DG.Tweening;

public class MixView : MonoBehaviour {

    public Transform bowl;
    public Transform cup;
    public Transform pos1;
    public Transform pos2;
    public Transform pos3;
    public Transform parent;
    public Transform inCupParent;

    public SpriteRenderer srJuice;
    public Transform cap;
    public SpriteDragV srdrag;
    public Transform capPos;
    public bool isFinished;
    public HandTips handForCap;
    public HandTips handForDrop;
    public ParticleSystem ps;

    private int _juiceIndex;
    private Fruit.FruitIndex _fruitIndex;
    /// <summary>
    /// Only _fruitThree is filled for a FruitType.Three fruit; otherwise the three _fruitOne fields
    /// are.
    /// </summary>
    FruitIcon _fruitThree;
	FruitIcon _fruitOne1;
	FruitIcon _fruitOne2;
	FruitIcon _fruitOne3;
    FruitInfo _fruitInfo;

    private float _elapsedTime;
    private bool _isShowCap;
    private bool _canShowCap;
    private bool _canDragCap;
    private bool _isDropFruit;
    /// <summary>
    /// Screen position of the last press, compared against the release to detect an upward swipe.
    /// </summary>
    private Vector3 _mouseDownPos;
    /// <summary>
    /// World position where the lowered cap landed, used as the reference for the downward drag.
    /// </summary>
    private Vector3 _posCap;

    // Use this for initialization
    void Start () {
        _isShowCap = false;
        isFinished = false;
        _canShowCap = false;
        _canDragCap = false;
        _isDropFruit = false;
        _elapsedTime = 0.0f;
	}

    public void Init(int juiceIndex, Fruit.FruitIndex fruitIndex)
    {
        _juiceIndex = juiceIndex;
        
        _fruitIndex = fruitIndex;
        _fruitInfo = CommonDef.GetInstance().getFruitInfoByIndex((int)_fruitIndex);
	    // A FruitType.Three fruit spawns one instance at pos1; any other type spawns three copies
	    // of the same prefab at pos1, pos2 and pos3.
	    if(_fruitInfo._type == Fruit.FruitType.Three)
	    {
	        GameObject goPrefab = Resources.Load("Prefabs/"+_fruitInfo._fruitName) as GameObject;
	        GameObject goInstance = GameObject.Instantiate(goPrefab);
	        goInstance.transform.position = pos1.position;
	        // The position is set before reparenting; assigning transform.parent keeps the world
	        // position, so the fruit stays at pos1.
	        goInstance.transform.parent = parent;
            goInstance.transform.localScale = parent.localScale;
	        _fruitThree = goInstance.GetComponent<FruitIcon>();
	    }else{
	       GameObject goPrefab = Resources.Load("Prefabs/"+_fruitInfo._fruitName) as GameObject;
	        GameObject goInstance1 = GameObject.Instantiate(goPrefab);
	        goInstance1.transform.position = pos1.position;
	        goInstance1.transform.parent = parent;
            goInstance1.transform.localScale = parent.localScale;
	        _fruitOne1 = goInstance1.GetComponent<FruitIcon>();

	        GameObject goInstance2 = GameObject.Instantiate(goPrefab);
	        goInstance2.transform.position = pos2.position;
	        goInstance2.transform.parent = parent;
            goInstance2.transform.localScale = parent.localScale;
	        _fruitOne2 = goInstance2.GetComponent<FruitIcon>();

	        GameObject goInstance3 = GameObject.Instantiate(goPrefab);
	        goInstance3.transform.position = pos3.position;
	        goInstance3.transform.parent = parent;
            goInstance3.transform.localScale = parent.localScale;
	        _fruitOne3 = goInstance3.GetComponent<FruitIcon>();
	    }
	    
        // The juice image is loaded from StreamingAssets under juiceincup by juice index, e.g.
        // juiceincup/2.0.png.
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "juiceincup/" + _juiceIndex + ".0.png", srJuice.gameObject));
    }

    public void OnStartStep()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out",1.0f,0.0f);
        bowl.DOMoveX(0.0f, 1.0f).OnComplete(()=>{
            handForDrop.ShowHand();
        });
    }
	// Update is called once per frame
	void Update () {
        if(_isDropFruit)
        {
            if(_canShowCap)
            {
                // The delay timer starts only after the tip tween has finished, because
                // _canShowCap is set in that same callback.
                _elapsedTime += Time.deltaTime;
            }

            // About one second after the fruit drops, the cap sequence runs once, guarded by
            // _isShowCap.
            if(_elapsedTime > 1.0f && !_isShowCap)
            {
                _isShowCap = true;
                AudioManager.Instance.PlaySoundEffect("Sounds/loading_1",1.0f,0.0f);
                bowl.DOLocalRotate(new Vector3(0, 0, 0),1.0f).OnComplete(()=>{ 
                    AudioManager.Instance.PlaySoundEffect("Sounds/Fall down",1.0f,0.0f);
                   // Random.Range with int bounds gives 0 to 6 here.
                   AudioManager.Instance.PlaySoundEffect(CommonDef.GetInstance().getChoiceVoicePath(Random.Range(0,7)),1.0f,0.0f);
                    bowl.DOMoveX(-10f, 1.0f).OnComplete(() => {

                        cap.gameObject.SetActive(true);
                        // Dragging stays off while the cap descends and is enabled only once it
                        // has landed and _posCap is recorded.
                        cap.gameObject.GetComponent<SpriteDragV>().enabled = false;
                        cap.DOMoveY(0.0f, 1.0f).OnComplete(() => {
                            _canDragCap = true;
                            _posCap = cap.position;
                            cap.gameObject.GetComponent<SpriteDragV>().enabled = true;
                            handForCap.ShowHand();
                        });
                    });
                });
            }

            if(_canDragCap)
            {
                // The cap counts as closed when dragged down more than 0.3 units from where it
                // landed; landing at y 0 and dragging to -0.35 gives 0.35.
                if(_posCap.y - cap.position.y > 0.3 && !isFinished)
                {
                    // The enabled check makes the snap, sounds and tween run only once, because
                    // the drag is disabled right after.
                    if(srdrag.enabled == true)
                    {
                        srdrag.OnStopDrag();
                        srdrag.enabled = false;
                        AudioManager.Instance.PlaySoundEffect("Sounds/Soda cup",1.0f,0.5f);
                        AudioManager.Instance.PlaySoundEffect(CommonDef.GetInstance().getChoiceVoicePath(Random.Range(0,7)),1.0f,0.5f);
                        cap.DOMove(capPos.position, 1f).OnComplete(()=>{
                            if(ps != null)
                            {
                                ps.Play();
                            }
                            isFinished = true;
                        });
                    }
                }
            }
            
        }else{
            if(Input.GetMouseButtonDown(0))
            {
                if(this.gameObject.activeSelf)
                {
                    _mouseDownPos = Input.mousePosition;
                }
            }else if(Input.GetMouseButtonUp(0))
            {
                if(this.gameObject.activeSelf)
                {
                    Vector3 posMouseUp = Input.mousePosition;
                    // Screen y grows upward, so a negative difference means the release was above
                    // the press: an upward swipe.
                    if(_mouseDownPos.y - posMouseUp.y < 0)
                    {
                        
                        // Tipping the bowl to 230 degrees pours the fruit; only when this tween
                        // completes do the fruit move under inCupParent and the drop flags turn
                        // on.
                        bowl.DOLocalRotate(new Vector3(0, 0, 230.0f), 1f).OnComplete(()=>{
                            _canShowCap = true;
                            if(_fruitInfo._type == Fruit.FruitType.Three)
                            {
                                _fruitThree.transform.parent=inCupParent;
                            }else{
                                _fruitOne1.transform.parent=inCupParent;
		                        _fruitOne2.transform.parent=inCupParent;
		                        _fruitOne3.transform.parent=inCupParent;
                            }
                            _isDropFruit = true;
                        });
                    }
                }
            }
        }
	}
}
