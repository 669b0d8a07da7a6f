/*
 * Runs the dessert selection scene. Start plays the looping cloud, water and swim ring tweens,
 * sizes the scroll and mask to the screen, and may offer a rating prompt. On the first visit in a
 * run it plays an automatic scroll-in; on later visits it shows an ad instead, unless ads were
 * removed. Update plays alternating water sounds. Each booth handler blocks input, plays feedback
 * and loads that booth's scene after a delay through the loading prefab.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChooseScene : MonoBehaviour {

    /// <summary>
    /// Static, so it keeps its value across scene loads; only the first visit in a run plays the
    /// scroll-in.
    /// </summary>
    public static bool isShowScene = false;
    public AudioClip bgMusic;

    private float _timePassed;
   
    public Transform[] cloud;
    public Transform[] cloudPos;

    public Transform[] water;
    public Transform[] waterPos;

    public ParticleSystem[] ps;
    public ObjectJump[] jump;

    public loading loadingPrefab;
    public ScrollRect scroll;
    public Transform mask;

    public Transform swimRing;
    public Canvas can;

    private int _waterVoiceIndex = 1;

    void Awake()
    {
        AudioManager.Instance.PlaySoundEffect("VO/So many desserts booths around the pool", 1f);
        AudioManager.Instance.PlaySoundEffect("VO/Which one do you want to try", 1f,3.5f);
    }
    
    void Start ()
    {
        ModuleManager.Instance.EnterModule("food1.0_select");
        // Offers a rating only when the previous scene recorded through setPreSceneName matches
        // getSceneName(2) and the user has not rated yet.
        if(CommonDef.GetInstance().getPreSceneName() == CommonDef.GetInstance().getSceneName(2) && !PluginManager.Instance.HasRated())
        {
            CommonDef.GetInstance().RateUs(transform);
        }
        //scene ani
        cloud[0].DOLocalMove(cloudPos[0].localPosition, 30f).SetLoops(-1);
        cloud[1].DOLocalMove(cloudPos[1].localPosition, 30f).SetLoops(-1);

        water[0].DOLocalMove(waterPos[0].localPosition, 30f).SetLoops(-1);
        water[1].DOLocalMove(waterPos[1].localPosition, 30f).SetLoops(-1);

        //ring ani
        Sequence seqRing = DOTween.Sequence();
        // Targets are computed once from the ring's starting x, so they are absolute. The ring
        // moves to start+5 from 0 to 1 s, pauses, moves to start-10 from 2 to 4 s, pauses, and
        // moves to start-5 from 5 to 5.5 s, then the sequence loops.
        float sRTime = 0f;
        seqRing.Insert(sRTime, swimRing.DOLocalMoveX(swimRing.localPosition.x+5, 1f));

        sRTime += 2f;
        seqRing.Insert(sRTime, swimRing.DOLocalMoveX(swimRing.localPosition.x-10, 2f));

        sRTime += 3f;
        seqRing.Insert(sRTime, swimRing.DOLocalMoveX(swimRing.localPosition.x-5, 0.5f));
        seqRing.SetLoops(-1);

        // The *100 and /100 cancel, so this is the screen width divided by the canvas x scale;
        // after rounding up below, a value of 10.24 becomes 11.
        float sCWidth = Native2dScreenUtil.GetScreenWidth() * 100f / can.transform.localScale.x / 100f;
        float sCHeight = Native2dScreenUtil.GetScreenHeight() * 100f / can.transform.localScale.y / 100f;
        int width = Mathf.CeilToInt(sCWidth);
        int height = Mathf.CeilToInt(sCHeight);

        // The scroll and mask are both sized to cover the whole screen in canvas units.
        RectTransform rScroll = scroll.GetComponent<RectTransform>();
        RectTransform rMask = mask.GetComponent<RectTransform>();
        if(rScroll != null)
        {
            rScroll.sizeDelta = new Vector2(width, height);
        }
        if(rMask != null)
        {
            rMask.sizeDelta = new Vector2(width, height);
        }

        if (bgMusic != null)
        {
            AudioManager.Instance.PlayBgMusic(bgMusic, true);
        }

        if (!isShowScene)
        {
            isShowScene = true;
            showScene();
        }
        else
        {
            showAds();
        }
    }

    public void showAds()
    {
        if (!PluginManager.Instance.IsAdRemovedByIAP)
        {
            PluginManager.Instance.adsPlugin.ShowAd(2722);
        }
    }

    private void showScene()
    {
        // The mask blocks input and the scroll is disabled while it moves from the right end to
        // the left over 3 seconds; both are restored on completion.
        mask.gameObject.SetActive(true);
        scroll.enabled = false;
        scroll.horizontalNormalizedPosition = 1;
        scroll.DOHorizontalNormalizedPos(0, 3f).OnComplete(() => {
            scroll.enabled = true;
            mask.gameObject.SetActive(false);
        });
    }

    void Update ()
    {
        _timePassed += Time.deltaTime;
        // Every 5 seconds a water sound plays, alternating "Water lake 1" and "Water lake 2":
        // after 2 plays, the index reaches 3 and wraps to 1.
        if (_timePassed >= 5.0f)
        {
            _timePassed = 0;
            AudioManager.Instance.PlaySoundEffect("Sounds/Water lake " + _waterVoiceIndex, 1f);
            _waterVoiceIndex++;
            if (_waterVoiceIndex >= 3)
            {
                _waterVoiceIndex = 1;
            }
        }
    }

    /// <summary>
    /// Always returns true, so the level checks in the booth handlers never block.
    /// </summary>
    public bool CheckUnlock(int level)
    {
        return true;
    }

    /// <summary>
    /// Each booth handler uses one index for ps, jump and EnterScene, so those arrays need at least
    /// five entries. The mask stops further taps during the 2.4 second wait.
    /// </summary>
    public void OnFruityIceLollyPenClick()
    {
        if (!CheckUnlock(2))
        {
            return;
        }
        mask.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("Sounds/Shop door bell");
        AudioManager.Instance.PlaySoundEffect("VO/Fruity ice lolly pen");
        ps[1].Play();
        jump[1].OnJump();
        StartCoroutine(EnterScene(1));
    }

    public void OnFruityNeapolitanIceLollyLoafClick()
    {
        if (!CheckUnlock(3))
        {
            return;
        }
        mask.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("Sounds/Shop door bell");
        AudioManager.Instance.PlaySoundEffect("VO/Fruity Neapolitan ice lolly loaf");
        ps[2].Play();
        jump[2].OnJump();
        StartCoroutine(EnterScene(2));
    }

    public void OnRainbowPopsicleClick()
    {
        if (!CheckUnlock(5))
        {
            return;
        }
        mask.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("Sounds/Shop door bell");
        AudioManager.Instance.PlaySoundEffect("VO/Rainbow popsicle");
        ps[4].Play();
        jump[4].OnJump();
        StartCoroutine(EnterScene(4));
    }

    public void OnSunshineLollyClick()
    {
        mask.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("Sounds/Shop door bell");
        AudioManager.Instance.PlaySoundEffect("VO/Sunshine lolly");
        ps[0].Play();
        jump[0].OnJump();
        StartCoroutine(EnterScene(0));
    }

    public void OnYogurtSwirlClick()
    {
        if (!CheckUnlock(4))
        {
            return;
        }
        mask.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("Sounds/Shop door bell");
        AudioManager.Instance.PlaySoundEffect("VO/Yogurt swirl");
        ps[3].Play();
        jump[3].OnJump();
        StartCoroutine(EnterScene(3));
    }

    public void OnBackHome()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        StartCoroutine(BackHome());
    }

    IEnumerator BackHome()
    {
        // Gives the click sound time to play before the loading screen appears.
        yield return new WaitForSeconds(0.5f);
        loadingPrefab.gameObject.SetActive(true);
        CommonDef.GetInstance().setPreSceneName("ChooseScene");
        loadingPrefab.GoToScene("HomeScene");
    }

    IEnumerator EnterScene(int index)
    {
        yield return new WaitForSeconds(2.4f);
        // Records this scene so the next scene can tell where the player came from, as this
        // scene's Start does with getPreSceneName.
        CommonDef.GetInstance().setPreSceneName("ChooseScene");
        loadingPrefab.gameObject.SetActive(true);
        loadingPrefab.GoToScene(CommonDef.GetInstance().getSceneName(index));
    }
    
}
