/*
 * Handles a chocolate choice button: if it carries an UnlockItem whose id is still locked, it
 * opens the mini store under the UITag object; otherwise it passes chocolateIndex to
 * ChocolateView.OnChocolateClick.
 */
using UnityEngine;

public class ChocolateButton : MonoBehaviour
{

    public int chocolateIndex;
    public ChocolateView chocolateView;

    void Start ()
    {
	
	}

    public void OnClick()
    {
        UnlockItem unlockItem = gameObject.GetComponent<UnlockItem>();
        if (unlockItem != null && !UnlockManager.instance.GetUnlockItem(unlockItem.id))
        {
            GameObject uiR = GameObject.FindWithTag("UITag");
            CommonDef.GetInstance().ShowMiniStore(uiR.transform, MiniStore.StoreType.decorate, unlockItem.id, MiniStore.StoreType.store);
        }
        else
        {
            chocolateView.OnChocolateClick(chocolateIndex);
        }
    }

	void Update ()
	{
	
	}
}
