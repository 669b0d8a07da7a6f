/*
 * Drives the home screen. Start enters the home module, plays the music and title voice, and flies
 * the logo in before popping up the play button. OnGameStart records the scene name, then the
 * OnStart coroutine plays particles under the mask for 1.5s before the loading object loads the
 * choice scene. Update counts time since the title voice last started, so OnTittleClick replays it
 * only after the clip ends, and opens the exit box on Escape unless loading is showing.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HomeScript : MonoBehaviour
{
    public Transform btnPlay;
    public Transform logo;
    public ParticleSystem ps;
    public Transform mask;
    public loading loadingPrefab;
    public AudioClip bgMusic;
    public AudioClip vo;
    public ExitBox exitBox;

    private float _titleLength;
    private float _timePass;
    private string androidPrivacyUrl = "https://www.studio.example/privacy/";
    private string iosPrivacyUrl = "https://www.studio.example/privacy/";

    void Start()
    {
        // The second argument is true while ads have not been removed by purchase.
        ModuleManager.Instance.EnterModule("food1.0_home", !PluginManager.Instance.IsAdRemovedByIAP);
        // This is the clip length in seconds, and title replays are blocked until this much time
        // has passed.
        _titleLength = vo.length;
        logo.gameObject.SetActive(false);
        btnPlay.gameObject.SetActive(false);
        logo.gameObject.SetActive(true);
        if (bgMusic != null)
        {
            AudioManager.Instance.PlayBgMusic(bgMusic,true);
        }

        if (vo != null)
        {
            AudioManager.Instance.PlaySoundEffect(vo,1f,0f);
        }
        
        // The logo starts offset by (4, 1.5) at 40% scale and eases back to its scene position and
        // full scale over 1s. The play button only appears after that.
        Vector3 sPos = logo.position;
        Vector3 offSet = new Vector3(4f, 1.5f, 0f);
        logo.position = logo.position + offSet;
        logo.localScale = new Vector3(0.4f, 0.4f, 1f);
        logo.DOMove(sPos, 1f).SetEase(Ease.OutExpo);
        logo.DOScale(Vector3.one, 1f).SetEase(Ease.Linear)
            .OnComplete(delegate ()
            {
                btnPlay.localScale = new Vector3(0f, 0f, 1f);
                btnPlay.gameObject.SetActive(true);
                btnPlay.DOScale(Vector3.one,0.5f);
            });
    }

    public void showAds()
    {
        if (!PluginManager.Instance.IsAdRemovedByIAP)
        {
            PluginManager.Instance.adsPlugin.ShowAd(2722);
        }
    }
    
    public void OnTittleClick()
    {
        if (vo != null)
        {
            // Update caps _timePass at _titleLength, so this holds once a full clip length has
            // passed; resetting it to zero blocks taps while the clip plays.
            if (_timePass >= _titleLength)
            {
                _timePass = 0;
                AudioManager.Instance.PlaySoundEffect(vo,1f,0f);
            }
        }
    }
    
    public void OnGameStart()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button",1f,0f);
        CommonDef.GetInstance().setPreSceneName("HomeScene");
        StartCoroutine(OnStart());
    }

    private IEnumerator OnStart()
    {
        mask.gameObject.SetActive(true);
        ps.Play();
        // The mask stays on for 1.5s while the particles play, then the loading object takes over.
        yield return new WaitForSeconds(1.5f);
        mask.gameObject.SetActive(false);
        ChooseScene.isShowScene = false;
        loadingPrefab.gameObject.SetActive(true);
        loadingPrefab.GoToScene("ChooseScene");
    }

    public void OnClickPrivacy()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0f);
        Application.OpenURL(androidPrivacyUrl);
    }
    
    public void OnStore()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0f);
        CommonDef.GetInstance().ShowStore(transform, null);
    }

    public void OnClickRateUs()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0f);
        mask.gameObject.SetActive(true);
        // The mask is removed only when RateUs calls back.
        CommonDef.GetInstance().RateUs(transform, () => { mask.gameObject.SetActive(false); });
    }

    void Update()
    {
        _timePass += Time.deltaTime;
        if (_timePass >= _titleLength)
        {
            _timePass = _titleLength;
        }

        // Escape is ignored while the loading object is active, so the exit box cannot open during
        // a scene load.
        if (!loadingPrefab.gameObject.activeSelf)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                exitBox.Show();
            }
        }
        
    }
}
