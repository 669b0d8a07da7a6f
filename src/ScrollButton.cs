/*
 * Handles a click on one scroll bar entry. If the object has an UnlockItem whose id UnlockManager
 * does not report as unlocked, it opens the mini store under the object tagged UITag and stops
 * there. Otherwise, including when there is no UnlockItem, it passes its index to the scroll bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollButton : MonoBehaviour {
    public CommonScrollBar scrollbar;
    public Transform bg;
    public Button btnLock;
    public bool isLock = false;
    public int index;

	// Use this for initialization
	private void Start () {
        isLock = false;
        if (isLock)
        {
            btnLock.gameObject.SetActive(true);
        }
	}

    public void Onclick()
    {
        var unlockitem = gameObject.GetComponent<UnlockItem>();
        string id = null;
        if (unlockitem != null)
        {
            id = unlockitem.id;
        }
        if (unlockitem != null)
        {
            bool isFake = !UnlockManager.instance.GetUnlockItem(id);
            if (isFake)
            {
                GameObject uiTagObj = GameObject.FindWithTag("UITag");
                CommonDef.GetInstance().ShowMiniStore(uiTagObj.transform, MiniStore.StoreType.decorate, id, MiniStore.StoreType.store, null);
                return;
            }
            
        }
        scrollbar.OnScrollButtonClick(index);
        
    }
	
	// Update is called once per frame
	private void Update () {
	
	}
}
