/*
 * Carries cut fruit from the board into a bowl. InitData hides the placeholder icons and spawns
 * either three copies of the fruit prefab at the three slot markers or one copy. DoDrop shrinks
 * the fruit, moves the board to MovePos and hands the fruit to the bowl. It then tilts the board,
 * brings it back level and calls cutView.OnDropFinish. Start records the board's pose, which Reset
 * and DoDrop return to.
 */
using DG.Tweening;
using UnityEngine;

public class ChoppingBoardDrop : MonoBehaviour
{

    public EdgeCollider2D Collider1;
    public FruitIcon fruitOne1;
    public FruitIcon fruitOne2;
    public FruitIcon fruitOne3;
	public FruitIcon fruitThree;
    public CutViewController cutView;
    public Transform bowl;
    
    private FruitIcon _fruitOne1;
    private FruitIcon _fruitOne2;
    private FruitIcon _fruitOne3;
	private FruitIcon _fruitThree;
    public Transform MovePos;
    
    /// <summary>
    /// Start pose recorded in Start; Reset and the end of DoDrop return the board to it.
    /// </summary>
    private Vector3 _pos;
    private Quaternion _rotation;
    /// <summary>
    /// Remembered so DoDrop knows which fruit references InitData filled.
    /// </summary>
    private Fruit.FruitType _type;
    
    void Start ()
    {
        _pos = transform.position;
        _rotation = transform.rotation;
    }

    public void InitData(FruitInfo finfo)
    {
		// The scene icons are only slot markers and are hidden; the visible fruit comes from new
		// instances of Prefabs/{name}.
		fruitThree.gameObject.SetActive(false);
        fruitOne1.gameObject.SetActive(false);
        fruitOne2.gameObject.SetActive(false);
        fruitOne3.gameObject.SetActive(false);
        _type = finfo._type;
        // One spawns three copies of the fruit prefab at the three slot markers; other types
        // spawn a single instance with its prefab's own local position.
        if (finfo._type == Fruit.FruitType.One)
        {
            GameObject fruitPrefab1 = (GameObject)Resources.Load("Prefabs/" + finfo._fruitName);
            GameObject fruit1 = GameObject.Instantiate(fruitPrefab1);
            fruit1.transform.parent = transform;
            // Assigning parent keeps the world position, so setting the position next puts the
            // fruit exactly on the slot marker.
            fruit1.transform.position = fruitOne1.transform.position;
            _fruitOne1 = fruit1.GetComponent<FruitIcon>();

            GameObject fruitPrefab2 = (GameObject)Resources.Load("Prefabs/" + finfo._fruitName);
            GameObject fruit2 = GameObject.Instantiate(fruitPrefab2);
            fruit2.transform.parent = transform;
            fruit2.transform.position = fruitOne2.transform.position;
            _fruitOne2 = fruit2.GetComponent<FruitIcon>();

            GameObject fruitPrefab3 = (GameObject)Resources.Load("Prefabs/" + finfo._fruitName);
            GameObject fruit3 = GameObject.Instantiate(fruitPrefab3);
            fruit3.transform.parent = transform;
            fruit3.transform.position = fruitOne3.transform.position;
            _fruitOne3 = fruit3.GetComponent<FruitIcon>();
            
            _fruitOne1.Init(finfo);
            _fruitOne2.Init(finfo);
            _fruitOne3.Init(finfo);
        }
        else
        {
            GameObject fruitPrefab = (GameObject)Resources.Load("Prefabs/" + finfo._fruitName);
            GameObject fruit = GameObject.Instantiate(fruitPrefab);
            fruit.transform.SetParent(transform, false);
            _fruitThree = fruit.GetComponent<FruitIcon>();
            _fruitThree.Init(finfo);
        }
    }

    /// <summary>
    /// Restores only the board's position and rotation, not the fruit or Collider1.
    /// </summary>
    public void Reset()
    {
        transform.position = _pos;
        transform.rotation = _rotation;
    }

    /// <summary>
    /// Requires InitData to have run, since it uses the FruitIcon references set there.
    /// </summary>
    public void DoDrop()
    {
        if (_type == Fruit.FruitType.One)
        {
            // Each fruit shrinks to 0.6 scale while the board moves, so it lands smaller in the
            // bowl.
            _fruitOne1.transform.DOScale(new Vector3(0.6f, 0.6f, 0.6f), 1f);
            _fruitOne2.transform.DOScale(new Vector3(0.6f, 0.6f, 0.6f), 1f);
            _fruitOne3.transform.DOScale(new Vector3(0.6f, 0.6f, 0.6f), 1f);
        }
        else
        {
            _fruitThree.transform.DOScale(new Vector3(0.6f, 0.6f, 0.6f), 1f);
        }
        transform.DOMove(MovePos.position, 1f).OnComplete(()=>{
            if (_type == Fruit.FruitType.One)
            {
                // Reparenting to the bowl before the tilt leaves the fruit where the board
                // stopped, so the board rotates and returns without it.
                _fruitOne1.transform.parent = bowl;
                _fruitOne2.transform.parent = bowl;
                _fruitOne3.transform.parent = bowl;
            }
            else
            {
                _fruitThree.transform.parent = bowl;
            }
            // Collider1 is turned off once the board has tilted; neither this chain nor Reset
            // turns it back on.
            transform.DORotate(new Vector3(0f, 0f, 70f), 1f).OnComplete(() => {
                Collider1.enabled = false;
				AudioManager.Instance.PlaySoundEffect("Sounds/Fall down");
                transform.DOMove(_pos, 1f).OnComplete(() => {
                    transform.DORotate(new Vector3(0f, 0f, 0f), 1f).OnComplete(() => {
                        // Reached only after the whole chain: move 1 s, tilt 1 s, return 1 s,
                        // level 1 s, about 4 seconds in all.
                        cutView.OnDropFinish();
                    });
                });
        });
        });
    }
    
    void Update ()
    {
	}
}
