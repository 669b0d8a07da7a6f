/*
 * Lets the player pick a flower in one step of a choice flow. Start slides the choice bar into
 * place. Onclick either opens the mini store for a locked flower, or loads the chosen flower image
 * and grows it in. Other code reads flowerIndex and isFinished afterwards, and Show and hide
 * switch this view and its UI layer together.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ChooseFlowerView : MonoBehaviour
{
    private int _flowerIndex;

    public int flowerIndex
    {
        set { _flowerIndex = value; }
        get { return _flowerIndex; }
    }
    public Transform flower;
    public Transform scroll;
    public Transform scrollPos;
    public UnlockItem[] locker;
    public bool isFinished;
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
            // This grows from zero only because hide leaves the scale at zero, and the activeSelf
            // check stops repeated calls from restarting the tween.
            btnNext.transform.DOScale(Vector3.one, 0.5f);
        }
    }
    public void hide()
    {
        btnNext.gameObject.SetActive(false);
        btnNext.transform.localScale = Vector3.zero;
        gameObject.SetActive(false);
        UI.gameObject.SetActive(false);
    }
    public void Onclick(int flowerIndex)
    {
        // Flower indices are 1-based here, so flower 1 checks locker[0]; a null slot means that
        // flower needs no unlock.
        if (locker[flowerIndex - 1] != null && !UnlockManager.instance.GetUnlockItem(locker[flowerIndex - 1].id))
        {
            GameObject UI = GameObject.FindWithTag("UITag");
            CommonDef.GetInstance().ShowMiniStore(UI.transform, MiniStore.StoreType.decorate, locker[flowerIndex - 1].id, MiniStore.StoreType.store, null);
            return;
        }
        // Stops any running grow tween, so a quick second pick restarts cleanly from zero scale.
        flower.DOKill();
        
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button",1f,0f);
        // The int overload of Random.Range excludes its upper bound, so this picks one of six
        // voice lines, 0 through 5.
        AudioManager.Instance.PlaySoundEffect(CommonDef.GetInstance().getChoiceVoicePath(UnityEngine.Random.Range(0,6)), 1f, 0f);
        _flowerIndex = flowerIndex;
        flower.GetComponent<DynamicAsset>().url = "flower/flower" + flowerIndex + ".png";

        flower.localScale = new Vector3(0f, 0f, 0);
        flower.gameObject.SetActive(true);
        flower.DOScale(Vector3.one, 1f);
        isFinished = true;
    }
    void Start()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Selection bar move in",1f,0f);
        AudioManager.Instance.PlaySoundEffect("VO/Now, add 10-gram edible flower petals into the popsicle mold",1f,0f);
        scroll.DOMove(scrollPos.position, 1f);
    }
    
    void Update()
    {
        
    }
}
