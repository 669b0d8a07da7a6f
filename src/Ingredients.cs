/*
 * Drives a checklist panel of ingredient slots, where child 0 of each slot is a mark shown once
 * that item is done. SetItemFinished only records the flag. DOAppear copies every flag to its mark
 * and pops the panel's first child in from zero scale, and OnClose shrinks that child before
 * deactivating the object.
 */
using UnityEngine;
using DG.Tweening;

public class Ingredients : MonoBehaviour {
    public Transform[] Items;
    private int _itemCount;
    private bool[] _isFinished;


	// Use this for initialization
	private void Awake () {
        _itemCount = Items.Length;
        _isFinished = new bool[_itemCount];	
	}

    private void Start()
    {   
    }

    public void Reset()
    {
        for (int i = 0; i < _itemCount; i++)
        {
            _isFinished[i] = false;
            Items[i].GetChild(0).gameObject.SetActive(false);
        }
    }

    public void OnClose()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0f);
        transform.GetChild(0).DOScale(Vector3.zero, 0.5f).OnComplete(() => 
        {            
            transform.gameObject.SetActive(false);
        });
    }

    public void DOAppear()
    {
        for (int i = 0; i < _itemCount; i++)
        {
            Items[i].GetChild(0).gameObject.SetActive(_isFinished[i]);
        }
        transform.localScale = Vector3.one;
        transform.GetChild(0).localScale = Vector3.zero;
        transform.gameObject.SetActive(true);
        transform.GetChild(0).DOScale(Vector3.one, 0.5f);
    }

    /// <summary>
    /// An index outside 0 to Items.Length - 1 is ignored, and the mark changes on screen only at
    /// the next DOAppear.
    /// </summary>
    public void SetItemFinished(int index, bool isFinished = true)
    {
        if (index >= 0 && index < _itemCount)
        {
            _isFinished[index] = isFinished;
        }
    }

	// Update is called once per frame
	private void Update () {
	}
}
