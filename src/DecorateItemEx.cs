/*
 * The same decoration piece as DecorateItem, but sprinkles are tested against several ice cream
 * colliders. It always scales to one and tolerates a missing PaintChecker. Init picks the image
 * and physics by kind. For sprinkles, Update freezes the piece on its first contact with any
 * listed collider and reports where it settled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DecorateItemEx : MonoBehaviour
{
    public Image img;
    public Rigidbody2D rigidBody;
    public BoxCollider2D collider;
    /// <summary>
    /// Every entry is tested each frame for sprinkles, so the array must be non-null when the type
    /// is sprinkles.
    /// </summary>
    public PolygonCollider2D[] iceCreamCollider;
    public DynamicAsset asset;
    private CommonScrollBar.DecorateType _type;
    private PaintChecker _checker;

    // Use this for initialization
    void Start()
    {
        rigidBody.constraints = RigidbodyConstraints2D.FreezePositionY;
        rigidBody.constraints = RigidbodyConstraints2D.FreezePositionX;
    }

    public void Init(int index, CommonScrollBar.DecorateType type, PolygonCollider2D[] polygonCollider,PaintChecker checker)
    {
        string filePath = CommonDef.GetInstance().getDecorateFilePath((int)type);
        string path = string.Empty;
        _checker = checker;
        iceCreamCollider = polygonCollider;
        _type = type;
        if (type == CommonScrollBar.DecorateType.sprinkles)
        {
            path = CommonDef.GetInstance().getSprinklesIconPath(index);
        }
        else if (type == CommonScrollBar.DecorateType.fruits)
        {
            // E.g. fruits index 0 gives "fruit1.png", and candies or syrup index 0 give "1.png"
            // inside their own folders.
            path = "fruit" + (index + 1);
        }
        else if (type == CommonScrollBar.DecorateType.candies)
        {
            path = (index + 1).ToString();
        }
        else if (type == CommonScrollBar.DecorateType.syrup)
        {
            path = (index + 1).ToString();
        }
        else if (type == CommonScrollBar.DecorateType.spoon)
        {
            path = "spoon" + index.ToString();
        }
        // Init loads through a DynamicAsset of its own, so the asset field is never set here.
        DynamicAsset addedAsset = this.gameObject.AddComponent<DynamicAsset>();
        UnityEngine.Events.UnityAction act = delegate ()
        {
            img.SetNativeSize();
        };
        addedAsset.onInited = new UnityEngine.Events.UnityEvent();
        addedAsset.onInited.AddListener(act);
        addedAsset.autoLoad = true;
        addedAsset.url = filePath + "/" + path + ".png";
        this.gameObject.SetActive(true);
        // Always grows to unit scale over 0.3 s; there is no finalScale field here.
        this.gameObject.transform.DOScale(Vector3.one, 0.3f);
        if (type == CommonScrollBar.DecorateType.sprinkles)
        {
            rigidBody.constraints = RigidbodyConstraints2D.None;
        }
        else
        {
            rigidBody.gravityScale = 0f;
            collider.enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(_type == CommonScrollBar.DecorateType.sprinkles)
        {
            // Once the first touching collider has disabled ours, the enabled check skips the
            // remaining polygons, so only one report is made.
            foreach(PolygonCollider2D polygon in iceCreamCollider)
            {
                if (collider.IsTouching(polygon))
                {
                    if (collider.enabled)
                    {
                        rigidBody.constraints = RigidbodyConstraints2D.FreezeAll;
                        collider.enabled = false;
                        transform.DOMove(new Vector3(transform.position.x, transform.position.y - 0.2f, transform.position.z), 0.3f).OnComplete(delegate ()
                        {
                            // With a null checker the report is skipped, but the piece is still
                            // frozen and moved.
                            if (_checker != null)
                            {
                                _checker.OnDataAppend(transform.position, false);
                            }
                        });
                    }
                }
            }
        }
    }
}
