/*
 * Runs the step of pouring a bowl of peaches into a blender. Init shows the chosen blender and
 * slides the bowl in. A drag then moves the bowl until its trigger point enters the active
 * blender's collider. DoDrop lets the peaches fall under physics, tilts the bowl, leaves one child
 * behind and slides the bowl away before setting isFinished. isDropping blocks repeat triggers
 * while that runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MixViewForLoaf : MonoBehaviour {
	public Transform purpleBlender;
	public Transform redBlender;
	public Transform bowl;
	public Transform bowlPos;
	public Transform TriggerPos;

	public SpriteDrag drag;

	public Transform UI;
	public Button btnNext;                      //下一步按钮
	/// <summary>
	/// True from the start of DoDrop until its tween chain completes; OnMove ignores drags
	/// meanwhile.
	/// </summary>
	private bool isDropping = false;
	public bool isFinished = false;

	public Transform[] peaches;

	public HandTips hand; 

	/// <summary>
	/// Blender chosen in Init; getBlender returns purple for purple and red for any other value.
	/// </summary>
	private ChooseBlenderView.BlenderType _type = ChooseBlenderView.BlenderType.red;

	public void Init(ChooseBlenderView.BlenderType type){
		_type = type;
		if (_type == ChooseBlenderView.BlenderType.purple) {
			redBlender.gameObject.SetActive(false);
			purpleBlender.gameObject.SetActive(true);
		}else{
			redBlender.gameObject.SetActive(true);
			purpleBlender.gameObject.SetActive(false);
		}
		bowl.gameObject.SetActive(true);

		AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");

		bowl.DOMove(bowlPos.position,1).OnComplete(()=>{
			AudioManager.Instance.PlaySoundEffect("VO/Now, let's pour the small peaches into the food blender");
			hand.ShowHand();
		});
	}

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

	public Transform getBlender(){
		if(_type == ChooseBlenderView.BlenderType.purple){
			return purpleBlender;
		}else{
			return redBlender;
		}
	}



	void OntouchDown(SpriteDrag drag){
	}

	void OnMove(SpriteDrag drag){

		if (isDropping) {
			return;
		}
		Transform blender = getBlender ();
		BoxCollider2D blenderCol = blender.gameObject.GetComponent<BoxCollider2D>();

		if(blenderCol.OverlapPoint(TriggerPos.position)){
			// The blender collider and the drag that reported the move are switched off so the
			// drop is started once.
			blenderCol.enabled = false;
			drag.enabled = false;

			//			现实搅拌器动画-下落
			DoDrop();
		}
	}

	public void DoDrop(){//开始下落
		isDropping = true;
		bowl.gameObject.GetComponent<BoxCollider2D>().enabled = false;

		float i = 0;
		foreach (Transform peach in peaches) {
			peach.gameObject.GetComponent<PolygonCollider2D>().enabled = true;
			// Fall speed differs per peach by array order: the first gets gravity scale 0.2, the
			// second 0.3, the third 0.4, and so on.
			peach.gameObject.GetComponent<Rigidbody2D>().gravityScale = (0.2f + 0.1f*i);//设置不同的掉落速度
			i ++;
		}

		bowl.DOMove(bowlPos.position,1).OnComplete(
			()=>{
				AudioManager.Instance.PlaySoundEffect("Sounds/Fall down",1);
				AudioManager.Instance.PlaySoundEffect("VO/Fabulous");
				bowl.DORotateQuaternion(bowlPos.localRotation,1).OnComplete(
					()=>{
						// The bowl's child at index 2 is moved under bowlPos so it stays in place
						// while the bowl slides off to x = 20.
						bowl.GetChild(2).SetParent(bowlPos.transform);
						bowl.DOMoveX(20,0.5f);
						isFinished = true;
						isDropping = false;
					});
			});
	}

	void moveEnd(SpriteDrag drag){//拖动结束

	}

	// Use this for initialization	
	void Start () {
		drag.OnBeginDragAction += OntouchDown;
		drag.OnDragAction += OnMove;
		drag.OnEndDragAction += moveEnd;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
