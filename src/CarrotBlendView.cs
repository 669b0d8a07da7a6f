/*
 * Runs a blender step: at Start the blender slides to blenderPos, then dragging and a hand hint
 * turn on. While the mouse is held, the blender shows its running sprite and fills the progress
 * bar when triggerPos is inside col, and shows its idle sprite when outside; isDragging is not
 * tested. Progress swaps the bowl sprite, and at full progress the blender is released and slid
 * off, followed by a voice line, particles and a jump, after which isFinished turns true.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
public class CarrotBlendView : MonoBehaviour 
{
	public UGUIDrag drag;
	public Transform blenderPos;
	public BoxCollider2D col;
	public Image mixingInBowl;
	public Transform[] mixingsInBowl;
	public ProccessBar pb;
	public HandTips hand;
	public ObjectJump jump;
	public ParticleSystem ps;
	public bool isFinished;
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
		// Any drag end resets the blender to its idle sprite.
		drag.OnEndDragAction += moveEnd;
		drag.enabled = false;
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
        drag.transform.DOMove (blenderPos.position, 1f).OnComplete (() => {
			drag.enabled = true;
			hand.ShowHand();
		});
	}
	private void moveEnd(UGUIDrag uguidrag, UnityEngine.EventSystems.PointerEventData pointer)
	{
		drag.gameObject.GetComponent<Image> ().overrideSprite = Resources.Load("mixforyogurt/blender/blender0", typeof(Sprite)) as Sprite;
		drag.gameObject.GetComponent<Image> ().SetNativeSize ();
	}
    IEnumerator PlayMixingSound() {
        AudioManager.Instance.PlaySoundEffect("Sounds/Liquid mixing");
        yield return new WaitForSeconds(3.0f);
        isPlayingSound = false;
    }
    bool isPlayingSound = false;
	void Update () 
	{
		if (!isFinished) {
			if (Input.GetMouseButton (0)) {
				if (col.OverlapPoint (drag.triggerPos.position)) {
					drag.gameObject.GetComponent<Image> ().overrideSprite = Resources.Load("mixforyogurt/blender/blender0_1", typeof(Sprite)) as Sprite;
					drag.gameObject.GetComponent<Image> ().SetNativeSize ();
					// Five seconds with the blender over the bowl fill the bar, at 0.2 per second.
					pb.setProccess (pb.getProccess () + Time.deltaTime * 0.2f);

					// PlayMixingSound clears the flag after three seconds, so the mixing sound
					// restarts at most that often.
					if (!isPlayingSound)
					{
						isPlayingSound = true;
						StartCoroutine(PlayMixingSound());
					}
					// The range is open at 0.2, so a value of exactly 0.2 changes nothing; past it
					// the mix image appears and the items in mixingsInBowl are hidden.
					if (pb.getProccess () > 0.2f && pb.getProccess () < 0.5f ) {
						mixingInBowl.gameObject.SetActive (true);
						foreach (Transform t in mixingsInBowl) {
							t.gameObject.SetActive (false);
						}
					} else if (pb.getProccess () >= 0.5 && pb.getProccess () < 0.8 ) {
						mixingInBowl.overrideSprite = Resources.Load ("mixForCarrot/mix2", typeof(Sprite)) as Sprite;
					} else if (pb.getProccess () >= 0.8 && pb.getProccess () < 1f ) {
						mixingInBowl.overrideSprite = Resources.Load ("mixForCarrot/mix3", typeof(Sprite)) as Sprite;
					} else if (pb.getProccess () == 1f && drag.enabled) {
						mixingInBowl.overrideSprite = Resources.Load ("mixForCarrot/mix4", typeof(Sprite)) as Sprite;
						drag.OnEndDrag (null);
						drag.enabled = false;
						drag.transform.DOMoveX (10, 1f).OnComplete (() => {
                            AudioManager.Instance.PlaySoundEffect("VO/Good");
							ps.Play ();
							jump.OnJump ().OnComplete (() => {
								isFinished = true;
							});
						});
					}
				} else {
					drag.gameObject.GetComponent<Image> ().overrideSprite = Resources.Load("mixforyogurt/blender/blender0", typeof(Sprite)) as Sprite;
					drag.gameObject.GetComponent<Image> ().SetNativeSize ();
				}
			}
		}
	}
}
