/*
 * Runs a water-filling step. After the kettle slides in, the tap button is enabled, and each tap
 * toggles the tap sprite and the falling-water stream. While the stream is on, Update raises the
 * kettle's fill and alternates the stream sprite. Once the fill reaches half, it plays praise,
 * resets the tap sprite and hides the stream, after which isFinished blocks further taps and
 * filling.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class GetWaterView : MonoBehaviour
{
    public Image waterInKettle;
    public Transform fallWater;
    public Transform kettle;
    public Transform kettlePos;
    public Transform tap;
    /// <summary>
    /// Whether water is currently running; Ontap toggles it and Update reads it to drive the
    /// filling.
    /// </summary>
    bool _isStartfall;
    int _step = 0;
    public bool isFinished = false;
    public HandTips hand;

    public Button btnNext;
    public Transform UI;

    public void Show()
    {
        gameObject.SetActive(true);
        UI.gameObject.SetActive(true);
    }

    public void ShowNextButton()
    {
        if (btnNext.gameObject.activeSelf == false)
        {
            btnNext.gameObject.SetActive(true);
            btnNext.transform.DOScale(Vector3.one, 0.5f);
        }
    }

    public void hide()
    {
        btnNext.gameObject.SetActive(false);
        btnNext.transform.localScale = Vector3.zero;
        gameObject.SetActive(false);
        UI.gameObject.SetActive(false);
    }

    public void Ontap()
    {
        if (!isFinished)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Press keyboard", 1f, 0f);
            if (!_isStartfall)
            {
                tap.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("Tap/tap_down", typeof(Sprite)) as Sprite;
                fallWater.gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("VO/Nice", 1.0f, 0);
                AudioManager.Instance.PlaySoundEffect("Sounds/Pouring juice", 1.0f, 0);
            }
            else
            {
                tap.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("Tap/tap_up", typeof(Sprite)) as Sprite;
                fallWater.gameObject.SetActive(false);
            }
            // Flipped after the branch, so the branch above acts on the state from before this
            // tap.
            _isStartfall = !_isStartfall;
        }
    }

    // Use this for initialization
    void Start()
    {
        // The tap's Button component stays disabled until the kettle has arrived, so early taps do
        // nothing.
        tap.gameObject.GetComponent<Button>().enabled = false;
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out", 1.0f, 0);
        AudioManager.Instance.PlaySoundEffect("VO/Then heat 500-mililiter water to soak the sliced carrots", 1, 0);
        kettle.DOMove(kettlePos.position, 1.0F, false).OnComplete(() =>
        {
            tap.gameObject.GetComponent<Button>().enabled = true;
            hand.ShowHand();
        });
    }

    // Update is called once per frame
    void Update()
    {

        if (!isFinished && _isStartfall)
        {
            // Fill rises 0.15 per second, so the 0.5 finish line below is reached after about 3.3
            // seconds of running water.
            waterInKettle.fillAmount += Time.deltaTime * 0.15f;
            // The threshold grows by 0.045 per step, giving a sprite change every 0.3 seconds of
            // flow; the suffix alternates 2, 1, 2 as _step goes 1, 2, 3.
            if (waterInKettle.fillAmount >= _step * 0.3f * 0.15f)
            {
                _step++;
                string path = "water/water_sunshine_" + (_step % 2 + 1);
                fallWater.gameObject.GetComponent<Image>().overrideSprite = Resources.Load(path, typeof(Sprite)) as Sprite;
            }
            if (waterInKettle.fillAmount >= 0.5f)
            {
                AudioManager.Instance.PlaySoundEffect("VO/Good job", 1, 0);
                // _isStartfall is left true here; isFinished alone stops both the filling and
                // Ontap.
                isFinished = true;
                tap.gameObject.GetComponent<Image>().overrideSprite = Resources.Load("Tap/tap_up", typeof(Sprite)) as Sprite;
                fallWater.gameObject.SetActive(false);
            }
        }
    }
}
