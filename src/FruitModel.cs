/*
 * Fills six UI Image slots with a fruit's slice sprites, using the FruitInfo that CommonDef
 * returns for the fruit. A One-type fruit shows all six slots as three pairs of its two halves. A
 * Three-type fruit shows its four parts in slots 1 to 4 and hides slots 5 and 6.
 */
using UnityEngine;
using UnityEngine.UI;

public class FruitModel : MonoBehaviour {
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
		// The lookup key is the enum's int value, e.g. lemon is 6.
		FruitInfo finfo = CommonDef.GetInstance ().getFruitInfoByIndex(((int)_fruitIndex));
		if(finfo._type == Fruit.FruitType.One){
			fruit1.gameObject.SetActive(true);
			fruit2.gameObject.SetActive(true);
			fruit3.gameObject.SetActive(true);
			fruit4.gameObject.SetActive(true);
			fruit5.gameObject.SetActive(true);
			fruit6.gameObject.SetActive(true);
			// overrideSprite changes what the Image draws without replacing its sprite field; for
			// "lime" the slots alternate "fruit/lime1" and "fruit/lime2".
			fruit1.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("fruit/"+finfo._fruitName+"1",typeof(Sprite)) as Sprite;
			fruit2.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("fruit/"+finfo._fruitName+"2",typeof(Sprite)) as Sprite;
			fruit3.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("fruit/"+finfo._fruitName+"1",typeof(Sprite)) as Sprite;
			fruit4.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("fruit/"+finfo._fruitName+"2",typeof(Sprite)) as Sprite;
			fruit5.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("fruit/"+finfo._fruitName+"1",typeof(Sprite)) as Sprite;
			fruit6.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("fruit/"+finfo._fruitName+"2",typeof(Sprite)) as Sprite;
		}else if(finfo._type == Fruit.FruitType.Three){
			fruit1.gameObject.SetActive(true);
			fruit2.gameObject.SetActive(true);
			fruit3.gameObject.SetActive(true);
			fruit4.gameObject.SetActive(true);
			// Slots 5 and 6 are hidden because a Three-type fruit has only four parts to fill.
			fruit5.gameObject.SetActive(false);
			fruit6.gameObject.SetActive(false);
			fruit1.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("fruit/"+finfo._fruitName+"1",typeof(Sprite)) as Sprite;
			fruit2.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("fruit/"+finfo._fruitName+"2",typeof(Sprite)) as Sprite;
			fruit3.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("fruit/"+finfo._fruitName+"3",typeof(Sprite)) as Sprite;
			fruit4.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("fruit/"+finfo._fruitName+"4",typeof(Sprite)) as Sprite;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
