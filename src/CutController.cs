/*
 * Drives a knife sprite that the player drags onto a fruit to make up to three cuts. When a drag
 * passes over a cols collider, OnMove counts a cut, stops the drag and hands off to DoKnifeMove
 * for the chained knife tweens and to OnCutFinish for the delayed fruit step. Reset starts each
 * round: it zeroes _fruitCutCount and stores the _knifeSortingOrder that the cut animations
 * restore. After the third cut, control passes to CutViewController.OnFinishCut.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class CutController : MonoBehaviour {
	public SpriteDrag 				_drag;
	public Fruit					_fruit1;
	public Fruit					_fruit2;
	public Fruit					_fruit3;
	public Fruit 					_fruitThree;
	public Transform				_line1;
	public Transform				_line2;
	public Transform				_line3;
	public Transform				_lineThree1;
	public Transform				_lineThree2;
	public Transform				_lineThree3;
	/// <summary>
	/// Knife hits are tested against these colliders in world space; touching any one of them
	/// counts as a cut.
	/// </summary>
	public	BoxCollider2D[]			cols;
	public	CutViewController		_cutView;
	public  Fruit.FruitType			fType;
	public  Transform				_pos;		
	
	Vector3							_knifePos;
	/// <summary>
	/// Cuts made since the last Reset, 1 to 3 in normal play; DoKnifeMove and OnCutFinish both
	/// choose their branch from it.
	/// </summary>
	int								_fruitCutCount;
	/// <summary>
	/// Sorting order the knife takes while it is down on the fruit; while it travels it is drawn at
	/// 20.
	/// </summary>
	int 							_knifeSortingOrder;
	void Start()
	{
		_drag.OnBeginDragAction += OntouchDown;
		_drag.OnDragAction		+= OnMove;
		_drag.OnEndDragAction    += moveEnd;
		_knifePos 				= _pos.position;
		_fruitCutCount = 0;
	}

	void moveEnd(SpriteDrag drag)
	{
	}

	void OnMove(SpriteDrag drag)
	{
		Vector3 pos = _drag.rayCastCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, transform.position.z));
		foreach(BoxCollider2D col in cols)
		{
			if(col.OverlapPoint(pos))
			{
				AudioManager.Instance.PlaySoundEffect("Sounds/Cut food",1f );
				AudioManager.Instance.PlaySoundEffect("VO/Good job",1f );
				_fruitCutCount++;
				// The drag is stopped here and disabled in DoKnifeMove, so no further cut
				// registers until the knife's tween chain turns dragging back on.
				drag.OnStopDrag();
				DoKnifeMove();
				StartCoroutine(OnCutFinish());
			}
		}
	}
	/// <summary>
	/// Waits 1.5 s so the fruit changes after the knife has come down. The Three type always
	/// advances the same fruit; the One type advances the piece whose number matches the count at
	/// the cut.
	/// </summary>
	IEnumerator  OnCutFinish()
	{
		// Copied before the wait so that a Reset during the 1.5 s does not change which branch
		// runs.
		int cutCount = _fruitCutCount;
		yield return new WaitForSeconds(1.5f);
		if(fType == Fruit.FruitType.Three)
		{
			_fruitThree.stepIncrease();
		}
		else if(cutCount == 1)
		{
			_fruit1.stepIncrease();
		}
		else if(cutCount == 2)
		{
			_fruit2.stepIncrease();
		}
		else if(cutCount == 3)
		{
			_fruit3.stepIncrease();
		}
		// For both fruit types the third cut ends the stage and hands over to the view, which
		// clears the board and brings in the bowl.
		if(cutCount == 3)
		{
			_cutView.OnFinishCut();
		}
	}

	
	
	public void Reset()
	{
		_fruitCutCount = 0;
		AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out",1f );
		AudioManager.Instance.PlaySoundEffect("VO/Be careful. Don't cut your fingers",1f );
		// Slides the knife over 1 s to 0.6 right of and 3 above the first cut line; DoKnifeMove
		// kills this tween if a cut lands first.
		transform.DOMove(new Vector3(_line1.position.x+0.6f, _line1.position.y+3, _line1.position.z), 1.0f);
		int sortingOrder = 0;
		// Stores the order used while the knife is down. For Three it adds 2 because each Three
		// cut subtracts 2 after restoring it: with a sprite order of 5, 7 is saved and the knife
		// drops at 5. Types other than One and Three get 0.
		if(fType == Fruit.FruitType.One)
			sortingOrder = transform.gameObject.GetComponent<SpriteRenderer>().sortingOrder;
		else if(fType == Fruit.FruitType.Three)
			sortingOrder = transform.gameObject.GetComponent<SpriteRenderer>().sortingOrder+2;
		_knifeSortingOrder = sortingOrder;
		transform.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 20;
		_fruit1.Reset();
		_fruit2.Reset();
		// Only the first piece shows its cut line; after each One cut, DoKnifeMove reveals the
		// line on the next piece.
		_fruit2._line1.gameObject.SetActive(false);
		_fruit3.Reset();
		_fruit3._line1.gameObject.SetActive(false);
		_fruitThree.Reset();
	}

	
	void DoKnifeMove()
	{
		// Stops any running move, such as the slide-in from Reset, without jumping it to its end,
		// so the new path starts from where the knife is.
		transform.DOKill(false);
		// Dragging stays blocked for the whole chain; only the final callback of each branch turns
		// it back on.
		_drag.enabled = false;

		if(fType == Fruit.FruitType.One)
		{
			if(_fruitCutCount == 1)
			{
				// Each One cut runs the same chain: 0.5 s to 1 unit left of its line, restore the
				// saved order, drop 1.5 units in 1 s, raise to 20, then 1 s back to _pos.
				transform.DOMove(new Vector3(_line1.position.x-1, _line1.position.y, _line1.position.z), 0.5f)
				.OnComplete(()=>{
					transform.gameObject.GetComponent<SpriteRenderer>().sortingOrder = _knifeSortingOrder;
					transform.DOMoveY(transform.position.y-1.5f, 1.0f).OnComplete(()=>{						
						// Re-reads the order that was just restored, so the saved value carries
						// unchanged into the next cut.
						_knifeSortingOrder = transform.gameObject.GetComponent<SpriteRenderer>().sortingOrder;
						transform.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 20;
						transform.DOMove(_pos.position, 1.0f).OnComplete(()=>{
							_drag.enabled = true;
							_fruit2._line1.gameObject.SetActive(true);
						});
					});
				});
			}
			else if(_fruitCutCount == 2)
			{
				transform.DOMove(new Vector3(_line2.position.x-1, _line2.position.y, _line2.position.z), 0.5f)
				.OnComplete(()=>{
					transform.gameObject.GetComponent<SpriteRenderer>().sortingOrder = _knifeSortingOrder;
					transform.DOMoveY(transform.position.y-1.5f, 1.0f).OnComplete(()=>{						
						_knifeSortingOrder = transform.gameObject.GetComponent<SpriteRenderer>().sortingOrder;
						transform.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 20;
						transform.DOMove(_pos.position, 1.0f).OnComplete(()=>{
							_drag.enabled = true;
							_fruit3._line1.gameObject.SetActive(true);
						});
					});
				});
			}
			else if(_fruitCutCount == 3)
			{
				transform.DOMove(new Vector3(_line3.position.x-1, _line3.position.y, _line3.position.z), 0.5f)
				.OnComplete(()=>{
					transform.gameObject.GetComponent<SpriteRenderer>().sortingOrder = _knifeSortingOrder;
					transform.DOMoveY(transform.position.y-1.5f, 1.0f).OnComplete(()=>{						
						_knifeSortingOrder = transform.gameObject.GetComponent<SpriteRenderer>().sortingOrder;
						transform.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 20;
						// After the last cut the knife moves to x = 10 instead of returning, and
						// its saved order is put back.
						transform.DOMoveX(10f, 1.0f).OnComplete(() =>{
							transform.gameObject.GetComponent<SpriteRenderer>().sortingOrder = _knifeSortingOrder;
							_drag.enabled = true;
						});
					});
				});
			}
		}
		if(fType == Fruit.FruitType.Three)
		{
			if(_fruitCutCount == 1)
			{
				// Three cuts take x from the lineThree markers but y and z from the One lines.
				transform.DOMove(new Vector3(_lineThree1.position.x-1, _line1.position.y, _line1.position.z), 0.5f)
				.OnComplete(()=>{
					transform.gameObject.GetComponent<SpriteRenderer>().sortingOrder = _knifeSortingOrder;
					SpriteRenderer renderer = transform.gameObject.GetComponent<SpriteRenderer>();
					renderer.sortingOrder = renderer.sortingOrder-2;
					transform.DOMoveY(transform.position.y-1.5f, 1.0f).OnComplete(()=>{						
						// Saved with the +2 again, so every cut lowers from the same order.
						_knifeSortingOrder = transform.gameObject.GetComponent<SpriteRenderer>().sortingOrder+2;
						transform.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 20;
						transform.DOMove(_pos.position, 1.0f).OnComplete(()=>{
							_drag.enabled = true;
						});
					});
				});
			}
			else if(_fruitCutCount == 2)
			{
				transform.DOMove(new Vector3(_lineThree2.position.x-1, _line2.position.y, _line2.position.z), 0.5f)
				.OnComplete(()=>{
					transform.gameObject.GetComponent<SpriteRenderer>().sortingOrder = _knifeSortingOrder;
					SpriteRenderer renderer = transform.gameObject.GetComponent<SpriteRenderer>();
					renderer.sortingOrder = renderer.sortingOrder-2;
					transform.DOMoveY(transform.position.y-1.5f, 1.0f).OnComplete(()=>{						
						_knifeSortingOrder = transform.gameObject.GetComponent<SpriteRenderer>().sortingOrder+2;
						transform.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 20;
						transform.DOMove(_pos.position, 1.0f).OnComplete(()=>{
							_drag.enabled = true;
						});
					});
				});
			}
			else if(_fruitCutCount == 3)
			{
				transform.DOMove(new Vector3(_lineThree3.position.x-1, _line3.position.y, _line3.position.z), 0.5f)
				.OnComplete(()=>{
					transform.gameObject.GetComponent<SpriteRenderer>().sortingOrder = _knifeSortingOrder;
					SpriteRenderer renderer = transform.gameObject.GetComponent<SpriteRenderer>();
					renderer.sortingOrder = renderer.sortingOrder-2;
					transform.DOMoveY(transform.position.y-1.5f, 1.0f).OnComplete(()=>{						
						_knifeSortingOrder = transform.gameObject.GetComponent<SpriteRenderer>().sortingOrder+2;
						transform.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 20;
						transform.DOMoveX(10f, 1.0f).OnComplete(() =>{
							_drag.enabled = true;
						});
					});	
				});
			}
		}
	}
	void 	OntouchDown(SpriteDrag drag)
	{
	}
	void Update () 
	{

		
	}
}
