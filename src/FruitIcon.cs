/*
 * Shows a fruit as a still picture of its slices. Init copies type and index from a FruitInfo and
 * loads sprites named "fruit/" + name + 1 to 4: four parts for Three-type, two for any other type.
 */
using UnityEngine;
using DG.Tweening;

public class FruitIcon : MonoBehaviour {

	public Fruit.FruitType _type;
	public Fruit.FruitIndex _index ;
	public Transform _part1;
	public Transform _part2;
	public Transform _part3;
	public Transform _part4;
	
	/// <summary>
	/// Unlike Fruit.Init, this touches no guide lines or cut state, so calling it again only swaps
	/// which fruit is shown.
	/// </summary>
	public void Init(FruitInfo finfo){
		_index = finfo._index;
		_type = finfo._type;
		if (_type == Fruit.FruitType.Three) {
			_part1.GetComponent<SpriteRenderer> ().sprite = Resources.Load ("fruit/" + finfo._fruitName + 1, typeof(Sprite)) as Sprite;
			_part2.GetComponent<SpriteRenderer> ().sprite = Resources.Load ("fruit/" + finfo._fruitName + 2, typeof(Sprite)) as Sprite;
			_part3.GetComponent<SpriteRenderer> ().sprite = Resources.Load ("fruit/" + finfo._fruitName + 3, typeof(Sprite)) as Sprite;
			_part4.GetComponent<SpriteRenderer> ().sprite = Resources.Load ("fruit/" + finfo._fruitName + 4, typeof(Sprite)) as Sprite;
		} else {
			_part1.GetComponent<SpriteRenderer> ().sprite = Resources.Load ("fruit/" + finfo._fruitName + 1, typeof(Sprite)) as Sprite;
			_part2.GetComponent<SpriteRenderer> ().sprite = Resources.Load ("fruit/" + finfo._fruitName + 2, typeof(Sprite)) as Sprite;
		}
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
