/*
 * Shows a fruit picture built from up to six UI images. Init hides all six, then loads sprites
 * from fruit/FruitForRainbow using a path and a layout type that CommonDef gives for the fruit
 * index, and shows only the images that layout uses.
 */
using UnityEngine;
using UnityEngine.UI;

public class FruitModelForUI : MonoBehaviour {

    public Image[] fruits;
    private int _fruitIndex = -1;

	void Start () {
	
	}
	
	void Update () {
	
	}

    /// <summary>
    /// Needs fruits to hold at least six images. Type 0 fills all six, type 1 the first three and
    /// type 2 the first four; any other type leaves all six hidden.
    /// </summary>
    public void Init(int fruitIndex) {
        _fruitIndex = fruitIndex;
        int type = CommonDef.GetInstance().getFruitForRainbowType(fruitIndex);
        string fruitModelPath = CommonDef.GetInstance().getFruitForRainbowPath(fruitIndex);

        for (int i = 0; i < 6; i++) {
            fruits[i].gameObject.SetActive(false);
        }

        if (type == 0) {
            // i is always even, so images 0, 2 and 4 get the sprite ending in 0, and images 1, 3
            // and 5 get the one ending in 1.
            for (int i = 0; i < 6; i+=2) {
                this.fruits[i].overrideSprite = Resources.Load("fruit/FruitForRainbow/" + fruitModelPath + (i%2), typeof(Sprite)) as Sprite;
                this.fruits[i + 1].overrideSprite = Resources.Load("fruit/FruitForRainbow/" + fruitModelPath + ((i + 1) %2), typeof(Sprite)) as Sprite;

                this.fruits[i].SetNativeSize();
                this.fruits[i + 1].SetNativeSize();
                this.fruits[i].gameObject.SetActive(true);
                this.fruits[i + 1].gameObject.SetActive(true);
            }

            
        } else if (type == 1) {
            for (int i = 0; i < 3; i++) {
                this.fruits[i].overrideSprite = Resources.Load("fruit/FruitForRainbow/" + fruitModelPath + i, typeof(Sprite)) as Sprite;
                this.fruits[i].SetNativeSize();
                this.fruits[i].gameObject.SetActive(true);
            }
        } else if (type == 2) {
            for (int i = 0; i < 4; i++) {
                this.fruits[i].overrideSprite = Resources.Load("fruit/FruitForRainbow/" + fruitModelPath + i, typeof(Sprite)) as Sprite;
                this.fruits[i].SetNativeSize();
                this.fruits[i].gameObject.SetActive(true);
            }
        }
    }

}
