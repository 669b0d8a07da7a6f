/*
 * Runs a flavor-picking screen where the player adds up to five flavor layers to a cup, and hands
 * off to a make view when an unmade flavor is tapped. Init swaps art for the flavors already made.
 * OnMakerButtonClick then does one of three things: it opens a store for a locked tool, pours a
 * layer into the cup, or switches to yogurtView after a one-second coroutine. OnIceCreamFinished
 * marks the current flavor made and starts a tween chain that sets _isFalling. Update then
 * animates the pour, returns the tools to place, re-enables input and saves through scene. _step
 * and choseIceCream carry the cup's layer state between clicks and Reset.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class ChooseIceCreamView : MonoBehaviour
{
	public Transform iceCreamDownPos;

	public Image[] imgCreamMaker;
	public Image[] imgButton;

	public YogurtScene.LocalInfo localInfo;

	public Transform scroll;

	public Transform littleIceCream;

	public Transform[] IceCreamInCup;

	public Transform btnReset;

	/// <summary>
	/// Set true after any layer finishes fading in, and cleared only by Reset.
	/// </summary>
	public bool isFinished = false;

	/// <summary>
	/// Holds the flavor index for each of the five cup layers; -1 marks an empty layer.
	/// </summary>
	public int[] choseIceCream;

	/// <summary>
	/// Flavor that OnIceCreamFinished and Update use to pick assets; OnStartNewIceCream sets it
	/// before the make view opens.
	/// </summary>
	public int doingIceCream = 1;

	public Transform[] iceCreamMaker;
	public Transform maker;
	public Transform makerPos;
	public Transform liquid;

	public YogurtScene scene;
	public YogurtView yogurtView;

	public Image[] cup;

	public Image iceInBox;

	public Button btnNext;

	public Transform UI;

	/// <summary>
	/// Maker's start position, captured in Awake; the maker tweens back here when a pour ends.
	/// </summary>
	private Vector3 _makerHidePos;

	private Quaternion _makerRotation;

	/// <summary>
	/// Position of the dispenser before OnIceCreamFinished moves it down, so Update can send it
	/// back.
	/// </summary>
	private Vector3 _makerPos;

	public void Show(){
		gameObject.SetActive (true);
		UI.gameObject.SetActive (true);
	}

	public void ShowNextButton(){
		// The activeSelf guard stops repeated calls from restarting the scale-in tween.
		if (!btnNext.gameObject.activeSelf) {
			btnNext.gameObject.SetActive (true);
			btnNext.transform.DOScale (Vector3.one, 0.5f);
		}
	}
		
	public void hide(){
		btnNext.gameObject.SetActive (false);
		// Zero scale means the next ShowNextButton grows the button from nothing.
		btnNext.transform.localScale = Vector3.zero;
		gameObject.SetActive (false);
		UI.gameObject.SetActive (false);
	}

	void Awake()
	{
		choseIceCream=new int[5];
		for(int i=0;i<5;i++)
		{
			choseIceCream[i]=-1;
		}
		// Captured before any tween moves them; Update restores the maker's rotation from
		// _makerRotation after each pour.
		_scrollStartPos = scroll.position;
		_makerHidePos = maker.position;
		_makerRotation = maker.rotation;
	}

	public void Init(YogurtScene.LocalInfo info,int cupIndex)
	{
		localInfo = info;
		// Assumes isMade, imgCreamMaker and imgButton each have at least ten entries; unmade
		// flavors keep their default art.
		for (int i = 0; i < 10; i++) {
			if (localInfo.isMade [i]) {
				imgCreamMaker [i].gameObject.GetComponent<DynamicAsset> ().url = "IceCream/maker/cream" + i + ".png";
				imgButton [i].gameObject.GetComponent<DynamicAsset> ().url = "IceCream/maker/cream_btn1.png";
			}
		}
		// cupIndex picks the sprites, e.g. 3 loads "Cup/cup3_1" and "Cup/cup3_2".
		cup [0].overrideSprite = Resources.Load ("Cup/cup" + cupIndex + "_1", typeof(Sprite)) as Sprite;
		cup [1].overrideSprite = Resources.Load ("Cup/cup" + cupIndex + "_2", typeof(Sprite)) as Sprite;
			
	}

	public void OnIceCreamFinished(){
		localInfo.isMade [doingIceCream] = true;
		GameObject gobutton = imgButton [doingIceCream].gameObject;
		// Button and scroll stay disabled until Update's return chain re-enables them.
		gobutton.GetComponent<Button> ().enabled = false;
		scroll.GetComponent<ScrollRect>().enabled = false;
		AudioManager.Instance.PlaySoundEffect ("Sounds/Tools slide in and out", 1f, 0.0f);
		iceInBox.gameObject.GetComponent<DynamicAsset> ().url = "mixforyogurt/bowl_mix/" + doingIceCream + "_5.png";
		iceInBox.color = new Color (1f, 1f, 1f, 1f);
		_makerPos = iceCreamMaker [doingIceCream].position;
		// Chain: the dispenser drops, the maker moves in and rotates, then the bowl fades over 2s
		// while _isFalling hands the pour to Update.
		iceCreamMaker [doingIceCream].DOMove (iceCreamDownPos.position, 1f).OnComplete(() => {
			maker.gameObject.SetActive(true);
			maker.DOMove(makerPos.position, 1f).OnComplete(()=>{
				maker.DORotateQuaternion(makerPos.rotation, 1f) .OnComplete(() => {
					iceInBox.DOColor(new Color(1f,1f,1f,0f),2f);
					_isFalling=true;
					AudioManager.Instance.PlaySoundEffect ("Sounds/Pouring sauce", 1f, 0.0f);
					liquid.gameObject.GetComponent<DynamicAsset>().url="mixforyogurt/fall/"+doingIceCream.ToString()+"_0.png";
					liquid.gameObject.SetActive(true);
				});
			});

		});
	}

	public void ShowResetButton(){
		btnReset.gameObject.SetActive (true);
		btnReset.DOScale (Vector3.one, 0.5f);
	}

	public void Reset(){
		_step = 0;
		for (int i = 0; i < 5; i++) {
			IceCreamInCup [i].gameObject.SetActive (false);
			// Alpha 0 lets the next DOColor in OnMakerButtonClick fade the layer in from
			// transparent.
			IceCreamInCup [i].GetComponent<Image> ().color = new Color (1f, 1f, 1f, 0f);
		}
		for (int i = 0; i < 5; i++) {
			choseIceCream [i] = -1;
		}
		btnReset.localScale = new Vector3 (0f, 0f, 0f);
		btnReset.gameObject.SetActive (false);
		btnNext.gameObject.SetActive (false);
		btnNext.transform.localScale = Vector3.zero;
		// Brings the scroll back to scrollPos, undoing the DOMoveX done when the cup was full.
		scroll.DOMove (scrollPos.position, 1f);
		isFinished = false;

	}

	public Transform Scroll;
	public Transform scrollPos;

	public UnlockItem[] locker;

	private Vector3 _scrollStartPos;


	public void OnMakerButtonClick(int index){
		// A null locker entry counts as unlocked.
		if (locker [index] != null && !UnlockManager.instance.GetToolUnlockItem (locker [index].id)) {
			GameObject uiNode = GameObject.FindWithTag ("UITag");
			CommonDef.GetInstance().ShowMiniStore(uiNode.transform, MiniStore.StoreType.decorate,locker[index].id , MiniStore.StoreType.food, null);
			return;
		}
		else if (localInfo.isMade [index]) {
			// _step is the number of layers already poured; once it reaches 5, clicks on made
			// flavors do nothing.
			if (_step <= 4) {
				imgButton [index].gameObject.GetComponent<DynamicAsset> ().url = "IceCream/maker/cream_btn2.png";
				GameObject gobutton=imgButton [index].gameObject;
				gobutton.GetComponent<Button> ().enabled = false;
				scroll.GetComponent<ScrollRect>().enabled = false;
				littleIceCream.gameObject.SetActive (true);
				// Picks the flow frame by layer: steps 0–1 use 2, steps 2–3 use 1, step 4 uses 0;
				// e.g. the third layer (_step 2) of flavor 4 loads "IceCream/flow4_1.png".
				int changeNum = 2;
				if (_step >= 2 && _step <= 3) {
					changeNum = 1;
				}
				if (_step == 4) {
					changeNum = 0;
				}
				littleIceCream.GetComponent<DynamicAsset> ().url = "IceCream/flow" + index + "_" + changeNum + ".png";
				AudioManager.Instance.PlaySoundEffect ("Sounds/Pouring sauce", 1f, 0.0f);
				// Grows over 1.5s, then flattens to zero width over 1.5s, so the stream lasts as
				// long as the 3s layer fade.
				littleIceCream.DOScale (Vector3.one, 1.5f).OnComplete (()=>{
					littleIceCream.DOScale (new Vector3 (0f, 1f, 1f), 1.5f).OnComplete (()=>{
						littleIceCream.gameObject.SetActive (false);
					});
				});
				IceCreamInCup [_step].gameObject.SetActive (true);
				IceCreamInCup [_step].GetComponent<DynamicAsset> ().url = "IceCream/cup_cream" + index + ".png";
				// This callback runs after the _step++ below, so _step >= 5 inside it means the
				// fifth layer has just finished.
				IceCreamInCup [_step].GetComponent<Image> ().DOColor (new Color (1f, 1f, 1f, 1f), 3f).OnComplete (() => {
					gobutton.GetComponent<Button> ().enabled = true;
					scroll.GetComponent<ScrollRect>().enabled = true;
					AudioManager.Instance.PlaySoundEffect (CommonDef.GetInstance ().getChoiceVoicePath (Random.Range (1, 9)), 1f, 0.0f);
					imgButton [index].gameObject.GetComponent<DynamicAsset> ().url = "IceCream/maker/cream_btn1.png";
					if (_step >= 5) {
						//显示reset按钮
						ShowResetButton ();
						scroll.DOMoveX (30, 1f);
					}
					isFinished = true;
				});
				AudioManager.Instance.PlaySoundEffect ("Sounds/Open and close door", 1f, 0.0f);
				// The layer slot is recorded and consumed at once, while its animation is still
				// running.
				choseIceCream [_step] = index;
				_step++;
			}
		} else {
			AudioManager.Instance.PlaySoundEffect ("Sounds/Magic effect", 1f, 0f);
			AudioManager.Instance.PlaySoundEffect ("VO/Time to make a new flavor", 1f, 0f);
			// After a one-second wait the coroutine sets doingIceCream and switches to the make
			// view.
			StartCoroutine (OnStartNewIceCream (index));
		}
	}

	IEnumerator OnStartNewIceCream(int index)
	{
		yield return new WaitForSeconds (1f);
		doingIceCream = index;
		ShowMakeView ();
	}

	public void ShowMakeView()
	{
		hide ();
		// yogurtView gets the flavor first, then is shown and reset.
		yogurtView.Init (doingIceCream);
		yogurtView.Show ();
		yogurtView.Reset ();
	}

	private int _step;

	// Use this for initialization
	void Start ()
	{
		AudioManager.Instance.PlaySoundEffect ("Sounds/Slide the sight", 1f, 0f);
		// Slides the flavor scroll from its scene position to scrollPos on first start.
		Scroll.DOMove (scrollPos.position, 1f) .OnComplete(() => {
			AudioManager.Instance.PlaySoundEffect ("VO/Wow so many flavors", 1f, 0f);
		});
	}

	// Update is called once per frame
	void Update ()
	{
		if (_isFalling) {
			_falltime += Time.deltaTime;
			// A frame swap happens each time _falltime passes _fallstep*0.3, alternating "_1" and
			// "_0"; _fallstep reaches 11 near 3.0s and the pour ends.
			if(_falltime>=_fallstep*0.3)
			{
				_fallstep++;
				liquid.gameObject.GetComponent<DynamicAsset>().url="mixforyogurt/fall/"+doingIceCream.ToString()+"_"+_fallstep%2+".png";
			}
			if(_fallstep>10)
			{
				// Cleared at once so the return chain below starts only once.
				_isFalling=false;
				liquid.gameObject.SetActive(false);
				AudioManager.Instance.PlaySoundEffect ("VO/Sweet", 1f, 0.0f);
				maker.DOMove(_makerHidePos,1f).OnComplete(()=>{
					iceCreamMaker [doingIceCream].DOMove (_makerPos, 1f).OnComplete (()=>{

						imgCreamMaker[doingIceCream].gameObject.GetComponent<DynamicAsset>().url="IceCream/maker/cream"+doingIceCream+".png";
						imgButton[doingIceCream].gameObject.GetComponent<DynamicAsset> ().url = "IceCream/maker/cream_btn1.png";
						GameObject gobutton=imgButton[doingIceCream].gameObject;
						gobutton.GetComponent<Button> ().enabled = true;
						scroll.GetComponent<ScrollRect>().enabled = true;

						// The counters reset only in the last callback, ready for the next pour.
						_fallstep=0;
						_falltime=0f;
						maker.rotation=_makerRotation;

						// Copies the updated made flags back to the scene before saving.
						scene.localinfo = localInfo;
						AudioManager.Instance.PlaySoundEffect ("Sounds/Magic effect", 1f, 0f);
						AudioManager.Instance.PlaySoundEffect("VO/Good job! This yogurt swirl dispenser is available now", 1f, 0f);
						iceInBox.color=new Color(1f,1f,1f,1f);
						scene.Save();
					});
				});
			}
		}
	}

	private int _fallstep;

	private float _falltime;

	private bool _isFalling;

}
