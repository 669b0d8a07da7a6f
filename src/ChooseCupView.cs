/*
 * Lets the player pick a cup. OnChoosing first checks the cup's lock; if the cup is locked, it
 * opens the mini store for that id and returns without changing anything. Otherwise it hides the
 * previous cup's go button, plays a random choice voice, shows the chosen cup's button and marks
 * the step finished. Start slides the scroll list into place and plays a prompt when it arrives.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ChooseCupView : MonoBehaviour
{

    public int curCupIndex = 0;
    public bool isFinished = false;

    public GameObject[] gobuttons;
    public Transform Scroll;
    public Transform scrollPos;
    public UnlockItem[] locker;
    public Button btnNext;
    public Transform UI;
    public void Show()
    {
        this.gameObject.SetActive(true);
        UI.gameObject.SetActive(true);
    }
    public void ShowNextButton()
    {
        if (!btnNext.gameObject.activeSelf)
        {
            btnNext.gameObject.SetActive(true);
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
    /// <summary>
    /// A null locker entry means the cup needs no unlock. Random.Range(0, 6) with ints yields 0 to
    /// 5, choosing one of six voice paths.
    /// </summary>
    public void OnChoosing(int cupIndex)
    {
        if (locker[cupIndex] != null)
        {
            if (!UnlockManager.instance.GetUnlockItem(locker[cupIndex].id))
            {
                GameObject UIRoot = GameObject.FindWithTag("UITag");
                CommonDef.GetInstance().ShowMiniStore(UIRoot.transform, MiniStore.StoreType.decorate, locker[cupIndex].id, MiniStore.StoreType.store);
                return;
            }
        }
      
        if (gobuttons[curCupIndex] != null)
        {
            gobuttons[curCupIndex].SetActive(false);
        }
        AudioManager.Instance.PlaySoundEffect(CommonDef.GetInstance().getChoiceVoicePath(Random.Range(0, 6)), 1f, 0f);
        curCupIndex = cupIndex;
        gobuttons[cupIndex].SetActive(true);
        isFinished = true;
    }
    void Start()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out", 1f, 0f);
        Scroll.DOMove(scrollPos.position, 1f).OnComplete(() =>
        {
            AudioManager.Instance.PlaySoundEffect("VO/See all those fancy cups", 1f, 0f);
        });
    }


    void Update()
    {

    }
}
