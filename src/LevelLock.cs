/*
 * Gates a map scene behind an unlock id. While the id is locked, it shows the lock UI and opens a
 * mini store for that id. Once UnlockManager reports the id unlocked, it shrinks itself away and
 * switches to the menu.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelLock : MonoBehaviour
{
    public Image img;
    public GameObject     goShowFood;
    public GameObject     ui;
    public GameObject     menu;
    public string id;
    /// <summary>
    /// 正在显示
    /// </summary>
    private bool m_isClicked = false;
    private BtnTouchAction action;

    private bool m_isUnLock = false;

    void Start()
    {
        if (UnlockManager.instance.GetMapSceneUnlockStatus(id))
        {
            if (goShowFood != null)
            {
                goShowFood.SetActive(true);
            }
            ui.SetActive(false);
            menu.SetActive(true);
            gameObject.SetActive(false);
            m_isUnLock = true;
        }
        else
        {
            ui.SetActive(true);
            menu.SetActive(false);
            // Invoke finds the method by name, so renaming ShowMiniStore silently stops this
            // one-second delayed popup.
            Invoke("ShowMiniStore", 1.0f);
        }
    }

    public void OnStartGame()
    {
        // Clicks are ignored until the pending ShowMiniStore clears this flag.
        if (m_isClicked)
        {
            return;
        }
        m_isClicked = true;
        Invoke("ShowMiniStore", 1.0f);
    }

    public void ShowMiniStore()
    {
        m_isClicked = false;
        CommonDef.GetInstance().ShowMiniStore(transform, MiniStore.StoreType.food, id, MiniStore.StoreType.store,
        () =>
        {
            // The game starts only if the id is unlocked by the time the store calls back.
            if(UnlockManager.instance.GetMapSceneUnlockStatus(id)) {
                StartGame();
            }
        });
    }

    private void StartGame()
    {
        m_isUnLock = true;
        transform.DOScale(0, 0.5f)
            .OnComplete(() =>
            {
                if (goShowFood != null)
                {
                    goShowFood.SetActive(true);
                }
                ui.SetActive(false);
                menu.SetActive(true);
                gameObject.SetActive(false);
            });
    }

    private void Update()
    {
        // Polling every frame also catches unlocks made elsewhere, and the flag stops StartGame
        // from repeating.
        if (UnlockManager.instance.GetMapSceneUnlockStatus(id) && !m_isUnLock)
        {
            m_isUnLock = true;
            StartGame();
        }
    }
}
