/*
 * Does the same job as FruitModel, but for scene objects drawn with SpriteRenderer rather than UI
 * Images. It looks up the FruitInfo through CommonDef by the enum's int value. A One-type fruit
 * fills six slots by repeating its two halves, and a Three-type fruit fills four slots and hides
 * the last two.
 */
using UnityEngine;
using UnityEngine.UI;

public class FruitModelForSprite : MonoBehaviour {
	public Transform fruit1;
	public Transform fruit2;
	public Transform fruit3;
	public Transform fruit4;
	public Transform fruit5;
	public Transform fruit6;
	private Fruit.FruitIndex _fruitIndex;
	// Use this for initialization
	void Start () {
		
	}
	
	public void Init(Fruit.FruitIndex fruitIndex){
		_fruitIndex = fruitIndex;
		// The enum is cast to int for the lookup, e.g. banana becomes 10.
		FruitInfo finfo = CommonDef.GetInstance().getFruitInfoByIndex(((int)_fruitIndex));
		if(finfo._type == Fruit.FruitType.One){
			fruit1.gameObject.SetActive(true);
			fruit2.gameObject.SetActive(true);
			fruit3.gameObject.SetActive(true);
			fruit4.gameObject.SetActive(true);
			fruit5.gameObject.SetActive(true);
			fruit6.gameObject.SetActive(true);
			// Setting sprite replaces what the renderer draws; for "grape" the slots alternate
			// "fruit/grape1" and "fruit/grape2".
			fruit1.gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load("fruit/"+finfo._fruitName+"1",typeof(Sprite)) as Sprite;
			fruit2.gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load("fruit/"+finfo._fruitName+"2",typeof(Sprite)) as Sprite;
			fruit3.gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load("fruit/"+finfo._fruitName+"1",typeof(Sprite)) as Sprite;
			fruit4.gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load("fruit/"+finfo._fruitName+"2",typeof(Sprite)) as Sprite;
			fruit5.gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load("fruit/"+finfo._fruitName+"1",typeof(Sprite)) as Sprite;
			fruit6.gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load("fruit/"+finfo._fruitName+"2",typeof(Sprite)) as Sprite;
		}else if(finfo._type == Fruit.FruitType.Three){
			fruit1.gameObject.SetActive(true);
			fruit2.gameObject.SetActive(true);
			fruit3.gameObject.SetActive(true);
			fruit4.gameObject.SetActive(true);
			// Slots 5 and 6 are switched off because a Three-type fruit has only four parts.
			fruit5.gameObject.SetActive(false);
			fruit6.gameObject.SetActive(false);
			fruit1.gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load("fruit/"+finfo._fruitName+"1",typeof(Sprite)) as Sprite;
			fruit2.gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load("fruit/"+finfo._fruitName+"2",typeof(Sprite)) as Sprite;
			fruit3.gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load("fruit/"+finfo._fruitName+"3",typeof(Sprite)) as Sprite;
			fruit4.gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load("fruit/"+finfo._fruitName+"4",typeof(Sprite)) as Sprite;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
