/*
 * Popup panel for in-app purchases and rewarded-ad unlocks. Start subscribes to PluginManager
 * purchase events and scales the panel in, and closeClick is ignored until that tween finishes.
 * Purchase buttons check UnlockManager flags before calling PurchaseById, and the purchase and
 * restore callbacks record the matching unlock and then close the panel. The video button
 * subscribes to ad events only when an ad starts, and a reward unlocks the item given to Init,
 * saved according to its type. Closing scales the panel out, invokes showEnd, removes the purchase
 * listeners and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class MiniStore : MonoBehaviour {

    /// <summary>
    /// The values are also indexes into goButton, so Init(noads, ...) enables goButton[3]; goButton
    /// needs at least four entries.
    /// </summary>
    public enum StoreType { food, decorate, store, noads}
    public Transform bg;
    public GameObject[] goButton;

    public Action showEnd;

    private string m_itemId;
    private float m_Vol;
    private StoreType m_type;

    /// <summary>
    /// Starts true so closeClick is ignored while the opening tween runs. It is set false when that
    /// tween completes, and set true again at the start of a close so that a second close request
    /// is ignored.
    /// </summary>
    bool isClick = true;
    /// <summary>
    /// Must run before the video button is used: OnClickVideo returns at once while m_itemId is
    /// null or empty, and OnUnlocked uses m_type to choose how the item is saved. Init only enables
    /// the button for this type and does not hide the others.
    /// </summary>
    public void Init(StoreType type,string id)
    {
        m_type = type;
        goButton[(int)type].SetActive(true);
        m_itemId = id;
    }
    public void InitForStore()
    {

    }

    // Use this for initialization
    void Start () {

        AddIapListener();
        bg.localScale = Vector3.zero;
        bg.DOScale(1, 0.7f).SetEase(Ease.OutBack).SetId(gameObject).OnComplete(() => {

            isClick = false;

        });
        
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Buys the all_level product, not a single item. Owners of the full version or of all levels
    /// get a dialog instead of a purchase.
    /// </summary>
    public void OnClickGetFood()
    {
        if (!this.enabled)
            return;

        // In the editor the purchase buttons return without sound or purchase.
        if (Application.isEditor)
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        if (UnlockManager.instance.GetUnlockFullVersion())
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            return;
        }
        if (UnlockManager.instance.GetUnlockAllLevel())
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
            return;
        }
        PluginManager.Instance.PurchaseById(UnlockManager.all_level);
    }
    public void OnClickGetFullVersion()
    {
        if (!this.enabled)
            return;

        if (Application.isEditor)
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        if (UnlockManager.instance.GetUnlockFullVersion())
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            return;
        }
        PluginManager.Instance.PurchaseById(UnlockManager.full_version);
    }
    public void OnClickGetDecorate()
    {
        if (!this.enabled)
            return;

        if (Application.isEditor)
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        if (UnlockManager.instance.GetUnlockFullVersion())
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            return;
        }
        if (UnlockManager.instance.GetUnlockAllContent())
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
            return;
        }
        PluginManager.Instance.PurchaseById(UnlockManager.all_content);
    }
    //播放广告解锁vip
    public void OnClickVideo()
    {
        if (!this.enabled || string.IsNullOrEmpty(m_itemId))
            return;

        // In the editor the reward is granted at once, without showing an ad.
        if (Application.isEditor)
        {
            OnUnlocked();
            return;
        }
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");

        // Listeners are added only when this call reports true. They are removed again by the
        // reward callback or by the removal of a reward-type ad.
        if (PluginManager.Instance.ShowRewardAdOrShowCrossIfRewardNotReady())
        {
            PluginManager.Instance.OnAdsRewardHandler += OnAdsRewardHandler;
            PluginManager.Instance.OnAdsRemoveHandler += OnAdsRemovedHandler;
        }

    }
    public void OnClickGetNoAds()
    {
        if (!this.enabled)
            return;

        // In the editor, no-ads is granted directly without the purchase flow.
        if (Application.isEditor)
        {
            UnlockNoAds();
            return;
        }
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        if (UnlockManager.instance.GetUnlockFullVersion())
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            return;
        }
        if (PluginManager.Instance.IsAdRemovedByIAP)
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
            return;
        }
        PluginManager.Instance.PurchaseById(UnlockManager.no_ads);
    }


    /// <summary>
    /// Unlike the purchase buttons, this is not skipped in the editor; results arrive through
    /// OnRestoreQuerySuccess.
    /// </summary>
    public void OnClickRestore()
    {
        if (!this.enabled)
            return;
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        if (UnlockManager.instance.GetUnlockFullVersion())
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            return;
        }
        PluginManager.Instance.RestoreAllPurchases();
    }





    /// <summary>
    /// The arguments are not read, so any reward callback, even one with isSkipped true, unlocks
    /// the item.
    /// </summary>
    void OnAdsRewardHandler(string itemName, int amount, bool isSkipped)
    {
        RemoveAllVideoListeners();
        OnUnlocked();
    }

    /// <summary>
    /// Removal of an ad of any other type leaves both ad listeners subscribed.
    /// </summary>
    private void OnAdsRemovedHandler(AdType adType)
    {
        if (adType == AdType.kAdTyperReward)
        {
            RemoveAllVideoListeners();
        }
    }

    /// <summary>
    /// Only the decorate and food types save anything; store and noads only close the panel.
    /// </summary>
    void OnUnlocked()
    {
        if(m_type== StoreType.decorate)
           UnlockManager.instance.SetUnlockItem(m_itemId);
        else if (m_type == StoreType.food)
            UnlockManager.instance.SaveMapSceneUnlocked(m_itemId);

        closeClick();
    }

    void RemoveAllVideoListeners()
    {
        PluginManager.Instance.OnAdsRewardHandler -= OnAdsRewardHandler;
        PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemovedHandler;
    }
    /// <summary>
    /// Opens the store under this panel's root transform, then closes this panel. If the opening
    /// tween has not finished, closeClick returns early and this panel stays open.
    /// </summary>
    public void OnClickStore()
    {
        CommonDef.GetInstance().ShowStore(this.transform.root);
        closeClick();
    }
    public void closeClick()
    {
        if (isClick)
            return;
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        isClick = true;
        // SetId(gameObject) tags this tween, and the opening one, with this object, so
        // DOTween.Kill(gameObject) stops any tween carrying that id before the object is
        // destroyed.
        bg.DOScale(0, 0.7f).SetEase(Ease.InBack).SetId(gameObject).OnComplete(()=>
        {
            DOTween.Kill(gameObject);
            if (showEnd != null)
                showEnd();

            // Called directly so the purchase listeners are removed before Destroy; Unity calls
            // OnDestroy again when the object is actually destroyed.
            OnDestroy();
            Destroy(gameObject);
        });
    }

    #region iap callback

    /// <summary>
    /// Called from Start and undone by RemoveIapListener in OnDestroy.
    /// </summary>
    private void AddIapListener()
    {
        PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSuccess;
        PluginManager.Instance.OnRestoreQuerySuccessEvent += OnRestoreQuerySuccess;
        PluginManager.Instance.OnStartIapEvent += OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent += OnProductRequestEnd;
    }

    private void RemoveIapListener()
    {
        PluginManager.Instance.OnPurchaseSuccessEvent -= OnPurchaseSuccess;
        PluginManager.Instance.OnRestoreQuerySuccessEvent -= OnRestoreQuerySuccess;
        PluginManager.Instance.OnStartIapEvent -= OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent -= OnProductRequestEnd;
    }

    /// <summary>
    /// Records the unlock for each of the four known ids. An unknown id unlocks nothing, but the
    /// panel still closes.
    /// </summary>
    private void OnPurchaseSuccess(string iapId)
    {
        if (iapId.Equals(UnlockManager.full_version))
        {
            UnlockedFullVersion();
        }
        else if (iapId.Equals(UnlockManager.all_content))
        {
            UnlockAllContent();
        }
        else if (iapId.Equals(UnlockManager.all_level))
        {
            UnlockAllLevel();
        }else if (iapId.Equals(UnlockManager.no_ads))
        {
            UnlockNoAds();
        }
        closeClick();
    }

    private void OnPurchaseFailed(string iapId)
    {

    }

    private void OnPurchaseCancelled(string iapId)
    {

    }

    private void OnRestoreFailed(string iapId)
    {

    }

    /// <summary>
    /// A full_version id stops the loop. For example, [no_ads, full_version, all_level] unlocks
    /// no-ads, then the full version, and skips all_level. A null or empty array unlocks nothing,
    /// but the panel still closes.
    /// </summary>
    private void OnRestoreQuerySuccess(string[] iapIds)
    {
        if (iapIds != null && iapIds.Length > 0)
        {
            for (int i = 0; i < iapIds.Length; i++)
            {
                var iapId = iapIds[i];
                if (iapId.Equals(UnlockManager.full_version))
                {
                    UnlockedFullVersion();
                    break;
                }
                else if (iapId.Equals(UnlockManager.all_content))
                {
                    UnlockAllContent();
                }
                else if (iapId.Equals(UnlockManager.all_level))
                {
                    UnlockAllLevel();
                }
                else if (iapId.Equals(UnlockManager.no_ads))
                {
                    UnlockNoAds();
                }

            }
        }
       
        closeClick();
    }

    private void OnProductRequestBegin()
    {

    }

    private void OnProductRequestEnd()
    {

    }

    private void OnProductsNotReady()
    {

    }

    /// <summary>
    /// Also sets IsAdRemovedByIAP, but only when the full version was not already saved.
    /// </summary>
    void UnlockedFullVersion()
    {
        if (!UnlockManager.instance.GetUnlockFullVersion())
        {
            UnlockManager.instance.SaveUnlockFullVersion();
            PluginManager.Instance.IsAdRemovedByIAP = true;
        }
    }
    void UnlockAllContent()
    {
        if (!UnlockManager.instance.GetUnlockAllContent())
        {
            UnlockManager.instance.SaveUnlockAllContent();
        }
    }

    void UnlockAllLevel()
    {
        if (!UnlockManager.instance.GetUnlockAllLevel())
        {
            UnlockManager.instance.SaveUnlockAllLevel();
        }
    }
    /// <summary>
    /// Has no guard like the other unlocks; setting the flag to true again leaves it true.
    /// </summary>
    void UnlockNoAds()
    {
        PluginManager.Instance.IsAdRemovedByIAP = true;
    }
    void OnDestroy()
    {
        RemoveIapListener();
    }
    #endregion

}
