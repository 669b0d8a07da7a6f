/*
 * Shows a hint hand that slides from srcPos to pos over duration seconds, then jumps back and
 * repeats without end, and hides it on the next left click. ShowHand activates the object and
 * starts the loop after 0.1 s. Hide kills the hand's tweens, puts the hand back at srcPos and
 * deactivates the object.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class HandTips : MonoBehaviour {
    public Transform hand;
    public Transform pos;
    public Transform srcPos;
    public float duration = 1.0f;

    private bool _isShow;
    private Vector3 _srcPos;
    private bool _isMoving;
    private bool _isHide;

    private void Start()
    {
        hand.gameObject.SetActive(false);
    }

    public void ShowHand()
    {
        gameObject.SetActive(true);
        StartCoroutine(OnStart());
        _isShow = true;
        _isHide = false;
        _isMoving = false;
    }

    private IEnumerator OnStart()
    {
        yield return new WaitForSeconds(0.1f);
        hand.gameObject.SetActive(true);
        hand.position = srcPos.position;
        hand.DOMove(pos.position, duration).SetLoops(-1);  
    }

    public void Hide()
    {
        hand.DOKill();
        hand.position = srcPos.position;
        // Deactivating the object also stops an OnStart coroutine that is still waiting out its
        // 0.1 s, so in that case the hand never starts.
        gameObject.SetActive(false);
        _isShow = false;
        _isHide = true;
    }

    public bool IsShowing()
    {
        return _isShow;
    }

    void Update()
    {
        if (gameObject.activeSelf && !_isHide && _isShow)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Hide();
            }            
        }
    }
}
