/*
 * Completes a step once the linked sword reports step 4 or higher: Update polls it each frame and
 * latches isFinished, while Show, hide and ShowNextButton toggle the view, its UI root and the
 * next button.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SkinView : MonoBehaviour {

	public Transform UI;
	public Button btnNext;                      //下一步按钮

	public Sword sword;

	public bool isFinished = false;

	public void Show(){
		this.gameObject.SetActive(true);
		UI.gameObject.SetActive(true);
	}

	public void ShowNextButton(){
		if (btnNext.gameObject.activeSelf == false) {
			btnNext.gameObject.SetActive (true);
			btnNext.transform.DOScale (Vector3.one,0.5f);
		}
	}
	
	public void hide(){
		btnNext.gameObject.SetActive (false);
		btnNext.transform.localScale = Vector3.zero;
		this.gameObject.SetActive(false);
		UI.gameObject.SetActive(false);
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Checked every frame until the sword's step reaches 4; isFinished is never cleared here.
		if (!isFinished) {
			if(sword.getStep() >= 4){
				isFinished = true;
			}
		}
	}
}
