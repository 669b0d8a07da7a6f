/*
 * Runs the hot-water pouring step. Start slides the kettle in and then enables the drag; when the
 * dragged trigger point overlaps col, doFall tweens the kettle to kettlePos's position and
 * rotation and starts the pour. Update then fills the bowl at 0.2 per second, so it is full after
 * five seconds, drains the kettle at half that rate, swaps the stream sprite as it goes and sets
 * isFinished when the bowl is full.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class FallHotWaterView : MonoBehaviour {

	public ParticleSystem ps;
	public UGUIDrag drag;
	public BoxCollider2D col;
	public Transform waterFall;
	public Image waterInBowl;//碗里的水 用filled来实现加热水的效果
	public Image waterInKettle;//茶壶中的水 同样用filled来实现加热水的效果
	public bool isFinished = false;
	public Transform kettle;
	public Transform kettlePos;
	public HandTips hand;
	/// <summary>
	/// Counts stream sprite swaps; each swap happens when the bowl fill reaches step times 0.03.
	/// </summary>
	private int step = 0;
	private bool _isStartFall = false;

	private bool _isPlayJuiceVoice = false;
	/////////////////新增底部按钮/////////////////
	public Button btnNext;
	public Transform UI;

	public void Show()
	{
		gameObject.SetActive(true);
		UI.gameObject.SetActive(true);
	}

	public void ShowNextButton()
	{
		if (btnNext.gameObject.activeSelf) return;
		btnNext.gameObject.SetActive(true);
		btnNext.transform.DOScale(Vector3.one, 0.5f);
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
		drag.enabled = false;
		AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
		kettle.DOMove(kettlePos.position,1).OnComplete(() => 
		{
			drag.enabled = true;
			AudioManager.Instance.PlaySoundEffect("Sounds/Kids Laughing 3");
			hand.ShowHand();
		});
	}
	public void doFall()
	{
		kettle.DOMove(kettlePos.position, 1).OnComplete(() =>
		{
			kettle.DORotateQuaternion(kettlePos.rotation, 1)
				.OnComplete(() => 
				{
					if (!_isPlayJuiceVoice)
					{
						AudioManager.Instance.PlayMusic("Sounds/Pouring juice");
					}
					_isStartFall = true;
					waterFall.gameObject.SetActive(true);
					ps.Play();
				});
		});
	}
	// Update is called once per frame
	void Update () {
		if (!isFinished)
		{
			if (!_isStartFall)
			{
				if (Input.GetMouseButton(0) && drag.isDragging && col.OverlapPoint(drag.triggerPos.position))
				{
					// Disabled so the pour starts only once.
					drag.enabled = false;
					doFall();
				}
			}
			else
			{
				// Image clamps fillAmount to 0..1, and over the five-second pour the kettle loses
				// 0.5 of its fill.
				waterInKettle.fillAmount -= (Time.deltaTime * 0.5f) * 0.2f;//让茶壶里的水减少
				waterInBowl.fillAmount += (Time.deltaTime) * 0.2f;//用来增加碗里的水
				if (waterInBowl.fillAmount >= step * 0.03f)
				{
					// At most one swap per frame: step 1 shows water2, step 2 water3, step 3
					// water1, then the cycle repeats every 0.03 of fill.
					step++;
					waterFall.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("water/water" + (step % 3 + 1), typeof(Sprite)) as Sprite;
				}
				// Reached exactly, because fillAmount is clamped at 1.
				if (waterInBowl.fillAmount >= 1)
				{
					waterFall.gameObject.SetActive(false);
					ps.Stop();
					AudioManager.Instance.StopMusicByPath("Sounds/Pouring juice");
					AudioManager.Instance.PlaySoundEffect("VO/Great");
					isFinished = true;
				}
			}
		}
	}
}
