/*
 * Runs a pouring step. Init loads the sprites for the chosen mould and tweens the parts into
 * place. Update then waits until the player drags the bowl so that its trigger point lies inside
 * col. A chain of tweens then aligns and tilts the bowl, shows the liquid, fills juiceInMould over
 * three seconds and slides the bowl away. While the pour runs, _isStart makes Update cycle the
 * liquid's image url through three frames, and isFinished, set at the end of the chain, stops all
 * further Update work.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class IntoMouldView : MonoBehaviour
{
    public Transform up;
    public Transform down;
    public Transform mouldPos;
    public Transform bowlPos;
    public Transform bowl;
    public Transform liquid;
    public Image shadow;
    public Image juiceInMould;
    public UGUIDrag drag;
    public BoxCollider2D col;
    public HandTips hand;
    /// <summary>
    /// _step counts liquid frames shown and _duration is the pour time elapsed; together they pace
    /// the frame cycle in Update.
    /// </summary>
    private int _step;
    private float _duration;
    private bool _isStart;
    public bool isFinished;
    public ParticleSystem ps;
    public Button btnNext;
    public Transform UI;

    // Use this for initialization
    void Start()
    {

    }

    public void Show()
    {
        gameObject.SetActive(true);
        UI.gameObject.SetActive(true);
    }
    public void ShowNextButton()
    {
        if (!btnNext.gameObject.activeSelf)
        {
            btnNext.gameObject.SetActive(true);
            // The button grows from the zero scale that hide sets, and the activeSelf check keeps
            // repeated calls from restarting the tween.
            btnNext.transform.DOScale(Vector3.one, 0.5f);
        }
    }
    public void hide()
    {
        btnNext.gameObject.SetActive(false);
        // Scale is reset so the next ShowNextButton grows the button again from zero.
        btnNext.transform.localScale = Vector3.zero;
        gameObject.SetActive(false);
        UI.gameObject.SetActive(false);
    }
    public void Init(int mouldIndex)
    {
        // mouldIndex is zero-based, so index 0 loads "mould/mold1" from Resources synchronously.
        up.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("mould/mold" + (mouldIndex + 1).ToString(), typeof(Sprite)) as Sprite;
        up.gameObject.GetComponent<Image>().SetNativeSize();
        // The other three images load through coroutines and finish after Init returns; shadow and
        // juiceInMould are only activated in their callbacks, once their sprites exist.
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "mould/d" + (mouldIndex + 1).ToString() + ".png", down.gameObject.GetComponent<Image>()));
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "mould/shadow" + (mouldIndex + 1).ToString() + ".png", shadow, () =>
        {
            shadow.gameObject.SetActive(true);
            shadow.gameObject.AddComponent<Mask>();
        }));
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "mould/ice" + (mouldIndex + 1).ToString() + ".png", juiceInMould, () =>
        {
            juiceInMould.gameObject.SetActive(true);
        }));
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
        // The steps run in sequence: down slides to world x 10 in 1 s, then up turns to mouldPos's
        // rotation in 1 s, and only then does the bowl move in and the hand hint appear.
        down.DOMoveX(10f, 1f).OnComplete(() =>
        {
            up.DORotateQuaternion(mouldPos.rotation, 1f).OnComplete(() =>
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
                bowl.DOMove(bowlPos.position, 1f);
                hand.ShowHand();
            });
        });
    }
    // Update is called once per frame
    void Update()
    {
        if (!isFinished)
        {
            if (!_isStart)
            {
                if (Input.GetMouseButton(0) && drag.isDragging)
                {
                    // OverlapPoint tests the drag's trigger point in world space against the mould
                    // collider.
                    if (col.OverlapPoint(drag.triggerPos.position))
                    {
                        drag.OnEndDrag(null);
                        // Disabling the drag stops the player from moving the bowl while the
                        // tweens below place and tilt it.
                        this.drag.enabled = false;
                        bowl.DOMove(bowlPos.position, 1f).OnComplete(() =>
                        {
                            bowl.DORotateQuaternion(bowlPos.rotation, 1f).OnComplete(() =>
                             {
                                 // _isStart is only set once the bowl is aligned, which switches
                                 // Update into the frame-cycling branch.
                                 _isStart = true;
                                 liquid.gameObject.SetActive(true);
                                 AudioManager.Instance.PlaySoundEffect("Sounds/Pouring juice");
                                 juiceInMould.DOFillAmount(1f, 3f).OnComplete(() =>
                                 {
                                     liquid.gameObject.SetActive(false);
                                     bowl.DOMoveX(10f, 1f).OnComplete(() =>
                                       {

                                           AudioManager.Instance.PlaySoundEffect("VO/Nice");
                                           // Setting isFinished makes Update skip everything from
                                           // the next frame on.
                                           isFinished = true;
                                           _isStart = false;
                                           ps.Play();
                                       });
                                 });
                             });
                        });
                    }
                }
            }
            else
            {
                _duration += Time.deltaTime;
                // _step starts at 0, so the first frame switches at once: _step becomes 1 and
                // index is 1 % 3 + 1 = 2. At 0.2 s index becomes 3, and at 0.4 s it becomes 1, so
                // the frames cycle 2, 3, 1 every 0.2 s.
                if (_duration >= _step * 0.2f)
                {
                    _step++;
                    int index = _step % 3 + 1;
                    liquid.gameObject.GetComponent<DynamicAsset>().url = "sunshineBowl/" + index.ToString() + ".png";
                }
            }
        }
    }
}
