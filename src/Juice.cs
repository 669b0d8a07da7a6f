/*
 * Handles one selectable juice. A tap tips its bottle over the cup through a chain of tweens, then
 * Update animates the falling stream and fills the cup image until it is full. OnClick writes
 * Controller.chooseIndex before animating, and Update sets Controller.isFinished when the fill
 * reaches 1. Items carrying an UnlockItem that isn't unlocked open the mini store instead of
 * pouring. Whether the cup uses RainbowIce sprites or a streamed juiceincup image depends on
 * whether the controller has a fruitModel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Juice : MonoBehaviour
{
    public Transform transformJuice;
    public GameObject goMask;

    /// <summary>
    /// Turns on only at the end of OnClick's tween chain and off when the cup is full.
    /// </summary>
    bool isFillingJuice;
    /// <summary>
    /// Frame counter that drives the flicker between the two stream images.
    /// </summary>
    int drawTemp;
    
    public int Index;
    public Image imgJuice;
    public Image imgJuiceMask;
    public Image imgFallingJuice;

    public bool isFinished;
    public JuiceController Controller;
    public Transform pos;

    public void OnClick()
    {
        // A poured juice ignores further taps, so its pouring sound cannot start again.
        if(isFinished) return;
        // A locked item returns before touching the controller, so no choice is recorded.
        UnlockItem unlockItem = gameObject.GetComponent<UnlockItem>();
        if(unlockItem != null && !UnlockManager.instance.GetUnlockItem(unlockItem.id)){
            CommonDef.GetInstance().ShowMiniStore(GameObject.FindGameObjectWithTag("UITag").transform, MiniStore.StoreType.decorate, unlockItem.id, MiniStore.StoreType.store , null);
            return;
        }

        Controller.chooseIndex = Index;
        goMask.SetActive(true);
        // Moving the bottle to the last sibling draws it above the other UI while it pours.
        transformJuice.SetAsLastSibling();
        transformJuice.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("Sounds/loading_1", 1.0f, 0.0f);
        AudioManager.Instance.PlaySoundEffect(CommonDef.GetInstance().getChoiceVoicePath(Random.Range(0, 8)), 1.0f, 0.0f);
        // Tween chain: scale up for 1 s, move to pos for 0.5 s, then tilt 70 degrees over 2 s. The
        // stream texture loads after that, so pouring starts about 3.5 s after the tap plus the
        // load time.
        transformJuice.DOScale(new Vector3(1.3f, 1.3f, 1f), 1f).OnComplete(()=>{
            transformJuice.DOMove(pos.position, 0.5f).OnComplete(()=>{
                transformJuice.DOLocalRotate(new Vector3(0f, 0f, 70f), 2f).OnComplete(()=>{
					StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "fall/" + Index + ".png", imgFallingJuice,()=>{
                        imgFallingJuice.gameObject.SetActive(true);
                        // The stream widens along X over 0.5 s before any filling begins.
                        imgFallingJuice.transform.DOScaleX(1f, 0.5f).OnComplete(()=>{
                            AudioManager.Instance.PlayMusic("Sounds/Pouring juice",1.0f,true,false);
                            isFillingJuice = true;
                            if(Controller.fruitModel != null)
                            {
                                imgJuice.overrideSprite = Resources.Load("RainbowIce/" + Index + ".0", typeof(Sprite)) as Sprite;
                                if(imgJuiceMask != null)
                                   imgJuiceMask.overrideSprite = Resources.Load("RainbowIce/" + Index + ".1", typeof(Sprite)) as Sprite;
                            }
                            else
                            {
                                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,"juiceincup/"+Index + ".0.png",  imgJuice, ()=>{
                                    imgJuice.gameObject.SetActive(true);
                                }));
                            }
                        });
					}));
                });
            });
        });
    }


	// Use this for initialization
	void Start () {
        isFinished = false;

        drawTemp = 0;
        isFillingJuice = false;
        // The cup starts empty so that Update's fill runs from 0 to 1.
        imgJuice.fillAmount = 0.0f;
	}

	// Update is called once per frame
	void Update () {
		if(isFillingJuice)
        {
            drawTemp++;
            // With the counter modulo 40, values 19 to 39 show fall/N.png and values 0 to 18 show
            // fall/N-1.png, alternating the two stream images. A load coroutine is started on
            // every frame.
            if(drawTemp%40>=19)
            {
            	StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "fall/" + Index + ".png", imgFallingJuice));
            }
            else
            {
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "fall/" + Index +"-1" + ".png", imgFallingJuice));
            }

            // Fills at 0.5 per second, so an empty cup takes about two seconds to fill.
            imgJuice.fillAmount += Time.deltaTime * 0.5f;
            if (imgJuiceMask != null)
                imgJuiceMask.fillAmount = imgJuice.fillAmount;

            // The fill is clamped to exactly 1 and the finish runs once, guarded by isFinished.
            if(imgJuice.fillAmount >= 1.0f && !isFinished)
            {
                imgJuice.fillAmount = 1.0f;
                if(imgJuiceMask != null)
                    imgJuiceMask.fillAmount = 1.0f;
                isFillingJuice = false;
                imgFallingJuice.gameObject.SetActive(false);
                isFinished = true;
                Controller.isFinished = true;
                // Slides the bottle off to world x 20 once the pour is done.
                transformJuice.DOMoveX(20.0f, 0.5f);
                AudioManager.Instance.StopMusicByPath("Sounds/Pouring juice");
            }
        }
	}
}
