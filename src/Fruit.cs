/*
 * Drives one fruit that is cut in steps. Init loads two or four slice sprites from Resources by
 * the fruit's name. stepIncrease then adds one to a cut counter and slides one slice sideways with
 * a DOTween tween. Reset tweens the moved slices back and sets the counter to zero. A One-type
 * fruit is done after one cut and a Three-type after three, and each cut shows the next guide
 * line. While a slide tween runs, the _isCutting flag makes stepIncrease ignore further calls; the
 * tween's completion callback clears the flag.
 */
using UnityEngine;
using DG.Tweening;

public class Fruit : MonoBehaviour {

    /// <summary>
    /// One means a single cut between parts 1 and 2; Three means three cuts across four parts,
    /// matching the step limits in isCutFinished.
    /// </summary>
    public enum FruitType{
		One,
		Three
	}
	/// <summary>
	/// Entries follow the same order as FruitNames, so an entry's int value points to its name in
	/// that array, e.g. apple is 11.
	/// </summary>
	public enum FruitIndex{
		watermelon,//西瓜
		strawberry,//草莓
		raspberry,//红莓
		pineapple,//菠萝
		orange,//橙子
		lime,//青柠
		lemon,//柠檬
		kiwi,//猕猴桃
		grape,//葡萄
		blueberry,//蓝莓
		banana,//香蕉
		apple//苹果
	}
	public FruitType _type;
	public FruitIndex _index ;
	/// <summary>
	/// Slice transforms: Three-type uses all four, One-type only _part1 and _part2.
	/// </summary>
	public Transform _part1;
	public Transform _part2;
	public Transform _part3;
	public Transform _part4;
	/// <summary>
	/// Guide lines for the next cut; One-type fruit only uses _line1.
	/// </summary>
	public Transform _line1;
	public Transform _line2;
	public Transform _line3;

	public string[] FruitNames = {
		"watermelon",
		"strawberry",
		"raspberry",
		"pineapple",
		"orange",
		"lime",
		"lemon",
		"kiwi",
		"grape",
		"blueberry",
		"banana",
		"apple"
	};
	
	/// <summary>
	/// Cuts taken so far, from 0 up to the type's limit; Reset sets it back to 0.
	/// </summary>
	private int _cutStep ;

	/// <summary>
	/// Exposes the cut count; assigning through this property leaves _cutStep unchanged.
	/// </summary>
	public int cutStep{
		set{
		}
		get{
			return _cutStep;
		}
	}

	/// <summary>
	/// True while a slice tween runs; each tween's OnComplete sets it back to false.
	/// </summary>
	private bool _isCutting;

	/// <summary>
	/// Hides every guide line and loads sprites named "fruit/" + name + digit, e.g. "kiwi" gives
	/// "fruit/kiwi1" to "fruit/kiwi4" for Three-type. _cutStep is left as it was.
	/// </summary>
	public void Init(FruitInfo finfo){
		_index = finfo._index;
		_type = finfo._type;
		_isCutting = false;
		if (_type == FruitType.Three) {
			_line1.gameObject.SetActive (false);
			_line2.gameObject.SetActive (false);
			_line3.gameObject.SetActive (false);
		} else {
			_line1.gameObject.SetActive (false);
		}
		if (_type == FruitType.Three) {
			_part1.GetComponent<SpriteRenderer> ().sprite = Resources.Load ("fruit/" + finfo._fruitName + 1, typeof(Sprite)) as Sprite;
			_part2.GetComponent<SpriteRenderer> ().sprite = Resources.Load ("fruit/" + finfo._fruitName + 2, typeof(Sprite)) as Sprite;
			_part3.GetComponent<SpriteRenderer> ().sprite = Resources.Load ("fruit/" + finfo._fruitName + 3, typeof(Sprite)) as Sprite;
			_part4.GetComponent<SpriteRenderer> ().sprite = Resources.Load ("fruit/" + finfo._fruitName + 4, typeof(Sprite)) as Sprite;
		} else {
			_part1.GetComponent<SpriteRenderer> ().sprite = Resources.Load ("fruit/" + finfo._fruitName + 1, typeof(Sprite)) as Sprite;
			_part2.GetComponent<SpriteRenderer> ().sprite = Resources.Load ("fruit/" + finfo._fruitName + 2, typeof(Sprite)) as Sprite;
		}
	}

