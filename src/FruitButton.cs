/*
 * Button handler that opens the cut view for its fruit. If the GameObject has an UnlockItem whose
 * id UnlockManager reports as not unlocked, it shows the mini store under the object tagged
 * "UITag" instead and stops there.
 */
using UnityEngine;
using DG.Tweening;

public class FruitButton : MonoBehaviour {
	public Fruit.FruitIndex _index;
	public CutViewController _CutView;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void ShowFruit()
    {
        UnlockItem item = gameObject.GetComponent<UnlockItem>();
        if (item != null)
        {
            if (!UnlockManager.instance.GetUnlockItem(item.id))
            {
                 
                GameObject uiRoot = GameObject.FindWithTag("UITag");
                CommonDef.GetInstance().ShowMiniStore(uiRoot.transform, MiniStore.StoreType.decorate, item.id,MiniStore.StoreType.store);
                return;
            }
        }
        _CutView.ShowFruit(_index);
    }
}
