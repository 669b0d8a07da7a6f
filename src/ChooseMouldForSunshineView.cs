/*
 * Runs a mould-picking screen. Start slides the Scrollbar into place and plays a voice line when
 * it arrives. OnMouldClick either opens a mini store for a locked mould or records the chosen
 * index and sets isFinished. OnNextStep then moves the chosen mould to the centre and slides the
 * Scrollbar away. hide shrinks the next button to zero, so a later ShowNextButton call grows it
 * back from nothing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChooseMouldForSunshineView : MonoBehaviour {

    public Transform[] btnOK;
    public GameObject[] goMould;
    public int mouldIndex = 0;
    public Button btnNext;
    public Transform UI;
    public bool isFinished = false;
    public Transform Scrollbar;
    public Transform center;
    public Transform scrollPos;
    public UnlockItem[] locker;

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

    public void OnMouldClick(int index)
    {
        // A null locker entry means the mould needs no unlock check; otherwise the click only
        // selects if the item with that id is unlocked.
        if (locker[index] != null)
        {
            if (!UnlockManager.instance.GetUnlockItem(locker[index].id))
            {
                GameObject uiRoot = GameObject.FindWithTag("UITag");
                CommonDef.GetInstance().ShowMiniStore(uiRoot.transform, MiniStore.StoreType.decorate, locker[index].id, MiniStore.StoreType.store, null);
                return;
            }
        }

        // Hides every check mark and then shows only the clicked one, so exactly one mould appears
        // selected.
        foreach (Transform checkBox in btnOK)
        {
            checkBox.gameObject.SetActive(false);
        }
        btnOK[index].gameObject.SetActive(true);
        mouldIndex = index;
        AudioManager.Instance.PlaySoundEffect("Sounds/Soda cup");
        // With int arguments, Random.Range excludes the upper bound, so this picks one of the
        // voice paths for 0 to 5.
        AudioManager.Instance.PlaySoundEffect(CommonDef.GetInstance().getChoiceVoicePath(UnityEngine.Random.Range(0, 6)));
        isFinished = true;
    }

    public Tweener OnNextStep()
    {
        // SetParent keeps the world position by default, so the mould starts its move from where
        // it currently appears.
        goMould[mouldIndex].transform.SetParent(transform);
        goMould[mouldIndex].transform.SetAsLastSibling();
        goMould[mouldIndex].transform.DOMove(center.position, 1f);
        // Both tweens last 1 second; only the Scrollbar tween is returned, so callers can chain on
        // it.
        return Scrollbar.DOMoveX(10f, 1f);
    }

    void Start()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Slide the sight");
        Scrollbar.DOMove(scrollPos.position, 1f).OnComplete(() =>
        {
            AudioManager.Instance.PlaySoundEffect("VO/Wow! The ice lolly molds are so lovely");

        });
    }

    // Update is called once per frame
    void Update()
    {

    }
}
