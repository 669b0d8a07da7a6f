/*
 * Runs a two-stage yogurt preparation screen. In the first stage the player drags a spoon, a cream
 * container and a sugar container onto the bowl. In the second stage the player cuts fruit with a
 * knife and tips it into the bowl, and then control passes to the blender view. Update polls every
 * frame: before OnNextClick starts cutting it checks drags against the bowl collider and plays the
 * cream pour frame by frame, and afterwards it watches the fruit pieces' isFinished flags and
 * calls OnFalling. Each pour disables all three drag handles until its tween chain ends, so only
 * one ingredient animates at a time. Awake saves the start poses that Reset restores.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using DG;

public class YogurtView : MonoBehaviour
{
    /// <summary>
    /// A pour method returns at once when its own handle is disabled, and it re-enables all three
    /// handles at the end of its chain, so a running pour blocks the other two.
    /// </summary>
    public UGUIDrag dragForSpoon;
	public UGUIDrag dragForCream;
    public UGUIDrag dragForSugar;
	public Transform yogurt;
    /// <summary>
    /// Update tests these points with col.OverlapPoint in spoon, cream, sugar order, so if two lie
    /// inside col at once only the first one pours.
    /// </summary>
    public Transform triggerPosForSpoon;
	public Transform triggerPosForCream;
	public Transform triggerPosForSuger;
	public Transform sugarInBowl;
	public Transform yogurInBowl;
	public Transform creamInBowl;
	/// <summary>
	/// The yogurt stream image. It is shown, faded and dropped during DoYogurtFall, then put back
	/// at its saved position.
	/// </summary>
	public Transform liquid;
	public Transform fallPos;
	public Transform liquidForCream;
	public Transform liquidForSugar;
	public Transform banner;
	/// <summary>
	/// The bowl-area collider that the trigger points are tested against. OnFalling disables it and
	/// Reset enables it again.
	/// </summary>
	public BoxCollider2D col;
	/// <summary>
	/// These drive the cream stream animation in Update: fallTime is the seconds since the pour
	/// began, fallStep counts sprite swaps and fallTimeMax ends the pour.
	/// </summary>
	public bool isStartFallForCream = false;
	public float fallTime = 0;
	public float fallTimeMax = 3f;
	public int fallStep = 0;
    /// <summary>
    /// Each flag is set at the end of its pour chain. When all three are true, Update sets
    /// isStepOneFinished, which keeps the Next button visible.
    /// </summary>
    public bool isYogurtFinished = false;
    public bool isSugarFinished = false;
    public bool isCreamFinished = false;
    public bool isStepOneFinished = false;

    /// <summary>
    /// Set when cutting completes and set again at the end of OnFalling. It stops Update from
    /// running the cut-finish actions more than once.
    /// </summary>
    public bool isFinished = false;

    public Button btnNext;
    public Transform UI;

    /// <summary>
    /// False during the ingredient stage. The first OnNextClick sets it, which switches Update to
    /// the cutting branch; the second click leaves for the blender view.
    /// </summary>
    private bool _isStartCut = false;

    public Transform bowlHidePos;
    public Transform bowl;

    public SpriteDrag dragForKnife;
    public Transform triggerPosForKnife;
    public Transform knifePos;

    public BoxCollider2D[] lineColForThree;

    public Transform fruitOnePlane;
    public Transform[] fruitOne;

    public Transform fruitTwoPlane;
    public Transform fruitTwo;

    public Transform fruitThreePlane;
    public Transform fruitThree;

    public Transform choppingBoard;
    public Transform choppingBoardPos;
    public Animation animForFruitThree;

    /// <summary>
    /// Update reads isFinished on these pieces. oneFruit needs at least three entries because Reset
    /// and Update index 0 to 2.
    /// </summary>
    public ThreeCutLineFruit threeFruit;
    public TwoCutLineFruit twoFruit;
    public OneCutLineFruit[] oneFruit;

    /// <summary>
    /// Passed to CommonDef to get the fruit type and name, and passed on to choppingBoardForFall,
    /// model and blenderview.
    /// </summary>
    private int _iceCreamIndex = 0;
    /// <summary>
    /// While this is true and the fruit type is Three, Update waits for animForFruitThree to stop,
    /// then returns the knife and clears the flag.
    /// </summary>
    private bool _isPlaying = false;

    /// <summary>
    /// The poses in these fields are captured in Awake and written back in Reset.
    /// </summary>
    private Vector3 _choppingBoardPos;

    private Vector3 _bowlPos;

    private Quaternion _choppingBoardRotation;

    private Vector3 _knifePos;

	public Transform creamPos;
	public Transform sugarPos;
	public Transform yogurtPos;
	public Transform spoonPos;
	public Transform bannerPos;

	//-----------chopping board is falling
	public Transform creamFallPos;
	/// <summary>
	/// Tools are parented here while pouring and moved under banner once their pour ends.
	/// </summary>
	public Transform fallParent;
	public Transform fruits;
	public ChoppingBoardForFall choppingBoardForFall;
	public Transform choppingBoardFallPos;

	/// <summary>
	/// OnFalling moves the fallen fruit pieces under this object, and Reset destroys its children.
	/// </summary>
	public Transform bowl_down;
	public FruitModelForYogurt model;

	/// <summary>
	/// The banner's position as taken in Awake. Reset puts the banner back here, and Show slides it
	/// to bannerPos.
	/// </summary>
	private Vector3 _bannerHidePos;

	public Transform gameView;

	public BlenderForYogurtView blenderview;
	public GameObject goBtnMenu;
	public Ingredients menu;

	/// <summary>
	/// Shows only the plane for the fruit type. It then loads sprites named "fruit/fruitForYogurt/"
	/// + fruitName + childIndex into children, counting down from the highest index. For example,
	/// type Two with a fruit name N gives children 2, 1 and 0 the sprites N2, N1 and N0.
	/// </summary>
	public void Init(int index)
	{
		_iceCreamIndex = index;
		CommonDef.FruitTypeForYogurt fruitType = CommonDef.GetInstance ().getFruitTypeByindex (_iceCreamIndex);
		string fruitName = CommonDef.GetInstance ().getFruitNameByIndex(_iceCreamIndex);

		if (fruitType == CommonDef.FruitTypeForYogurt.One) {
			fruitOnePlane.gameObject.SetActive (true);
			fruitTwoPlane.gameObject.SetActive (false);
			fruitThreePlane.gameObject.SetActive (false);


			// For type One, each transform in fruitOne gets sprites for children 1 and 0.
			foreach (var item in fruitOne) {
				int count = 0;
				int childIndex  = 1;
				while (childIndex >= 0) {
					// The Transform is used as a bool here, which is Unity's test for a live
					// object.
					if (item.GetChild (childIndex)) {
						GameObject child = item.GetChild (childIndex).gameObject;
						child.GetComponent<SpriteRenderer> ().sprite = Resources.Load ("fruit/fruitForYogurt/" + fruitName + childIndex, typeof(Sprite)) as Sprite;
					}
					childIndex--;
					count++;
				}

			}

		} else if (fruitType == CommonDef.FruitTypeForYogurt.Two) {
			fruitOnePlane.gameObject.SetActive (false);
			fruitTwoPlane.gameObject.SetActive (true);
			fruitThreePlane.gameObject.SetActive (false);

			int count = 0;
			int childIndex  = 2;
			while (childIndex >= 0) {
				if (fruitTwo.GetChild (childIndex)) {
					GameObject child = fruitTwo.GetChild (childIndex).gameObject;
					child.GetComponent<SpriteRenderer> ().sprite = Resources.Load ("fruit/fruitForYogurt/" + fruitName + childIndex, typeof(Sprite)) as Sprite;
				}
				childIndex--;
				count++;
			}
		} else if (fruitType == CommonDef.FruitTypeForYogurt.Three) {
			fruitOnePlane.gameObject.SetActive (false);
			fruitTwoPlane.gameObject.SetActive (false);
			fruitThreePlane.gameObject.SetActive (true);

			int count = 0;
			int childIndex  = 3;
			while (childIndex >= 0) {
				if (fruitThree.GetChild (childIndex)) {
					GameObject child = fruitThree.GetChild (childIndex).gameObject;
					child.GetComponent<SpriteRenderer> ().sprite = Resources.Load ("fruit/fruitForYogurt/" + fruitName + childIndex, typeof(Sprite)) as Sprite;
				}
				childIndex--;
				count++;
			}

		}
		goBtnMenu.SetActive (true);
	}

	/// <summary>
	/// Activates the view and its UI, then slides the banner to bannerPos. The two voice lines
	/// start only when the banner arrives; the second call passes 3 as its last argument where the
	/// first passes 0.
	/// </summary>
	public void Show()
	{
		gameObject.SetActive (true);
		UI.gameObject.SetActive (true);
		gameView.gameObject.SetActive (true);

		AudioManager.Instance.PlaySoundEffect ("Sounds/Tools slide in and out", 1f, 0f);
		banner.DOMove (bannerPos.position, 1f).OnComplete (() => {
			AudioManager.Instance.PlaySoundEffect ("VO/First of all, add 10-gram icing sugar", 1f, 0f);
			AudioManager.Instance.PlaySoundEffect ("VO/50-mililiter heavy cream into the bowl", 1f, 3f);
		});
	}

	/// <summary>
	/// Update calls this every frame once step one is done. The activeSelf check makes the scale
	/// tween start only once, growing the button from the zero scale that hide and Reset leave it
	/// at.
	/// </summary>
	public void ShowNextButton()
	{
		if (btnNext.gameObject.activeSelf == false) {
			btnNext.gameObject.SetActive (true);
			btnNext.transform.DOScale (Vector3.one, 0.5f);
		}
	}

	/// <summary>
	/// Zeroes the Next button's scale so that the next ShowNextButton grows it from nothing.
	/// </summary>
	public void hide()
	{
		btnNext.gameObject.SetActive (false);
		btnNext.transform.localScale = Vector3.zero;
		gameObject.SetActive (false);
		UI.gameObject.SetActive (false);
		gameView.gameObject.SetActive (false);

	}

    /// <summary>
    /// Update calls this every frame while the spoon point is inside col. The enabled guard stops
    /// the chain from starting again once the handles are disabled. The chain runs in this order:
    /// move to fallPos, rotate, show the stream, fade the stream over 2 s while it drops 2 units,
    /// fade in the yogurt in the bowl, slide the yogurt container to x = -10, and finally unlock
    /// the handles.
    /// </summary>
    public void DoYogurtFall()
    {
        if (!dragForSpoon.enabled)
            return;

		// Detached from banner for the pour; it is re-parented to banner when the chain ends.
		yogurt.SetParent (fallParent);
		GameObject goSpoon = dragForSpoon.gameObject; //spoon UI object

		//activate the spoon's child
		goSpoon.transform.GetChild(0).gameObject.SetActive (true);

        dragForSpoon.enabled = false;
        dragForSugar.enabled = false;
		dragForSpoon.OnEndDrag (null);
        dragForCream.enabled = false;

        goSpoon.transform.DOMove(fallPos.position, 1f).OnComplete(() => {
            dragForSpoon.enabled = false;
            goSpoon.transform.DORotateQuaternion(fallPos.localRotation, 1f).OnComplete(() =>
            {
                liquid.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("milkForYogurt/spoon_yoghourt2", typeof(Sprite)) as Sprite;
                liquid.gameObject.GetComponent<Image>().SetNativeSize();

                // Saved so the stream can be put back after its 2-unit drop below.
                Vector3 pos = liquid.position;
                liquid.gameObject.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                liquid.gameObject.SetActive(true);

				// GetComponentInChildren checks the spoon object itself first. Reset restores this
				// same Image to full alpha.
				goSpoon.GetComponentInChildren<Image>().DOColor(new Color(1, 1, 1, 0), 2f);

                AudioManager.Instance.PlaySoundEffect("Sounds/Liquid hit", 1f, 0f);
                liquid.gameObject.GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), 2f).OnComplete(() =>
                {
                    liquid.gameObject.SetActive(false);

                    yogurInBowl.gameObject.SetActive(true);
                    yogurInBowl.gameObject.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 1f).OnComplete(() =>
                    {
                        AudioManager.Instance.PlaySoundEffect("VO/Nice", 1f, 0f);
                        yogurt.DOMoveX(-10, 1f).OnComplete(()=>{
                            dragForSpoon.enabled = true;
                            dragForSugar.enabled = true;
                            dragForCream.enabled = true;
                            isYogurtFinished = true;
                            // Menu slots used in this file: 0 for sugar, 1 for yogurt, 2 for cream
                            // and 3 for cutting.
                            menu.SetItemFinished(1,true);
                            yogurt.SetParent(banner);
                        });
                    });
                });

                liquid.DOMoveY(liquid.position.y - 2f, 2f).OnComplete(() => {
                    liquid.position = pos;
                });
            });
        });
    }

    /// <summary>
    /// Unlike the spoon and sugar pours, the cream stream is not a tween. Once the container
    /// reaches creamFallPos, the flags set here make Update cycle the stream sprites and finish the
    /// pour after fallTimeMax seconds, and only then are the handles unlocked.
    /// </summary>
    public void DoCreamFall()
    {
        if (!dragForCream.enabled)
            return;

        GameObject goCream = dragForCream.gameObject;
		dragForCream.OnEndDrag (null);
		// Keeps the tipped cream1 sprite that OntouchDownForCream set, in case the drag-end
		// handler swapped it back.
		goCream.GetComponent<Image> ().overrideSprite = Resources.Load<Sprite> ("milkForYogurt/cream1");
		goCream.GetComponent<Image> ().SetNativeSize ();
		goCream.transform.SetParent (fallParent);

		dragForSpoon.enabled = false;
		dragForSugar.enabled = false;
        dragForCream.enabled = false;

		goCream.transform.DOMove (creamFallPos.position,1f).OnComplete (() => {
				dragForCream.enabled = false;

				liquidForCream.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("milkForYogurt/cream1_3", typeof(Sprite)) as Sprite;
				liquidForCream.gameObject.GetComponent<Image>().SetNativeSize();

				liquidForCream.gameObject.SetActive(true);
				// Resets the counters so that Update's frame timing starts from zero for this
				// pour.
				isStartFallForCream = true;
				fallTime = 0;
				fallStep = 0;

				AudioManager.Instance.PlaySoundEffect("Sounds/Pouring sauce", 1f, 0f);
		});
    }

    /// <summary>
    /// Follows the same sequence as DoYogurtFall but uses liquidForSugar and sugarInBowl. The
    /// dragged container itself slides to x = -10, and the chain marks menu slot 0.
    /// </summary>
    public void DoSugarFall()
    {
        if (!dragForSugar.enabled)
            return;

        GameObject goSugar = dragForSugar.gameObject;
		dragForSugar.OnEndDrag (null);
		goSugar.transform.SetParent (fallParent);

        dragForSpoon.enabled = false;
        dragForSugar.enabled = false;
        dragForCream.enabled = false;

        goSugar.transform.DOMove(fallPos.position, 1f).OnComplete(() => {
            dragForSugar.enabled = false;
            goSugar.transform.DORotateQuaternion(fallPos.localRotation, 1f).OnComplete(() =>
            {
                liquidForSugar.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("milkForYogurt/spoon_yoghourt2", typeof(Sprite)) as Sprite;
                liquidForSugar.gameObject.GetComponent<Image>().SetNativeSize();

                Vector3 pos = liquidForSugar.position;
                liquidForSugar.gameObject.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                liquidForSugar.gameObject.SetActive(true);

                AudioManager.Instance.PlaySoundEffect("Sounds/Pour Cereal", 1f, 0f);
                liquidForSugar.gameObject.GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), 2f).OnComplete(() =>
                {
                    liquidForSugar.gameObject.SetActive(false);

                    sugarInBowl.gameObject.SetActive(true);
                    sugarInBowl.gameObject.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 1f).OnComplete(() =>
                    {
                        AudioManager.Instance.PlaySoundEffect("VO/Great", 1f, 0f);
                        goSugar.transform.DOMoveX(-10, 1f).OnComplete(() => {
                            dragForSpoon.enabled = true;
                            dragForSugar.enabled = true;
                            dragForCream.enabled = true;
                            isSugarFinished = true;
                            menu.SetItemFinished(0,true);
							goSugar.transform.SetParent(banner);
                        });
                    });
                });

                // The stream drops from its own height, and the start position is restored
                // afterwards.
                liquidForSugar.DOMoveY(liquidForSugar.position.y - 2f, 2f).OnComplete(() => {
                    liquidForSugar.position = pos;
                });
            });
        });
    }
	
    /// <summary>
    /// Shows the spoon's first child while the spoon is dragged, and moveEnd hides it again.
    /// DoYogurtFall reactivates it for the pour.
    /// </summary>
    private void OntouchDown(UGUIDrag uguidrag, PointerEventData pointer)
    {
        GameObject goSpoon = dragForSpoon.gameObject;
        goSpoon.transform.GetChild(0).gameObject.SetActive(true);
    }

    private void moveEnd(UGUIDrag uguidrag, PointerEventData pointer)
    {
        GameObject goSpoon = dragForSpoon.gameObject;
        goSpoon.transform.GetChild(0).gameObject.SetActive(false);
    }

	/// <summary>
	/// Swaps the cream container to the cream1 sprite when a drag begins and back to cream0 when it
	/// ends, resizing each time.
	/// </summary>
	private void OntouchDownForCream(UGUIDrag uguidrag, PointerEventData pointer)
	{
		dragForCream.gameObject.GetComponent<Image> ().overrideSprite = Resources.Load<Sprite> ("milkForYogurt/cream1");
		dragForCream.gameObject.GetComponent<Image> ().SetNativeSize ();
	}

	private void moveEndForCream(UGUIDrag uguidrag, PointerEventData pointer)
	{
		dragForCream.gameObject.GetComponent<Image> ().overrideSprite = Resources.Load<Sprite> ("milkForYogurt/cream0");
		dragForCream.gameObject.GetComponent<Image> ().SetNativeSize ();
	}

    /// <summary>
    /// Hooks up the drag callbacks and snapshots the starting poses. This must run before any tween
    /// moves these objects, because Reset restores these saved values.
    /// </summary>
    void Awake()
    {
        dragForSpoon.OnBeginDragAction += OntouchDown;
        dragForSpoon.OnEndDragAction += moveEnd;

		dragForCream.OnBeginDragAction += OntouchDownForCream;
		dragForCream.OnEndDragAction += moveEndForCream;

        _bowlPos = bowl.position;
        _choppingBoardPos = choppingBoard.position;
        _choppingBoardRotation = choppingBoard.localRotation;
        _knifePos = dragForKnife.gameObject.transform.position;
		_bannerHidePos = banner.position;

    }

	void Start()
	{
		
	}

	/// <summary>
	/// The same button serves both stages. The first press hides the button and starts the cutting
	/// stage; a later press hands the current index to the blender view and shows it.
	/// </summary>
	public void OnNextClick()
	{
		AudioManager.Instance.PlaySoundEffect ("Sounds/Click button", 1f, 0f);

        if (!_isStartCut)
        {

            _isStartCut = true;
            btnNext.gameObject.SetActive(false);
            btnNext.transform.localScale = Vector3.zero;

            OnCutFruit();
        }
        else
        {
            hide();
			blenderview.Init(_iceCreamIndex);
            blenderview.Show();
            blenderview.Reset();
        }
    }

    /// <summary>
    /// Puts every tool, piece and flag back to its start state so that the view can be replayed.
    /// The ingredient fills are set to zero alpha so that their DOColor fade-ins start from
    /// transparent.
    /// </summary>
    public void Reset()
    {
        choppingBoard.position = _choppingBoardPos;
        choppingBoard.localRotation = _choppingBoardRotation;
        bowl.position = _bowlPos;

		dragForCream.gameObject.transform.position = creamPos.position;
		dragForCream.gameObject.transform.localRotation = creamPos.localRotation;

		dragForSugar.gameObject.transform.position = sugarPos.position;
		dragForSugar.gameObject.transform.localRotation = sugarPos.localRotation;

		dragForSpoon.gameObject.transform.position = spoonPos.position;
		dragForSpoon.gameObject.transform.localRotation = spoonPos.localRotation;

        // Stops any knife tween first; otherwise a tween still in progress would move the knife
        // away again after it is repositioned.
        dragForKnife.gameObject.transform.DOKill();
        dragForKnife.gameObject.transform.position = _knifePos;
		dragForKnife.gameObject.GetComponent<BoxCollider2D> ().enabled = true;

		yogurt.transform.position = yogurtPos.position;

        // Resets exactly three one-cut pieces, which matches the three checked in Update.
        for (int i = 0; i < 3; ++i)
        {
            oneFruit[i].Reset();
        }

        twoFruit.Reset();
        threeFruit.Reset();


        isSugarFinished = false;
        isCreamFinished = false;
        isYogurtFinished = false;
        isFinished = false;
        isStepOneFinished = false;
        _isStartCut = false;
        _isPlaying = false;

        creamInBowl.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
        sugarInBowl.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
        yogurInBowl.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);

        btnNext.gameObject.SetActive(false);
        btnNext.transform.localScale = Vector3.zero;

        GameObject goSpoon = dragForSpoon.gameObject;
        Image img = goSpoon.GetComponentInChildren<Image>();
        if (img)
        {
            img.color = new Color(1, 1, 1, 1);
        }

        col.enabled = true;

        bowl_down.gameObject.SetActive (false);
		// Object.Destroy takes effect at the end of the frame, so childCount stays the same during
		// this loop and indexing by i visits every child.
		for (int i = 0; i < bowl_down.childCount; i++) {
			Object.Destroy (bowl_down.GetChild (i).gameObject);
		}

		choppingBoardForFall.Reset ();
		model.Reset ();
		choppingBoardForFall.col.enabled = true;

		// Returns the banner to its hidden spot so that Show can slide it in again.
		banner.position = _bannerHidePos;
		choppingBoard.gameObject.SetActive(true);

		menu.Reset ();

    }

    #region _Cut
    /// <summary>
    /// Chains the set change: the bowl moves out, then the chopping board moves in, then the knife
    /// moves to knifePos. A slide sound plays between steps. For type One the knife's sortingOrder
    /// is raised to 20.
    /// </summary>
    public void OnCutFruit()
    {
        choppingBoard.gameObject.SetActive(true);
        dragForKnife.gameObject.SetActive(true);

        bowl.DOMove(bowlHidePos.position, 1f).OnComplete(() => {
			AudioManager.Instance.PlaySoundEffect ("Sounds/Tools slide in and out", 1f, 0f);
            choppingBoard.DOMove(choppingBoardPos.position, 1f).OnComplete(() => {
				AudioManager.Instance.PlaySoundEffect ("Sounds/Tools slide in and out", 1f, 0f);
				dragForKnife.gameObject.transform.DOMove(knifePos.position, 1f).OnComplete(() => {
					AudioManager.Instance.PlaySoundEffect ("VO/Be careful. Don't cut your fingers", 1f, 0f);
					CommonDef.FruitTypeForYogurt fruitType = CommonDef.GetInstance ().getFruitTypeByindex (_iceCreamIndex);
					if (fruitType == CommonDef.FruitTypeForYogurt.One) {
						dragForKnife.gameObject.GetComponent<SpriteRenderer> ().sortingOrder = 20;
					}
                });
			});
		});
    }



    #endregion

    #region _Falling
    /// <summary>
    /// Swaps the static board for the falling board, moves it over the bowl and brings the bowl
    /// back. It then moves the pieces into bowl_down, fades the board out while the model appears,
    /// and tilts the board and slides it to x = 10. Finally it restores the board's saved pose,
    /// hides it, marks the stage finished and shows Next.
    /// </summary>
    public void OnFalling()
    {
        col.enabled = false;

		choppingBoardForFall.gameObject.SetActive(true);
		choppingBoardForFall.Init (_iceCreamIndex);

		// The falling board's pose is saved here and written back at the end of the chain, so a
		// replay starts from the same place.
		Vector3 pos = choppingBoardForFall.transform.position;
		Quaternion rotation = choppingBoardForFall.transform.rotation;
		choppingBoard.gameObject.SetActive (false);

		choppingBoardForFall.transform.DOMove (choppingBoardFallPos.position, 1f).OnComplete (() => {
			bowl.DOMove (_bowlPos, 1f).OnComplete (() => {
				// SetParent takes a child off this parent at once, so taking child 0 until
				// childCount reaches zero moves every piece into bowl_down.
				while (choppingBoardForFall.parent.childCount > 0) {
					choppingBoardForFall.parent.GetChild (0).SetParent (bowl_down);
				}
				bowl_down.gameObject.SetActive (true);

				choppingBoardForFall.col.enabled = false;
				choppingBoardForFall.DODisappear ();

				model.Init (_iceCreamIndex);
				model.DOAppear ();

				AudioManager.Instance.PlaySoundEffect ("Sounds/Fall down", 1f, 0f);
				choppingBoardForFall.transform.DOLocalRotateQuaternion (choppingBoardFallPos.localRotation, 1f).OnComplete (() => {
					choppingBoardForFall.transform.DOMoveX (10, 1f).OnComplete (() => {
						choppingBoardForFall.transform.position = pos;
						choppingBoardForFall.transform.rotation = rotation;
						choppingBoardForFall.gameObject.SetActive (false);
						AudioManager.Instance.PlaySoundEffect ("VO/Good", 1f, 0f);
						isFinished = true;
						ShowNextButton ();

					});
				});
			});
		});

    }
    #endregion

	// Update is called once per frame
	void Update () 
	{
		// The ingredient stage runs while _isStartCut is false; the else branch polls the cutting
		// stage.
		if (!_isStartCut) {
            if (!isStepOneFinished)
            {
                if (isStartFallForCream)
                {
                    // At most one sprite swap happens per Update, each one once fallTime passes
                    // fallStep × 0.1 s. The frames cycle 1, 2, 3: for example, fallStep 4 swaps
                    // after 0.4 s and shows frame 4 % 3 + 1 = 2. With fallTimeMax at 3 this gives
                    // about 30 swaps.
                    fallTime += Time.deltaTime;
                    if (fallTime > fallStep * 0.1f)
                    {
                        int frame = (fallStep % 3) + 1;
                        string path = "milkForYogurt/cream1_" + frame;
                        liquidForCream.gameObject.GetComponent<Image>().overrideSprite = Resources.Load(path, typeof(Sprite)) as Sprite;
                        liquidForCream.gameObject.GetComponent<Image>().SetNativeSize();
                        fallStep++;
                    }
                    // Ends the pour: it hides the stream, fades in the cream, slides the container
                    // to x = -10 and restores cream0. It then sets isCreamFinished, marks menu
                    // slot 2 and unlocks all three handles.
                    if (fallTime >= fallTimeMax)
                    {
                        isStartFallForCream = false;
                        liquidForCream.gameObject.SetActive(false);

                        creamInBowl.gameObject.SetActive(true);
                        creamInBowl.gameObject.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 1f).OnComplete(() =>
                        {
							GameObject goCream = dragForCream.gameObject;

							AudioManager.Instance.PlaySoundEffect ("VO/Fabulous", 1f, 0f);
							goCream.transform.DOMoveX(-10, 1f).OnComplete(()=>
							{
								dragForCream.gameObject.GetComponent<Image> ().overrideSprite = Resources.Load<Sprite> ("milkForYogurt/cream0");
								dragForCream.gameObject.GetComponent<Image> ().SetNativeSize ();
								isCreamFinished = true;
								menu.SetItemFinished(2,true);
								dragForSpoon.enabled = true;
								dragForSugar.enabled = true;
								dragForCream.enabled = true;

								goCream.transform.SetParent(banner);
							});
                        });
                    }
                }
                else
                {
                    // Triggers are checked only while the primary button is held and one of the
                    // three tools reports that it is dragging.
                    if (Input.GetMouseButton(0))
                    {
                        if (dragForSpoon.isDragging || dragForCream.isDragging || dragForSugar.isDragging)
                        {
                            if (col.OverlapPoint(triggerPosForSpoon.position))
                            {
                                DoYogurtFall();
                            }
                            else if (col.OverlapPoint(triggerPosForCream.position))
                            {
                                DoCreamFall();
                            }
                            else if (col.OverlapPoint(triggerPosForSuger.position))
                            {
                                DoSugarFall();
                            }
                        }
                    }
                }

                // Once all three pours are done, the following frames take the else branch, which
                // keeps calling the guarded ShowNextButton.
                if (isSugarFinished && isCreamFinished && isYogurtFinished)
                {
                    isStepOneFinished = true;
                }
                   
            }
            else
            {
                ShowNextButton();
            }
		} else {
			// Waits for the three-line fruit animation to stop, then tweens the knife back to
			// knifePos and unlocks it.
			if (_isPlaying) {
				CommonDef.FruitTypeForYogurt fruitType = CommonDef.GetInstance ().getFruitTypeByindex (_iceCreamIndex);
				if (fruitType == CommonDef.FruitTypeForYogurt.Three) {
					if (!animForFruitThree.isPlaying) {
						GameObject goKnife = dragForKnife.gameObject;
						goKnife.transform.DOMove (knifePos.position, 1f).OnComplete (() => {
							dragForKnife.enabled = true;
							_isPlaying = false;
						});
					}
				}
			} else {
				// Copies the cut pieces' finished state into isFinished. The !isFinished guard
				// makes the finishing actions run once: a voice line, menu slot 3, sending the
				// knife to x = 10 and deactivating it, turning off its collider, and calling
				// OnFalling.
				CommonDef.FruitTypeForYogurt fruitType = CommonDef.GetInstance ().getFruitTypeByindex (_iceCreamIndex);
				if (fruitType == CommonDef.FruitTypeForYogurt.Three) {
					if (!isFinished) {
						isFinished = threeFruit.isFinished;
						if (isFinished) {
							AudioManager.Instance.PlaySoundEffect ("VO/Wow! You are so talented", 1f, 0f);
							menu.SetItemFinished (3, true);

							dragForKnife.gameObject.transform.DOMoveX(10,0.5f).OnComplete(()=>{dragForKnife.gameObject.SetActive(false);});
							dragForKnife.gameObject.GetComponent<BoxCollider2D>().enabled = false;

							OnFalling ();
						}
					}
				} else if (fruitType == CommonDef.FruitTypeForYogurt.Two) {
					if (!isFinished) {
						isFinished = twoFruit.isFinished;
						if (isFinished) {
							AudioManager.Instance.PlaySoundEffect ("VO/Wow! You are so talented", 1f, 0f);
							menu.SetItemFinished (3, true);

							dragForKnife.gameObject.transform.DOMoveX(10,0.5f).OnComplete(()=>{dragForKnife.gameObject.SetActive(false);});
							dragForKnife.gameObject.GetComponent<BoxCollider2D>().enabled = false;

							OnFalling ();
						}
					}
				} else if (fruitType == CommonDef.FruitTypeForYogurt.One) {
					if (!isFinished) {
						// For type One, all three one-cut pieces must be finished.
						isFinished = oneFruit [0].isFinished && oneFruit [1].isFinished && oneFruit [2].isFinished;
						if (isFinished) {
							AudioManager.Instance.PlaySoundEffect ("VO/Wow! You are so talented", 1f, 0f);
							menu.SetItemFinished (3, true);

							dragForKnife.gameObject.transform.DOMoveX(10,0.5f).OnComplete(()=>{dragForKnife.gameObject.SetActive(false);});
							dragForKnife.gameObject.GetComponent<BoxCollider2D>().enabled = false;
							OnFalling ();
						}
					}
				}
			}
		}
	}
}
