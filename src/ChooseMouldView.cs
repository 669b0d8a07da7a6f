/*
 * Runs the mould-choice step and hands off to the fruit step. OnClick picks a mould, or opens the
 * store for a locked tool, and shows only that mould's check mark. MakeSure moves the chosen mould
 * to mouldPos, moves the rest away, and plays a particle burst. Update waits for that burst to
 * stop, then shows fruitView, passes it mouldIndex and hides this view, so MakeSure must run after
 * a pick.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ChooseMouldView : MonoBehaviour
{
    public Transform scroll;

    public Transform[] okBtns;

    public Transform[] moulds;

    public Transform mouldPos;

    public int mouldIndex;
    public ParticleSystem ps;

    public ChooseFruitView fruitView;
    public Transform scrollPos;

    public UnlockItem[] locker;
    
    private bool _isPsPlaying;
    /// <summary>
    /// Starts true, so this step counts as finished before any click, with mouldIndex at its
    /// default of 0.
    /// </summary>
    public bool isFinished = true;
    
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
    private static TweenCallback pk;
    public void MakeSure()
    {
        btnNext.gameObject.SetActive(false);
        btnNext.transform.localScale = Vector3.zero;
        // Handles exactly three moulds, so moulds must hold at least three entries.
        for (int i = 0; i < 3; i++)
        {
            Transform mould = moulds[i];
            if (i == mouldIndex)
            {
                mould.DOMove(mouldPos.position, 1f)
                    .OnComplete(delegate()
                    {
                        ps.Play();
                        // Update watches this flag to learn when the burst has ended.
                        _isPsPlaying = true;
                    });
            }
            else
            {
                // Each mould that was not chosen moves to world x = 10 over one second.
                mould.DOMoveX(10, 1f);
            }
        }
        
    }
    public void OnClick(int index)
    {
        // Moulds use the tool unlock list rather than the item list used for foods, with a 0-based
        // index.
        if (locker[index] != null && !UnlockManager.instance.GetToolUnlockItem(locker[index].id))
        {
            GameObject UI = GameObject.FindWithTag("UITag");
            CommonDef.GetInstance().ShowMiniStore(UI.transform, MiniStore.StoreType.decorate, locker[index].id, MiniStore.StoreType.store, null);
            return;
        }
        
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button",1f,0f);
        AudioManager.Instance.PlaySoundEffect(CommonDef.GetInstance().getChoiceVoicePath(UnityEngine.Random.Range(0,6)), 1f, 0f);
        mouldIndex = index;
        // Hides every mark before showing the picked one, so exactly one mark is visible.
        foreach (Transform okBtn in okBtns)
        {
            okBtn.gameObject.SetActive(false);
        }
        okBtns[index].gameObject.SetActive(true);
        isFinished = true;
    }
    void Start()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out",1f,0f);
        AudioManager.Instance.PlaySoundEffect("VO/Wow. So many popsicle molds",1f,0f);
        scroll.DOMove(scrollPos.position, 1f)
            .OnComplete(delegate ()
            {
                
            });
    }

    void Update()
    {
        if (_isPsPlaying)
        {
            if (!ps.isPlaying)
            {
                // The flag is cleared first, so the handoff runs only once.
                _isPsPlaying = false;
                fruitView.Show();
                // Show comes before Init because Init starts a coroutine, and StartCoroutine
                // cannot run on an inactive object.
                fruitView.Init(mouldIndex);
                hide();
            }
        }
    }
}
