/*
 * Runs a plastic-wrap step driven by downward swipes. Start slides the film to the origin and then
 * enables input. Each press-and-release that moves down the screen by more than 5 pixels advances
 * _step and loads the next wrap image. The third swipe ends input and shows the film on the mould,
 * then a scale tween runs before the mould image is swapped, the film slides away and isFinished
 * is set.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PlasticFilmView : MonoBehaviour {
	public Transform plasticFilm;
	public HandTips handTips;
	public SpriteRenderer plasticFilmOnMould;

	/// <summary>
	/// Screen position recorded on press and compared with the release position.
	/// </summary>
	private Vector3 _mousePosition = Vector3.zero;
	private bool _isStart = false;
	private int _step = 0;

	public bool isFinished = false;

	public Button btnNext;                      //下一步按钮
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

	// Use this for initialization
	void Start () {
		AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
		plasticFilm.DOMove (Vector3.zero,1).OnComplete(()=>{
			_isStart = true;
			handTips.ShowHand();
		});
	}
	
	// Update is called once per frame
	void Update () {
		if (_isStart) {
			if (Input.GetMouseButtonDown (0)) {
				_mousePosition = Input.mousePosition;
			}

			if (Input.GetMouseButtonUp (0)) {
				Vector3 nowMousePosition = Input.mousePosition;

				// Screen y grows upwards, so a positive difference means the pointer moved down.
				// Example: pressing at y 400 and releasing at y 390 gives 10, which counts as a
				// swipe.
				if (_mousePosition.y - nowMousePosition.y > 5.0f) {
					_step ++;
					AudioManager.Instance.PlaySoundEffect("Sounds/Pull plastic wrap");

					StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,"mould/cling_wrap" + _step + ".png",plasticFilm.gameObject,null));

					// The third swipe finishes the step; _isStart is cleared at once so further
					// releases are ignored during the closing animation.
					if(_step == 3){
						_isStart = false;
						StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,"mould/cling_wrap4_1.png",plasticFilm.gameObject,null));
						plasticFilmOnMould.gameObject.SetActive(true);
						plasticFilm.DOScale(Vector3.one,1).OnComplete(
							()=>{
								StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,"mould/cling_wrap5.png",plasticFilmOnMould.gameObject,null));
								AudioManager.Instance.PlaySoundEffect("Sounds/Paper tear");
								AudioManager.Instance.PlaySoundEffect("VO/Wow! You are so talented");
								
								plasticFilm.DOMoveX(-10,2).OnComplete(
									()=>{
										plasticFilm.gameObject.SetActive(false);
										isFinished = true;
									});
							});
					}
				}
			}
		}
	}
}
