/*
 * Fills a mould's fruit slots with sprites chosen through CommonDef for a fruit index, then later
 * fades them in. Init hides all six slots, then fills them by type: type 0 fills six slots
 * alternating two images, type 1 fills three and type 2 fills four. ShowFruit tweens the colour of
 * the same slots to opaque white over one second.
 */
using DG.Tweening;
using UnityEngine;

public class mouldwithFruit : MonoBehaviour
{
    public SpriteRenderer[] fruits;
    /// <summary>
    /// -1 means Init has not run, and ShowFruit returns early in that case.
    /// </summary>
    private int _fruitIndex = -1;
    
    public void Init(int fruitIndex){
        _fruitIndex = fruitIndex;
        int type = CommonDef.GetInstance().getFruitForRainbowType(fruitIndex);
        string path=CommonDef.GetInstance().getFruitForRainbowPath(fruitIndex);
        // All six slots are hidden first, so fruits needs at least six entries, and a type other
        // than 0, 1 or 2 leaves the mould empty.
        for(int i=0;i<6;i++){
            fruits[i].gameObject.SetActive(false);
        }
        if(type==0){
            for(int i=0;i<6;i+=2){
                // i is even, so i%2 is 0 and (i+1)%2 is 1: slots 0, 2 and 4 get image 0 of the
                // path, and slots 1, 3 and 5 get image 1.
                fruits[i].sprite = Resources.Load("fruit/FruitForRainbow/"+path+(i%2).ToString(), typeof(Sprite)) as Sprite;
                fruits[i+1].sprite = Resources.Load("fruit/FruitForRainbow/"+path+((i+1)%2).ToString(), typeof(Sprite)) as Sprite;
                fruits[i].gameObject.SetActive(true);
                fruits[i+1].gameObject.SetActive(true);
            }
        }else if(type == 1){
            for(int i=0;i<3;i++){
                fruits[i].sprite = Resources.Load("fruit/FruitForRainbow/"+path+i.ToString(), typeof(Sprite)) as Sprite;
                fruits[i].gameObject.SetActive(true);
            }
        }else if(type == 2){
            for(int i=0;i<4;i++){
                fruits[i].sprite = Resources.Load("fruit/FruitForRainbow/"+path+i.ToString(), typeof(Sprite)) as Sprite;
                fruits[i].gameObject.SetActive(true);
            }
        }
    }
    
    public void ShowFruit(){
        if(_fruitIndex == -1){
            return;
        }
        // The type is looked up again from the stored index, so the slots faded here match those
        // Init filled.
        int type = CommonDef.GetInstance().getFruitForRainbowType(_fruitIndex);
        if(type==0){
            for(int i=0;i<6;i+=2){
                fruits[i].DOColor(new Color(1, 1, 1, 1), 1f);
                fruits[i+1].DOColor(new Color(1, 1, 1, 1), 1f);
            }
        }else if(type == 1){
            for(int i=0;i<3;i++){
                fruits[i].DOColor(new Color(1, 1, 1, 1), 1f);
            }
        }else if(type == 2){
            for(int i=0;i<4;i++){
                fruits[i].DOColor(new Color(1, 1, 1, 1), 1f);
            }
        }
    }
    
	void Start () {

	}
	
	void Update () {

	}
}
