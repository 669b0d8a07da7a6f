/*
 * Tears off a film in five clicks: each click inside the collider advances _step, swaps the image
 * sprite and plays the matching tear animation, and Update sets isFinished after the fifth.
 * setStickInfo separately loads one sprite per stick image from the given ids.
 */
using UnityEngine;
using DG.Tweening;

public class TearOffPlasticFilmView : MonoBehaviour {

	public Animation anim;
	public BoxCollider2D collider;

	public UnityEngine.UI.Image img;
	private int _step = 0;

	public HandTips hand;

	public UnityEngine.UI.Image[] imgStick;
	public int[] sticks;

	public bool isFinished = false;
	public UnityEngine.UI.Button btnNext;
	public Transform UI;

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

	public void setStickInfo(int[] sticksTemp){
		sticks = sticksTemp;
		int i = 0;
		// sticks needs at least as many entries as imgStick, since each image reads sticks at its
		// own index.
		foreach (UnityEngine.UI.Image im in imgStick) {
			im.overrideSprite = Resources.Load("mould/stick/"+sticks[i],typeof(Sprite)) as Sprite;
			im.SetNativeSize();
			im.enabled = true;
			i++;
		}
	}

	// Use this for initialization
	void Start () {
		hand.ShowHand();
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown(0)){
			// Example: at _step 0 a hit makes it 1, loads ice_cream2 and plays Tearoff1; at _step
			// 4 a hit makes it 5, after which clicks are ignored.
			if(_step <= 4){
				if(collider.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition))){
					_step++;
					img.overrideSprite = Resources.Load("cream/ice_cream"+(_step+1),typeof(Sprite)) as Sprite;
					AudioManager.Instance.PlaySoundEffect("Sounds/Paper tear");

					anim.Play("Tearoff"+_step.ToString());
				}
			}
		}
		if (!isFinished) {
			if(_step >= 5){
				AudioManager.Instance.PlaySoundEffect("VO/Great");
				isFinished = true;
			}
		}
	}
}
