/*
 * Runs the capping step. Init picks the mould, shadow and cap sprites by index, slides the cap to
 * showCapPos and enables dragging once it arrives. When the dragged cap's triggerPos enters col
 * with the mouse held, Update ends the drag and tweens the cap onto capPos. After that a voice
 * line and particles play, and isFinished turns true.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class CapView : MonoBehaviour 
{
	public UGUIDrag drag;
	public Image shadow;
	public BoxCollider2D col;
	public ParticleSystem ps;
	public Transform showCapPos;
	public Transform capPos;
	public Image mould;
	public bool isFinished = false;
	private bool _isStart = false;
	public HandTips hand;
	public Button btnNext;
	public Transform UI;
	public void Show()
	{
		this.gameObject.SetActive (true);
		UI.gameObject.SetActive (true);
	}
	public void ShowNextButton()
	{
		if (!btnNext.gameObject.activeSelf) {
			btnNext.gameObject.SetActive (true);
			btnNext.transform.DOScale (Vector3.one,0.5f);
		}
	}
	public void hide()
	{
		btnNext.gameObject.SetActive (false);
		btnNext.transform.localScale = Vector3.zero;
		this.gameObject.SetActive (false);
		UI.gameObject.SetActive (false);
	}
	// Use this for initialization
	void Start () 
	{
		
	}

	public void Init (int mouldIndex)
	{
		// Resource names count from 1, so index 0 loads mold1.
		mould.overrideSprite = Resources.Load ("mould/mold" + (mouldIndex + 1), typeof(Sprite)) as Sprite;
		mould.SetNativeSize ();

		// The shadow stays hidden until its texture has loaded from StreamingAssets; the callback
		// then shows it and adds a Mask.
		shadow.gameObject.SetActive (false);
		StartCoroutine (SpriteLoader.LoadTexture (SpriteLoader.ResourceType.StreamingAssets, "mould/shadow" + (mouldIndex + 1) + ".png", shadow, () => {
			shadow.gameObject.SetActive(true);
			shadow.gameObject.AddComponent<Mask>();
		}));
		drag.gameObject.GetComponent<Image> ().overrideSprite = Resources.Load ("mould/d" + (mouldIndex + 1), typeof(Sprite)) as Sprite;
		drag.gameObject.GetComponent<Image> ().SetNativeSize ();
		drag.enabled = false;
		AudioManager.Instance.PlaySoundEffect ("Sounds/Tools slide in and out", 1.0f, 0.0f);
		drag.transform.DOMove (showCapPos.position, 1f).OnComplete (() => {
				drag.enabled = true;
				hand.ShowHand();
		});
	}
	// Update is called once per frame
	void Update () 
	{
		if (!isFinished) {
			if (!_isStart) {
				if (Input.GetMouseButton (0)) {
					if (drag.isDragging) {
						if (col.OverlapPoint (drag.triggerPos.position)) {
							drag.OnEndDrag (null);
							drag.enabled = false;
							// Set before the one-second tween so later frames cannot start it
							// again while the cap is moving.
							_isStart = true;
							AudioManager.Instance.PlaySoundEffect ("Sounds/Soda cup", 1.0f, 0.0f);
							drag.transform.DOMove (capPos.position, 1f).OnComplete (() => {
								AudioManager.Instance.PlaySoundEffect ("VO/Good job", 1.0f, 0.0f);
								ps.Play ();
								isFinished = true; 
							});

						}
					}
				}
			}
		}
	}
}
