/*
 * Controls one decoration piece placed on the treat. Init loads the piece's picture and sets its
 * physics by decoration kind. For sprinkles, Update waits until the piece touches the ice cream's
 * collider, then freezes it and reports the spot to a PaintChecker. For other kinds, gravity and
 * the collider are turned off, so the piece stays where it is placed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DecorateItem : MonoBehaviour
{
    public Image img;
    public Rigidbody2D rigidBody;
    public BoxCollider2D collider;
    public PolygonCollider2D iceCreamCollider;
    /// <summary>
    /// The scale the piece tweens to; when it is left at zero, Init uses one.
    /// </summary>
    public Vector3 finalScale;
    private CommonScrollBar.DecorateType _type;
    private PaintChecker _checker;

    // Use this for initialization
    void Start()
    {
        rigidBody.constraints = RigidbodyConstraints2D.FreezePositionY;
        rigidBody.constraints = RigidbodyConstraints2D.FreezePositionX;
    }

    public void Init(int index, CommonScrollBar.DecorateType type, PolygonCollider2D polygonCollider,PaintChecker checker)
    {
        // The folder comes from the cast decoration kind, so DecorateType.none would index past
        // the table and throw.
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
            // Names are built per kind, e.g. fruits index 2 gives "dec_game/fruit/fruit3.png",
            // sprinkles index 0 gives "dec_game/sprinkles/sprinkles1_1.png", and spoon numbering
            // starts at spoon0.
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
        DynamicAsset asset = this.gameObject.AddComponent<DynamicAsset>();
        UnityEngine.Events.UnityAction act = delegate ()
        {
            // Resizes the image to the loaded sprite once DynamicAsset reports that loading is
            // done.
            img.SetNativeSize();
        };
        asset.onInited = new UnityEngine.Events.UnityEvent();
        asset.onInited.AddListener(act);
        asset.autoLoad = true;
        asset.url = filePath + "/" + path + ".png";
        this.gameObject.SetActive(true);
        if(finalScale == Vector3.zero)
        {
            finalScale = Vector3.one;
        }
        this.gameObject.transform.DOScale(finalScale, 0.3f);
        if(type == CommonScrollBar.DecorateType.sprinkles)
        {
            // Only sprinkles are left free of constraints, so they fall under physics onto the ice
            // cream.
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
            if (collider.IsTouching(iceCreamCollider))
            {
                // The collider is disabled just below, so this branch runs only once per piece
                // even while contact continues.
                if (collider.enabled)
                {
                    rigidBody.constraints = RigidbodyConstraints2D.FreezeAll;
                    collider.enabled = false;
                    transform.DOMove(new Vector3(transform.position.x, transform.position.y - 0.2f, transform.position.z), 0.3f).OnComplete(delegate()
                    {
                        // The position is read when the 0.2-unit drop ends, so the checker
                        // receives the spot where the piece came to rest.
                        _checker.OnDataAppend(transform.position, false);
                    });
                }
            }
        }
    }
}
