/*
 * Wraps a cutting step whose work is done by a CutControllerForPeach. Show and hide switch this
 * object and its UI on and off. Update copies the controller's finished state into isFinished,
 * which the scene polls before revealing the next button.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class CutView : MonoBehaviour
{
    public bool isFinished = false;
    public CutControllerForPeach controller;
    public Transform UI;
    public Button btnNext;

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
            // The button grows from the zero scale that hide leaves it at.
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

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	    if(controller.isFinished && !isFinished)
        {
            isFinished = true;
        }
	}
}
