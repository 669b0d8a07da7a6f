/*
 * Runs the fruit-choice step. Init is called once a mould is chosen: it loads that mould's image,
 * then tweens the mould, the chopping board and the choice bar into view. OnFruitClick opens the
 * mini store for a locked fruit; otherwise it records _fruitIndex, plays particles, shows the
 * fruit icon and sets isFinished for the caller to read.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ChooseFruitView : MonoBehaviour
{
    public int _fruitIndex;
    public ParticleSystem ps;
    public bool isFinished;
    public Image fruit;
    public Image mouldDown;
    public Transform mould;
    public Transform mouldPos;
    
    public Transform choppingBoard;
    public Transform choppingBoardPos;
    public Transform scroll;

    public UnlockItem[] locker;
    
    public Button btnNext;
    public Transform UI;
    
    public void Show()
    {
        gameObject.SetActive(true);
        UI.gameObject.SetActive(true);
    }
    public void ShowNextButton()
    {
        if (!btnNext.gameObject.activeSelf)
        {
            btnNext.gameObject.SetActive(true);
            btnNext.transform.DOScale(Vector3.one,0.5f);
        }
    }
    public void hide()
    {
        btnNext.gameObject.SetActive(false);
        btnNext.transform.localScale = Vector3.zero;
        gameObject.SetActive(false);
        UI.gameObject.SetActive(false);
    }

    
    public void OnFruitClick(int fruitIndex)
    {

        // Unlike the flower and gummy views, the fruit index is used as-is here, so fruit 0 checks
        // locker[0].
        if (locker[fruitIndex] != null && !UnlockManager.instance.GetUnlockItem(locker[fruitIndex].id))
        {
            GameObject UI = GameObject.FindWithTag("UITag");
            CommonDef.GetInstance().ShowMiniStore(UI.transform, MiniStore.StoreType.decorate, locker[fruitIndex].id, MiniStore.StoreType.store, null);
            return;
        }
        _fruitIndex = fruitIndex;
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button",1f,0f);
        AudioManager.Instance.PlaySoundEffect(CommonDef.GetInstance().getChoiceVoicePath(UnityEngine.Random.Range(0,6)), 1f, 0f);
        ps.Play();
        isFinished = true;
        string iconPath = CommonDef.GetInstance().getFruitIconPathByIndex(_fruitIndex);
        // The sprite name comes from CommonDef by index and is loaded from Resources;
        // SetNativeSize then sizes the image to fit that sprite.
        fruit.overrideSprite = Resources.Load("fruit/FruitForRainbow/"+iconPath,typeof(Sprite)) as Sprite;
        fruit.SetNativeSize();
        
        fruit.gameObject.SetActive(true);
    }

    public void Init(int mouldIndex)
    {
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,
            "mould/model" + mouldIndex + ".png", mouldDown, null));
        
        AudioManager.Instance.PlaySoundEffect("Sounds/Selection bar move in",1f,1f);
        AudioManager.Instance.PlaySoundEffect("VO/Let's cut some fruits first",1f,1f);
        // The mould moves from 0s to 1s, and the board and bar both start at 1s, so the whole
        // sequence takes 2s.
        Sequence sequence = DOTween.Sequence();

        sequence.Insert(0f, mould.DOMove(mouldPos.position, 1f));
        sequence.Insert(1f, choppingBoard.DOMove(choppingBoardPos.position, 1f));
        sequence.Insert(1f, scroll.DOMoveY(-3f, 1f))
        .OnComplete(delegate()
        {
            // Once the bar has arrived, it jumps to its right end (normalized 1) and scrolls back
            // to the left end (0) over half a second, so every item passes by once.
            ScrollRect scrollRect = scroll.GetComponent<ScrollRect>();
            scrollRect.horizontalNormalizedPosition = 1f;
            scrollRect.DOHorizontalNormalizedPos(0f,0.5f);
        });
    }
    void Start()
    {
    }
    
    void Update()
    {
        
    }
}