	/// <summary>
	/// One-type is done at step 1, Three-type at step 3; any higher count also counts as done.
	/// </summary>
	public bool isCutFinished(){
		if (_type == FruitType.One) {
			if (_cutStep >= 1) {
				return true;
			} else {
				return false;
			}
		} else {
			if (_cutStep >= 3) {
				return true;
			} else {
				return false;
			}
		}
	}

	/// <summary>
	/// Each accepted call slides one part right over one second. For Three-type, step 1 moves part1
	/// by 0.6, step 2 moves part2 by 0.4 and step 3 moves part3 by 0.2. For One-type, part1 moves
	/// by 0.3 in local space. Calls that arrive after the fruit is finished or during a slide do
	/// nothing.
	/// </summary>
	public void stepIncrease(){
		if (!isCutFinished () && !_isCutting) {
			_cutStep++;
			_isCutting = true;
			if (_type == FruitType.One) {
				_line1.gameObject.SetActive (false);
				_part1.DOLocalMoveX(_part1.localPosition.x+0.3f,1f).OnComplete(()=>{_isCutting = false;});
			} else {
				if(_cutStep == 1){
					_line1.gameObject.SetActive (false);
					_line2.gameObject.SetActive (true);
					_part1.DOMoveX(_part1.position.x+0.6f,1f).OnComplete(()=>{_isCutting = false;});
				}else if (_cutStep == 2)
				{
					_line2.gameObject.SetActive (false);
					_line3.gameObject.SetActive (true);

					_part2.DOMoveX(_part2.position.x+0.4f,1f).OnComplete(()=>{_isCutting = false;});
				}else if (_cutStep == 3)
				{
					_line3.gameObject.SetActive (false);
					_part3.DOMoveX(_part3.position.x+0.2f,1f).OnComplete(()=>{_isCutting = false;});
				}
			}
		}
	}

	/// <summary>
	/// Undoes the offsets of every step taken so far in 0.1 s, e.g. at step 2 part2 moves back 0.4
	/// and part1 back 0.6. It then shows _line1 so cutting can start over.
	/// </summary>
	public void Reset(){
		_isCutting = false;
		if (_type == FruitType.One) {
			_line1.gameObject.SetActive (true);
			if(_cutStep == 1){
				_part1.DOLocalMoveX(_part1.localPosition.x-0.3f,0.1f);
			}
		} else {
			_line1.gameObject.SetActive (true);
			_line2.gameObject.SetActive (false);
			_line3.gameObject.SetActive (false);
			if(_cutStep == 1){
				_part1.DOMoveX(_part1.position.x-0.6f,0.1f);
			}else if(_cutStep == 2)
			{
				_part2.DOMoveX(_part2.position.x-0.4f,0.1f);
				_part1.DOMoveX(_part1.position.x-0.6f,0.1f);
			}else if(_cutStep == 3)
			{
				_part3.DOMoveX(_part3.position.x-0.2f,0.1f);
				_part2.DOMoveX(_part2.position.x-0.4f,0.1f);
				_part1.DOMoveX(_part1.position.x-0.6f,0.1f);
			}
		}
		// Set to zero only after the branches above, since they read the old count.
		_cutStep = 0;
	}
	
	// Use this for initialization
	void Start () {
		_isCutting = false;
		if (_type == FruitType.Three) {
			_line1.DOMoveX(_part1.position.x+1f,0);
			_line3.DOMoveX(_part3.position.x-0.8f,0);
			_line1.gameObject.SetActive (false);
			_line2.gameObject.SetActive (false);
			_line3.gameObject.SetActive (false);
		} else {
			_line1.gameObject.SetActive (false);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
