/*
 * Runs the fruit-cutting stage: a fruit selection strip slides in, the chosen fruit's pieces are
 * built, cutting is handed to CutController, then the bowl moves in and the drop board is shown
 * over it, and the stage ends with the bowl rising and growing. ShowFruit must come before
 * startCut, because CreateFruit sets the knife's fType, which CutController.Reset reads.
 * CutController calls OnFinishCut after its third cut, and OnDropFinish clears the board and sets
 * isFinished.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class CutViewController : MonoBehaviour {
	
	public Transform				fruitScroll;
	public Fruit 					fruitOne1;
	public Fruit					fruitOne2;
	public Fruit 					fruitOne3;
	public Fruit 					fruitThree;
	public Transform				choppingBoard;
	Vector3							_choppingBoardPos;
	public Transform				bowl;
	public DestoryChild				bowlChild;
	public CutController 			cutController;
	public Button					btnNext;
	Fruit.FruitIndex				_index;
	/// <summary>
	/// Set once a fruit is chosen; it stops the selection strip's opening sweep if the choice came
	/// before the sweep.
	/// </summary>
	bool							_isShowed;
	public 	bool					isFinished;
	/// <summary>
	/// Polled in Update: setting it to true resets the knife on the next frame and clears the flag.
	/// </summary>
	public 	bool 					isReset;
	public ParticleSystem			ps;
	public Button					btnNextStep;
	public Transform				UI;
	public ChoppingBoardDrop		choppingBoardDrop;

	public Fruit.FruitIndex Index
	{ 
		get { return _index; }
	}

	public void Show()
	{
		gameObject.SetActive(true);
		UI.gameObject.SetActive(true);
	}
	public void hide()
	{
		btnNextStep.gameObject.SetActive(false);
		btnNextStep.transform.localScale = Vector3.zero;
		gameObject.SetActive(false);
		UI.gameObject.SetActive(false);
	}	

	public void ShowNextbutton()
	{
		if(btnNextStep)
		{
			// The grow tween only starts while the button is hidden, so repeated calls don't
			// restart it; hide sets the scale back to zero for the next grow.
			if(!btnNextStep.gameObject.activeSelf)
			{
				btnNextStep.gameObject.SetActive(true);
				btnNextStep.transform.DOScale(Vector3.one, 0.5f);
			}
		}
	}
	void Start()
	{
		_choppingBoardPos = choppingBoard.position;
		if(fruitScroll)
		{
			fruitScroll.gameObject.SetActive(true);
			AudioManager.Instance.PlaySoundEffect("Sounds/Selection bar move in",1f );
			AudioManager.Instance.PlaySoundEffect("VO/Then, cut some fruits",1f );
			// The strip starts scrolled to its right end; once it has slid in, it scrolls to the
			// left end in 0.5 s unless a fruit has already been chosen.
			fruitScroll.gameObject.GetComponent<ScrollRect>().horizontalNormalizedPosition=1;
			fruitScroll.DOMove(new Vector3(0, -3.0f, 0), 1.0f).OnComplete(()=>
			{
				if(!_isShowed)
				{
					fruitScroll.gameObject.GetComponent<ScrollRect>().DOHorizontalNormalizedPos(0, 0.5f);
				}
			});
		}
		isFinished = false;
	}

	public void ShowFruit(Fruit.FruitIndex index)
	{
		_index = index;
		_isShowed = true;
		FruitInfo finfo = CommonDef.GetInstance().getFruitInfoByIndex((int)_index);
		AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect",1f );
		// Random.Range with ints excludes the upper bound, so one of voice paths 0 to 7 is played.
		AudioManager.Instance.PlaySoundEffect(CommonDef.GetInstance().getChoiceVoicePath(Random.Range(0, 8)),1f );
		CreateFruit(finfo);
		if(btnNext){
			btnNext.gameObject.SetActive(true);
			btnNext.transform.DOScale(Vector3.one, 0.5f);
		}
	}
	public void CreateFruit(FruitInfo finfo)
	{
		cutController.fType = finfo._type;
		// One fruits use three separate pieces; any other type uses the single fruitThree object.
		if(finfo._type == Fruit.FruitType.One)
		{
			fruitThree.gameObject.SetActive(false);

			fruitOne1.gameObject.SetActive(true);
			fruitOne2.gameObject.SetActive(true);
			fruitOne3.gameObject.SetActive(true);
			fruitOne1.Reset();
			fruitOne1.Init(finfo);
			fruitOne2.Reset();
			fruitOne2.Init(finfo);
			// Only the first piece shows a cut line; CutController reveals the others as cuts are
			// made.
			fruitOne2._line1.gameObject.SetActive(false);
			fruitOne3.Reset();
			fruitOne3.Init(finfo);		
			fruitOne3._line1.gameObject.SetActive(false);
		}
		else
		{
			fruitThree.gameObject.SetActive(true);

			fruitOne1.gameObject.SetActive(false);
			fruitOne2.gameObject.SetActive(false);
			fruitOne3.gameObject.SetActive(false);
			fruitThree.Reset();
			fruitThree.Init(finfo);
		}
	}

	public void startCut()
	{
		if(btnNext){
			btnNext.transform.DOScale(Vector3.zero, 0.5f).OnComplete(()=>{
				btnNext.gameObject.SetActive(false);
			});
		}
		if(fruitScroll)
		{
			fruitScroll.DOMove(new Vector3(0, -10.0f, 0), 1.0f).OnComplete(()=>
			{
				fruitScroll.gameObject.SetActive(false);
			});
		}
		cutController.gameObject.SetActive(true);
		cutController.Reset();
	}
	public void OnFinishCut()
	{
		// The steps run in order through callbacks: the knife leaves to x = 10, the bowl slides to
		// x = -1, then the drop board is set up with the same fruit and shown in place of the
		// chopping board.
		cutController.transform.DOMoveX(10.0f, 1.0f).OnComplete(()=>
		{
			bowl.gameObject.SetActive(true);
			bowl.DOMoveX(-1.0f, 1.0f).OnComplete(()=>{
				FruitInfo finfo = CommonDef.GetInstance().getFruitInfoByIndex((int)_index);
				
				choppingBoardDrop.InitData(finfo);
				choppingBoardDrop.gameObject.SetActive(true);
				choppingBoard.gameObject.SetActive(false);
				choppingBoardDrop.DoDrop();
			});
		});
	}
	
	public void OnDropFinish()
	{
		choppingBoard.gameObject.SetActive(true);
		choppingBoardDrop.gameObject.SetActive(false);
		fruitThree.gameObject.SetActive(false);
		fruitOne1.gameObject.SetActive(false);
		fruitOne2.gameObject.SetActive(false);
		fruitOne3.gameObject.SetActive(false);
		// After the board slides to x = -10, the bowl moves 0.5 right and 4.5 up and scales to 1.5
		// over 1 s. Only then do the particles play, if set, and isFinished become true.
		choppingBoard.DOMoveX(-10.0f, 1.0f).OnComplete(()=>{
			choppingBoard.gameObject.SetActive(false);

			bowl.DOMove(new Vector3(bowl.position.x+0.5f, bowl.position.y+4.5f, bowl.position.z), 0.5f).OnComplete(()=>{
				DOTween.To(()=>
				           bowl.transform.localScale,
				           (value) => bowl.transform.localScale = value,
				           new Vector3(1.5f, 1.5f, 1.5f), 1.0f
				           ).OnComplete(() =>{
					if(ps != null)
					{
						ps.Play();
					}
					isFinished = true;
				});
			});
		});
	}
	// Update is called once per frame
	void Update () {
		if(isReset){
			isReset = false;
			cutController.Reset();		
		}
	}
}
