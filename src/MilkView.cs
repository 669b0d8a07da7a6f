/*
 * Runs an ingredient step in which milk, cream and vanilla are each dragged onto a bowl collider.
 * The first time a dragged item's trigger point lies inside that collider, all three drags are
 * turned off and the item tweens to dstPos, tilts, and starts pouring. Milk's pour is driven frame
 * by frame in Update through _didTime and the bowl fill. Cream's pour is timed by a colour tween,
 * and vanilla's by two drop tweens run one after the other. Each completion turns the drags back
 * on, sets its finish flag, marks a menu item and slides the tool off, and Update latches
 * isFinished once all three flags are set.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MilkView : MonoBehaviour {

	public UGUIDrag dragForMilk;
	public Transform triggerPosForMilk;
	/// <summary>
	/// Set true once the milk reaches its pouring pose; while true, Update advances _didTime, fills
	/// milkInBowl and finally ends the milk step.
	/// </summary>
	public bool isDoingMilk = false;
	public Transform milk;
	public Image milkInBowl;
	/// <summary>
	/// The three _isFinish flags are only ever set to true here; together they gate isFinished and
	/// decide when the cream and vanilla images are moved to upPos.
	/// </summary>
	private bool _isFinishMilk = false;
	/// <summary>
	/// Seconds the milk needs to fill its bowl image. fillAmount is _didTime divided by this, so
	/// with 5 the bowl is half full after 2.5 seconds.
	/// </summary>
	public float doingMilkTime = 5.0f;

	public UGUIDrag dragForCream;
	public Transform triggerPosForCream;
	public bool isDoingCream = false;
	public Transform cream;
	public Image creamInBowl;
	private bool _isFinishCream = false;
	/// <summary>
	/// Duration of the colour tween that fades the cream image in; the cream pour ends when that
	/// tween completes, not in Update.
	/// </summary>
	public float doingCreamTime = 3.0f;

	public UGUIDrag dragForVanilla;
	public Transform triggerPosForVanilla;
	public bool isDoingVanilla = false;
	public Transform vanilla;
	public Transform littleVanilla;
	public Image vallinaInBowl;
	private bool _isFinishVanilla = false;
	/// <summary>
	/// Duration of each of the two vanilla drops' fall.
	/// </summary>
	public float doingVanillaTime = 2.0f;

	/// <summary>
	/// The cream and vanilla bowl images are placed here at full scale once milk is finished,
	/// whichever order the three were added in.
	/// </summary>
	public Transform upPos;

	public BoxCollider2D collider;
	public Transform dstPos;

	public Transform liquid;

	/// <summary>
	/// Pouring clock shared by milk and cream, reset to zero at the start of each of their pours.
	/// </summary>
	private float _didTime = 0.0f;

	/// <summary>
	/// Picks the liquid stream frame. It grows by one whenever _didTime passes 0.3 times its value,
	/// and (step % 3) + 1 cycles the sprite through frames 1 to 3.
	/// </summary>
	private int _liquidStep = 0;

	public Transform ItemPos;//显示用到的道具位置
	public Transform Items;//显示用到的道具

	public Ingredients menu;                    //配料表
	public bool isFinished = false;         //完成

	public Button btnNext;                      //下一步按钮
	public Transform UI;
	
	void Start(){
		dragForMilk.OnBeginDragAction += OntouchDownForMilk;
		dragForMilk.OnDragAction += OnMoveForMilk;
		dragForMilk.OnEndDragAction += moveEndForMilk;

		dragForCream.OnBeginDragAction += OntouchDownForCream;
		dragForCream.OnDragAction += OnMoveForCream;
		dragForCream.OnEndDragAction += moveEndForCream;

		dragForVanilla.OnBeginDragAction += OntouchDownForVanilla;
		dragForVanilla.OnDragAction += OnMoveForVanilla;
		dragForVanilla.OnEndDragAction += moveEndForVanilla;

		ShowItem(); //显示需要用到的道具
	}

	public void ShowItem(){//显示需要用的道具-动画
		AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
		AudioManager.Instance.PlaySoundEffect("VO/Now, add 300-mililiter heavy cream",1,0);
		AudioManager.Instance.PlaySoundEffect("VO/2-drop of vallina extract into the bowl",1,3);
		Items.DOMove(ItemPos.position,1);
	}

	public void Show(){
		this.gameObject.SetActive(true);
		UI.gameObject.SetActive(true);
	}

	/// <summary>
	/// The activeSelf check keeps repeated calls from restarting the grow tween; hide sets the
	/// scale back to zero so the next reveal grows from nothing again.
	/// </summary>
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

	void OntouchDownForMilk(UGUIDrag uguidrag,PointerEventData pointer){//菜谱中拖出来酸奶
		
	}

	/// <summary>
	/// Called on every drag movement. All three drags are disabled before the pour begins and are
	/// re-enabled only when the milk finishes in Update.
	/// </summary>
	void OnMoveForMilk(UGUIDrag uguidrag,PointerEventData pointer){
		if (collider.OverlapPoint(triggerPosForMilk.position)) {
			dragForMilk.enabled = false;
			dragForCream.enabled = false;
			dragForVanilla.enabled = false;
			// Move, then tilt into the pouring pose, one second each; only after both tweens
			// finish does Update start filling, with the clock and stream frame reset.
			milk.DOMove (dstPos.position, 1).OnComplete (
				()=>{
					milk.DORotateQuaternion(dstPos.localRotation,1).OnComplete(
						()=>{
							isDoingMilk = true;
							_didTime = 0.0f;
							_liquidStep = 0;
							AudioManager.Instance.PlayMusic("Sounds/Pouring juice",1,true);
							liquid.gameObject.SetActive(true);
						});
				});
		}
	}

	void moveEndForMilk(UGUIDrag uguidrag,PointerEventData pointer){//拖动结束
		
	}

	void OntouchDownForCream(UGUIDrag uguidrag,PointerEventData pointer){//菜谱中拖出来奶油
		
	}
	
	/// <summary>
	/// Cream starts with the same move-and-tilt as milk, but its length comes from the creamInBowl
	/// colour tween, and Update only animates the stream meanwhile.
	/// </summary>
	void OnMoveForCream(UGUIDrag uguidrag,PointerEventData pointer){
		if (collider.OverlapPoint(triggerPosForCream.position)) {
			dragForMilk.enabled = false;
			dragForCream.enabled = false;
			dragForVanilla.enabled = false;
			cream.DOMove (dstPos.position, 1).OnComplete (
				()=>{
					cream.DORotateQuaternion(dstPos.localRotation,1).OnComplete(
						()=>{
							isDoingCream = true;
							_didTime = 0.0f;
							_liquidStep = 0;
							// With milk already in the bowl, the cream image is placed at upPos at
							// full scale before it fades in; otherwise Update moves it there once
							// milk finishes.
							if(_isFinishMilk){
								creamInBowl.transform.localScale = Vector3.one;
								creamInBowl.transform.position = upPos.position;
							}
							liquid.gameObject.SetActive(true);
							AudioManager.Instance.PlayMusic("Sounds/Pouring sauce",1,true);
							creamInBowl.DOColor(new Color(1.0f,1.0f,1.0f,1.0f),doingCreamTime).OnComplete(
								()=>{
									isDoingCream = false;
									dragForMilk.enabled = true;
									dragForCream.enabled = true;
									dragForVanilla.enabled = true;
									_isFinishCream = true;
									menu.SetItemFinished(4,true);
									liquid.gameObject.SetActive(false);
									AudioManager.Instance.StopMusicByPath("Sounds/Pouring sauce");
									AudioManager.Instance.PlaySoundEffect("VO/Nice");
									// The finished carton slides to x = -10 in half a second and
									// is then hidden.
									cream.DOMoveX(-10,0.5f).OnComplete(
										()=>{
											cream.gameObject.SetActive(false);
										});
								});
						});
				});
		}
	}
	
	void moveEndForCream(UGUIDrag uguidrag,PointerEventData pointer){//拖动结束
		
	}

	void OntouchDownForVanilla(UGUIDrag uguidrag,PointerEventData pointer){//菜谱中拖出来香草
		
	}
	
	/// <summary>
	/// Vanilla adds two drops in sequence. Each drop grows for half a second and falls to world y
	/// -0.9 over doingVanillaTime. The bowl image then fades to alpha 0.5 after the first drop and
	/// to full opacity after the second.
	/// </summary>
	void OnMoveForVanilla(UGUIDrag uguidrag,PointerEventData pointer){
		if (collider.OverlapPoint(triggerPosForVanilla.position)) {
			dragForMilk.enabled = false;
			dragForCream.enabled = false;
			dragForVanilla.enabled = false;
			vanilla.DOMove (dstPos.position, 1).OnComplete (
				()=>{
					vanilla.DORotateQuaternion(dstPos.localRotation,1).OnComplete(
						()=>{
							isDoingVanilla = true;// 掉落开始
							littleVanilla.localScale = Vector3.zero;
							littleVanilla.gameObject.SetActive(true);
							// Start position of the drop, saved so the second drop restarts from
							// the same spot after the first has fallen.
							Vector3 littleVanillaPos = littleVanilla.position;
							if(_isFinishMilk){
								vallinaInBowl.transform.localScale = Vector3.one;
								vallinaInBowl.transform.position = upPos.position;
							}
							littleVanilla.DOScale(Vector3.one,0.5f).OnComplete(  //掉落一滴香草
								()=>{
									AudioManager.Instance.PlaySoundEffect("Sounds/Water drop",1,0);
									littleVanilla.DOMoveY(-0.9f,doingVanillaTime).OnComplete(
										()=>{
											littleVanilla.gameObject.SetActive(false);
											vallinaInBowl.DOColor(new Color(1.0f,1.0f,1.0f,0.5f),0.5f).OnComplete(
												()=>{
													// Put the drop back at its saved position and zero
													// scale so the second drop replays the same
													// grow-and-fall.
													littleVanilla.position = littleVanillaPos;
													littleVanilla.localScale = Vector3.zero;
													littleVanilla.gameObject.SetActive(true);
													littleVanilla.DOScale(Vector3.one,0.5f).OnComplete(  //掉落第二滴香草
														()=>{
															AudioManager.Instance.PlaySoundEffect("Sounds/Water drop",1,0);
															littleVanilla.DOMoveY(-0.9f,doingVanillaTime).OnComplete(
																()=>{
																	littleVanilla.gameObject.SetActive(false);
																	vallinaInBowl.DOColor(new Color(1.0f,1.0f,1.0f,1.0f),1).OnComplete(
																		()=>{
																			// Vanilla counts as finished, and the drags come
																			// back, only after the second drop and its fade.
																			isDoingVanilla = false;
																			dragForMilk.enabled = true;
																			dragForCream.enabled = true;
																			dragForVanilla.enabled = true;
																			_isFinishVanilla = true;
																			menu.SetItemFinished(5,true);
																			AudioManager.Instance.PlaySoundEffect("VO/Fabulous");
																			
																			vanilla.DOMoveX(-10,0.5f).OnComplete(
																				()=>{
																					vanilla.gameObject.SetActive(false);
																				});
																		});
																});
														});
												});
										});
								});
						});
				});
		}
	}
	
	void moveEndForVanilla(UGUIDrag uguidrag,PointerEventData pointer){//拖动结束
		
	}

	void Update(){
		if (isDoingMilk) {//正在加酸奶
			_didTime+=Time.deltaTime;

			// Example with doingMilkTime 5: after 1.5 seconds the fill is 0.3, and the step ends
			// on the first frame where the ratio reaches 1.
			milkInBowl.fillAmount = _didTime / doingMilkTime;

			// Rises at most once per frame. Example: on the first frame _didTime exceeds 0 so the
			// step becomes 1, and after 0.3 seconds it becomes 2, giving frame (2 % 3) + 1 = 3.
			if(_didTime > 0.3*_liquidStep){
				_liquidStep ++;
			}
			// The stream sprite is loaded by name from Resources on every frame of a pour.
			liquid.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("BlenderForMilk/cream"+((_liquidStep%3)+1),typeof(Sprite)) as Sprite;


			if(milkInBowl.fillAmount >= 1){
				isDoingMilk = false;
				dragForMilk.enabled = true;
				dragForCream.enabled = true;
				dragForVanilla.enabled = true;
				_isFinishMilk = true;
				menu.SetItemFinished(3,true);
				liquid.gameObject.SetActive(false);

				// If cream or vanilla finished before milk, their images are moved to upPos now,
				// matching what those steps do when milk comes first.
				if(_isFinishCream){
					creamInBowl.transform.localScale = Vector3.one;
					creamInBowl.transform.position = upPos.position;
				}
				if(_isFinishVanilla){
					vallinaInBowl.transform.localScale = Vector3.one;
					vallinaInBowl.transform.position = upPos.position;
				}
				AudioManager.Instance.StopMusicByPath("Sounds/Pouring juice");
				AudioManager.Instance.PlaySoundEffect("VO/Great");
				milk.DOMoveX(-10,0.5f).OnComplete(
					()=>{
						milk.gameObject.SetActive(false);
					});
			}
		}
		// For cream, Update only animates the stream; the pour's end is handled by the colour
		// tween callback.
		if (isDoingCream) {//正在加奶油，产生动画
			_didTime+=Time.deltaTime;
			
			if(_didTime > 0.3*_liquidStep){
				_liquidStep ++;
			}
			liquid.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("BlenderForMilk/cream"+((_liquidStep%3)+1),typeof(Sprite)) as Sprite;
		}
		// isFinished latches true once all three ingredients are in and is not reset here.
		if (!isFinished) {
			if (_isFinishMilk && _isFinishCream && _isFinishVanilla) {
				isFinished = true;
			}
		}
	}
}
