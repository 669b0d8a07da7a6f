/*
 * Drives a stirring step. At Start the stirrer slides to blenderPos, and once that tween ends,
 * dragging is enabled and a hand hint appears. In each frame where the stirrer is dragged with the
 * mouse held and its triggerPos lies inside col, the progress bar grows and the bowl image steps
 * through mix1 to mix5. At full progress the stirrer is released and slid off to x 10, then
 * sounds, a jump and particles play. isFinished turns true only after the jump tween ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
public class BlendForStepTwoView : MonoBehaviour {
	public UGUIDrag drag;
	public BoxCollider2D col;
	public Transform blenderPos;
	public Transform[] thingsInBowl;
	public Transform mixInBowl;
	public ProccessBar pb;
	private bool _isStarted;
	public bool isFinished;
	public Button btnNext;
	public Transform UI;

	public ObjectJump jump;
	public ParticleSystem ps;
	public HandTips hand;

    public void Show()
	{
		this.gameObject.SetActive (true);
		UI.gameObject.SetActive (true);
	}
	/// <summary>
	/// The grow tween starts only while the button is inactive, so calling this every frame starts
	/// it once; hide resets the scale to zero, so each reveal grows from nothing.
	/// </summary>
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
		// Whenever a drag ends, the handler puts back a plain stirrer sprite in place of the
		// stirring sprite that Update sets.
		drag.OnEndDragAction += moveEnd;
		// Dragging stays off until the slide-in tween completes, so the stirrer cannot be grabbed
		// while it is still moving.
		drag.enabled = false;
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
        drag.transform.DOMove (blenderPos.position, 1f).OnComplete (() => {
			drag.enabled = true;
			hand.ShowHand();
		});
	}
	private void moveEnd(UGUIDrag uguidrag, UnityEngine.EventSystems.PointerEventData pointer)
	{
		drag.gameObject.GetComponent<Image> ().overrideSprite = Resources.Load("mixforyogurt/mix2/stirrer", typeof(Sprite)) as Sprite;
		drag.gameObject.GetComponent<Image> ().SetNativeSize ();
	}
    /// <summary>
    /// Gate for playMixSound, so at most one mixing sound starts per three seconds of stirring.
    /// </summary>
    private bool isPlayingSound=false;
    /// <summary>
    /// isPlayingSound is reset after the wait, so stirring on plays the mixing sound again.
    /// </summary>
    IEnumerator playMixSound() {
        AudioManager.Instance.PlaySoundEffect("Sounds/Liquid mixing"); 
        yield return new WaitForSeconds(3.0f);
        isPlayingSound = false;
    }
	// Update is called once per frame
	void Update () 
	{
		if (!isFinished) {
			if (Input.GetMouseButton (0)) {
				if (drag.isDragging) {
					if (col.OverlapPoint (drag.triggerPos.position)) {
						drag.gameObject.GetComponent<Image> ().overrideSprite = Resources.Load("mixForCarrot/mix2/stirrer1", typeof(Sprite)) as Sprite;
						// At 0.2 per second of stirring the bar fills in five seconds; at 60 fps
						// each frame adds about 0.0033, reaching 0.2 after one second.
						pb.setProccess (pb.getProccess () + Time.deltaTime * 0.2f);
                        if (!isPlayingSound)
                        {
                            isPlayingSound = true;
                            StartCoroutine(playMixSound());
                        }
						// Below 0.2 the bowl is untouched; from 0.2 the raw items are hidden, and
						// each further 0.2 shows the next mix sprite.
						if (pb.getProccess () >= 0.2f &&pb.getProccess () < 0.4f ) {
							foreach (Transform t in thingsInBowl) {
								t.gameObject.SetActive (false);
							}
							mixInBowl.gameObject.GetComponent<Image> ().overrideSprite = Resources.Load("mixForCarrot/mix2/mix1", typeof(Sprite)) as Sprite;
						}else if(pb.getProccess () >= 0.4f &&pb.getProccess () < 0.6f ) {
							mixInBowl.gameObject.GetComponent<Image> ().overrideSprite = Resources.Load("mixForCarrot/mix2/mix2", typeof(Sprite)) as Sprite;
						} else if (pb.getProccess () >= 0.6f &&pb.getProccess () < 0.8f ) {
							mixInBowl.gameObject.GetComponent<Image> ().overrideSprite = Resources.Load("mixForCarrot/mix2/mix3", typeof(Sprite)) as Sprite;
						} else if(pb.getProccess () >= 0.8f &&pb.getProccess () < 1f ) {
							mixInBowl.gameObject.GetComponent<Image> ().overrideSprite = Resources.Load("mixForCarrot/mix2/mix4", typeof(Sprite)) as Sprite;
						}else if (pb.getProccess () >= 1f) {
							mixInBowl.gameObject.GetComponent<Image> ().overrideSprite = Resources.Load("mixForCarrot/mix2/mix5", typeof(Sprite)) as Sprite;
							// The drag is ended and disabled before the exit tween, so the stirrer
							// cannot be moved while it slides to x 10.
							drag.OnEndDrag(null);
							drag.enabled = false;
							drag.transform.DOMoveX(10,1f).OnComplete(()=>{
                                AudioManager.Instance.PlaySoundEffect("Sounds/Ding"); 
                                AudioManager.Instance.PlaySoundEffect("VO/Well done");

                                jump.OnJump().OnComplete(()=>{
									isFinished = true;
								});
								ps.Play();
							});
						}
					}
				}
			}
		}

	}
}
