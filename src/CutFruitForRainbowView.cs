/*
 * Runs the fruit-cutting step. Init picks one of three fruit layouts from the fruit type (0 uses
 * the oneFruit array, 1 twoFruit, 2 threeFruit), gives each piece its sprite and activates that
 * layout. Start slides the knife in and enables its drag only when it arrives. Update polls the
 * chosen fruit objects until cutting is done, then calls DoDrop once. DoDrop clears the board,
 * tips the pieces into the mould and sets isFinished when the mould is back in place.
 */
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

public class CutFruitForRainbowView : MonoBehaviour
{
	public Transform knife;

	public Transform knifePos;

	public BoxCollider2D[] col;

	public OneCutLineFruit[] oneFruit;

	public TwoCutLineFruit twoFruit;

	public ThreeCutLineFruit threeFruit;

	public mouldwithFruit mould;

	public Transform mouldPos;

	public Transform choppingBoard;

	public Transform choppingBoardHidePos;

	public Transform choppingBoardDropPos;

	public bool isFinished;

	/// <summary>
	/// _isCutFinished and _isDropping gate Update so that DoDrop starts only once.
	/// </summary>
	private bool _isCutFinished;

	private bool _isDropping;

	public ParticleSystem ps;

	public SpriteRenderer sprMould;

	private int _fruitType;

	private int _fruitIndex;

	public Button btnNext;

	public Transform UI;

	public void Show()
	{
		base.gameObject.SetActive(true);
		UI.gameObject.SetActive(true);
	}

	public void ShowNextButton()
	{
		if (!btnNext.gameObject.activeSelf)
		{
			btnNext.gameObject.SetActive(true);
			btnNext.transform.DOScale(Vector3.one, 0.5f);
		}
	}

	public void hide()
	{
		btnNext.gameObject.SetActive(false);
		btnNext.transform.localScale = Vector3.zero;
		base.gameObject.SetActive(false);
		UI.gameObject.SetActive(false);
	}

