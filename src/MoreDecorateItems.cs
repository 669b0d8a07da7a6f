using UnityEngine;

/// <summary>
/// Passes the same setup to every DecorateItem in the group.
/// </summary>
public class MoreDecorateItems : MonoBehaviour {
    public DecorateItem[] items;

    public void Init(int index, CommonScrollBar.DecorateType type, PolygonCollider2D polygonCollider, PaintChecker checker)
    {
        int count = items.Length;
        for (int i = 0; i < count; i++)
        {
            items[i].Init(index, type, polygonCollider, checker);
        }
    }
	
	// Use this for initialization
	private void Start () {
	
	}
	
	// Update is called once per frame
	private void Update () {
	    
	}
}
