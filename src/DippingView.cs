/*
 * Runs the dipping step. Init sets up the sprites and slides the food in, and a downward swipe
 * then sends the model off screen and enables dragging. Dragging the food's trigger point into the
 * BoxCollider2D hides the food and plays the dipping animation. Update then polls the animation
 * until it stops and sets isFinished. The private flags gate each phase so input from one phase
 * cannot trigger the next early.
 */
using UnityEngine;
using DG.Tweening;

public class DippingView : MonoBehaviour
{
    public GameObject food;
    public Transform model;
    public Transform iceCream;
    public Transform iceCreamAnim;
    public Transform chocolate;
    public Transform chocolateAnim;
    public Transform littleChocolateAnim;
    public Transform chocolateInBowl;
    public HandTips hand;
    public HandTips handForDipping;
    public GameObject goAnimPlayer;
    public Animation animPlayer;
    public BoxCollider2D col;
    public FruitModelForSprite fruit;
    public FruitModelForSprite fruitForDipping;
    

    /// <summary>
    /// Screen position at button press, compared on release to detect the swipe.
    /// </summary>
    Vector3 _mousePos;

    /// <summary>
    /// While true, the swipe check is off. Init sets it before the slide-in tween and the tween's
    /// completion clears it, so a swipe counts only once the food has arrived.
    /// </summary>
    bool _isModelMovedOut;

    int _chocolateIndex;
    int _juiceIndex;
    Fruit.FruitIndex _fruitIndex;
    bool _isStartDipping;

    bool _isAnimationPlayed;
    bool _isAnimationPlaying;
    public bool isFinished;

    void Start()
    {
        // Dragging stays disabled until the model has been swiped away.
        food.GetComponent<SpriteDrag>().enabled = false;
    }

    public void Init(int chocolateIndex, int juiceIndex, Fruit.FruitIndex fruitIndex)
    {
        _chocolateIndex = chocolateIndex;
        _fruitIndex = fruitIndex;
        _juiceIndex = juiceIndex;
        isFinished = false;
        food.SetActive(true);
        // Each flag is reset so Init can start the step over on a reused view.
        _isModelMovedOut = true;
        _isStartDipping = false;
        _isAnimationPlaying = false;
        _isAnimationPlayed = false;

        // The cup sprite comes from StreamingAssets through a coroutine, so it may appear a few
        // frames after the Resources sprites below. For juiceIndex 3 the file is
        // "juiceincup/3.1.png".
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "juiceincup/" + _juiceIndex + ".1.png", iceCream.gameObject, null));


        fruit.Init(fruitIndex);
        fruitForDipping.Init(fruitIndex);
        SpriteRenderer sr = iceCreamAnim.gameObject.GetComponent<SpriteRenderer>();
        sr.sprite = Resources.Load("juiceice/"+_juiceIndex +".0", typeof( Sprite ))as Sprite ;

        
        sr = chocolate.gameObject.GetComponent<SpriteRenderer>();
        sr.sprite = Resources.Load("chocolate/icecream/p"+chocolateIndex, typeof( Sprite ))as Sprite ;
        
        
        sr = chocolateAnim.gameObject.GetComponent<SpriteRenderer>();
        sr.sprite = Resources.Load("chocolate/icecream/p"+chocolateIndex, typeof( Sprite ))as Sprite ;

        sr = chocolateInBowl.gameObject.GetComponent<SpriteRenderer>();
        sr.sprite = Resources.Load("chocolate/dipping/"+chocolateIndex, typeof( Sprite ))as Sprite ;

        sr = littleChocolateAnim.gameObject.GetComponent<SpriteRenderer>();
        sr.sprite = Resources.Load("chocolate/dipping/"+chocolateIndex+"_1", typeof( Sprite ))as Sprite ;

        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out", 1, 0);
        // Once the food reaches x 1.8 after one second, the hint appears and the swipe check
        // opens.
        food.transform.DOMoveX(1.8f, 1).OnComplete(() =>
        {
            hand.ShowHand();
            _isModelMovedOut = false;
        });
    }

    void Awake()
    {
        // Subscribed in Awake, which runs before Start disables the component, so the handler is
        // attached once per instance.
        food.GetComponent<SpriteDrag>().OnBeginDragAction += OntouchDown;
    }

    void OntouchDown(SpriteDrag drag)
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Drag corn", 1, 0);
    }

    // Update is called once per frame
    void Update()
    {
        if (!_isModelMovedOut)
        {
            if (Input.GetMouseButtonDown(0))
            {
                _mousePos = Input.mousePosition;
            }
            if (Input.GetMouseButtonUp(0))
            {
                Vector3 mousePos = Input.mousePosition;

                // Screen y grows upward, so a release more than 5 pixels below the press counts as
                // a downward swipe. For example, a press at y 300 and a release at y 290 gives 10,
                // which passes.
                if (_mousePos.y - mousePos.y > 5)
                {
                    // Set at once so further releases during the one-second tween do nothing.
                    // Dipping is only enabled in the tween's completion.
                    _isModelMovedOut = true;
                    AudioManager.Instance.PlaySoundEffect("Sounds/Soda cup", 1, 0);
                    AudioManager.Instance.PlaySoundEffect("VO/Wow! You are so talented", 1, 0);
                    model.DOMoveY(-10, 1).OnComplete(() =>
                    {
                        model.gameObject.SetActive(false);
                        handForDipping.ShowHand();
                        _isStartDipping = true;
                        food.GetComponent<SpriteDrag>().enabled = true;
                    });
                }
            }
        }
        if (_isModelMovedOut && _isStartDipping)
        {
            if (food.GetComponent<SpriteDrag>().isDragging)
            {
                if (Input.GetMouseButton(0))
                {
                    // Overlap is tested on the drag's trigger point, not on the pointer, and only
                    // while the button is still held.
                    if (col.OverlapPoint(food.GetComponent<SpriteDrag>().triggerPos.position))
                    {
                        // Turning off drag and _isStartDipping makes the dip fire once, and the
                        // animation object replaces the hidden food.
                        food.GetComponent<SpriteDrag>().enabled = false;
                        _isStartDipping = false;
                        goAnimPlayer.SetActive(true);
                        food.SetActive(false);
                        animPlayer.Play();
                        AudioManager.Instance.PlaySoundEffect("Sounds/Liquid hit", 1, 1);
                        AudioManager.Instance.PlaySoundEffect("VO/Fabulous", 1, 1);
                        _isAnimationPlaying = true;
                    }
                }
            }
        }

        // _isAnimationPlayed latches after the animation stops, so isFinished is set only once per
        // Init.
        if (!_isAnimationPlayed && _isAnimationPlaying)
        {
            if (!animPlayer.isPlaying)
            {
                _isAnimationPlayed = true;
                isFinished = true;

            }
        }

    }
}