	public void Init(int fruitIndex, int mouldIndex)
	{
		_fruitIndex = fruitIndex;
		_fruitType = CommonDef.GetInstance().getFruitForRainbowType(fruitIndex);
		mould.Init(_fruitIndex);
		sprMould.sprite = Resources.Load("mould/model" + mouldIndex, typeof(Sprite)) as Sprite;
		if (_fruitType == 0)
		{
			foreach (OneCutLineFruit oneCutLineFruit in oneFruit)
			{
				oneCutLineFruit.Init(1);
				string fruitForRainbowPath = CommonDef.GetInstance().getFruitForRainbowPath(_fruitIndex);
				// Child i of each fruit gets the sprite path plus i, so a one-cut fruit uses two
				// pieces (0 and 1), a two-cut fruit three and a three-cut fruit four.
				for (int i = 1; i >= 0; i--)
				{
					if (oneCutLineFruit.transform.GetChild(i))
					{
						GameObject piece = oneCutLineFruit.transform.GetChild(i).gameObject;
						piece.GetComponent<SpriteRenderer>().sprite = Resources.Load("fruit/FruitForRainbow/" + fruitForRainbowPath + i, typeof(Sprite)) as Sprite;
					}
				}
				oneCutLineFruit.gameObject.SetActive(true);
			}
		}
		else if (_fruitType == 1)
		{
			twoFruit.Init(1);
			string fruitForRainbowPath = CommonDef.GetInstance().getFruitForRainbowPath(_fruitIndex);
			for (int i = 2; i >= 0; i--)
			{
				if (twoFruit.transform.GetChild(i))
				{
					GameObject piece = twoFruit.transform.GetChild(i).gameObject;
					piece.GetComponent<SpriteRenderer>().sprite = Resources.Load("fruit/FruitForRainbow/" + fruitForRainbowPath + i, typeof(Sprite)) as Sprite;
				}
			}
			twoFruit.gameObject.SetActive(true);
		}
		else if (_fruitType == 2)
		{
			threeFruit.Init(1);
			string fruitForRainbowPath = CommonDef.GetInstance().getFruitForRainbowPath(_fruitIndex);
			for (int i = 3; i >= 0; i--)
			{
				if (threeFruit.transform.GetChild(i))
				{
					GameObject piece = threeFruit.transform.GetChild(i).gameObject;
					piece.GetComponent<SpriteRenderer>().sprite = Resources.Load("fruit/FruitForRainbow/" + fruitForRainbowPath + i, typeof(Sprite)) as Sprite;
				}
			}
			threeFruit.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Timeline of the first Sequence: from 0 to 1 s the board hides and the knife leaves, from 1
	/// to 2 s the mould moves to x -1, and from 2 to 3 s the board moves to its drop position.
	/// OnComplete is attached to the whole sequence, so it fires at 3 s.
	/// </summary>
	public void DoDrop()
	{
		Sequence sequence = DOTween.Sequence();
		float pos = 0f;
		// Stops tweens still targeting the knife before the exit move is added.
		knife.DOKill();
		sequence.Insert(pos, choppingBoard.DOMove(choppingBoardHidePos.position, 1f));
		sequence.Insert(pos, knife.DOMoveX(10f, 1f));
		pos += 1f;
		sequence.Insert(pos, mould.transform.DOMoveX(-1f, 1f));
		pos += 1f;
		sequence.Insert(pos, choppingBoard.transform.DOMove(choppingBoardDropPos.position, 1f)).OnComplete(delegate
		{
			// At 3 s each piece of the active layout gets a Rigidbody2D, so it falls under gravity
			// while fading to transparent over 1 s.
			if (_fruitType == 0)
			{
				foreach (OneCutLineFruit oneCutLineFruit in oneFruit)
				{
					for (int i = 0; i < 2; i++)
					{
						GameObject piece = oneCutLineFruit.transform.GetChild(i).gameObject;
						piece.AddComponent<Rigidbody2D>();
						piece.GetComponent<SpriteRenderer>().DOColor(new Color(1f, 1f, 1f, 0f), 1f);
					}
				}
			}
			else if (_fruitType == 1)
			{
				for (int i = 0; i < 3; i++)
				{
					GameObject piece = twoFruit.transform.GetChild(i).gameObject;
					piece.AddComponent<Rigidbody2D>();
					piece.GetComponent<SpriteRenderer>().DOColor(new Color(1f, 1f, 1f, 0f), 1f);
				}
			}
			else if (_fruitType == 2)
			{
				for (int i = 0; i < 4; i++)
				{
					GameObject piece = threeFruit.transform.GetChild(i).gameObject;
					piece.AddComponent<Rigidbody2D>();
					piece.GetComponent<SpriteRenderer>().DOColor(new Color(1f, 1f, 1f, 0f), 1f);
				}
			}
			AudioManager.Instance.PlaySoundEffect("Sounds/Pour Cereal", 1f, 0f);
			mould.ShowFruit();
			// Tweening to the current position changes nothing visible and serves as a one-second
			// pause before the mould returns to mouldPos.
			mould.transform.DOMove(mould.transform.position, 1f).OnComplete(delegate
			{
				mould.transform.DOMove(mouldPos.position, 1f).OnComplete(delegate
				{
					ps.Play();
					isFinished = true;
				});
			});
		});
		// tipSequence runs in parallel from the call, so the board tilts from 3 to 4 s, after the
		// pieces are released, and slides away from 4 to 5 s.
		pos += 1f;
		Sequence tipSequence = DOTween.Sequence();
		tipSequence.Insert(pos, choppingBoard.transform.DORotateQuaternion(choppingBoardDropPos.rotation, 1f));
		pos += 1f;
		tipSequence.Insert(pos, choppingBoard.transform.DOMoveX(10f, 1f));
	}

	private void Start()
	{
		// The knife cannot be dragged until its slide-in ends.
		knife.GetComponent<SpriteDrag>().enabled = false;
		AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out", 1f, 0f);
		knife.DOMove(knifePos.position, 1f).OnComplete(delegate
		{
			knife.GetComponent<SpriteDrag>().enabled = true;
		});
	}

	private void Update()
	{
		if (isFinished)
		{
			return;
		}
		if (!_isCutFinished)
		{
			if (_fruitType == 0)
			{
				// Type 0 needs oneFruit[0] to [2] all done, so the array must hold at least three
				// entries.
				if (oneFruit[0].isFinished && oneFruit[1].isFinished && oneFruit[2].isFinished)
				{
					_isCutFinished = true;
				}
			}
			else if (_fruitType == 1)
			{
				if (twoFruit.isFinished)
				{
					_isCutFinished = true;
				}
			}
			else if (_fruitType == 2 && threeFruit.isFinished)
			{
				_isCutFinished = true;
			}
		}
		else if (!_isDropping)
		{
			// Set before DoDrop so later frames skip this branch while the tweens run; isFinished
			// then stops Update entirely.
			_isDropping = true;
			DoDrop();
		}
	}
}
