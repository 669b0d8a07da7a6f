/*
 * Runs a rating popup: bg scales in with a back ease, and clicks are ignored until that ends. Each
 * button then blocks further clicks while it animates. Yes and close shrink bg, call showEnd and
 * destroy the object; closeSecondText instead swaps the first text and button for the second pair,
 * scales back in and allows clicks again.
 */
using UnityEngine;
using DG.Tweening;

public class RateUsManager : MonoBehaviour
{

    public Transform bg;
    public System.Action showEnd;
    public GameObject[] goText;
    public GameObject[] goButton;

    /// <summary>
    /// Starts true so the buttons do nothing until the opening tween completes.
    /// </summary>
    private bool isClick = true;

    // Use this for initialization
    void Start()
    {
        bg.localScale = Vector3.zero;
        bg.DOScale(1f, 0.7f).SetEase(Ease.OutBack).SetId(this.gameObject).OnComplete(() =>
        {
            isClick = false;
        });
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void yesClick()
    {
        if (isClick)
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0f);

        isClick = true;
        PlayerPrefs.SetInt("isGotoRateus", 1);
        PlayerPrefs.Save();
        bg.DOScale(0f, 0.7f).SetEase(Ease.InBack).OnComplete(() =>
        {
            // Tweens tagged with this object as id are killed without jumping to their end, before
            // the object is destroyed.
            DOTween.Kill(this.gameObject, false);
            if (showEnd != null)
            {
                showEnd();
            }
            Destroy(this.gameObject);
        }).SetId(this.gameObject);
        // The rate call runs right away, not after the closing tween.
        PluginManager.Instance.internalSDk.rateUs();
    }

    public void closeClick()
    {
        if (isClick)
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0f);
        isClick = true;
        bg.DOScale(0f, 0.7f).SetEase(Ease.InBack).OnComplete(() =>
        {
            DOTween.Kill(this.gameObject, false);
            if (showEnd != null)
            {
                showEnd();
            }
            Destroy(this.gameObject);
        }).SetId(this.gameObject);
    }

    public void closeSecondText()
    {
        if (isClick)
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0f);
        isClick = true;
        bg.DOScale(Vector3.zero, 0.5f).OnComplete(() => {

            // Needs at least two entries in both goText and goButton.
            goText[0].SetActive(false);
            goButton[0].SetActive(false);
            goText[1].SetActive(true);
            goButton[1].SetActive(true);

            bg.DOScale(Vector3.one, 0.5f).OnComplete(() =>
            {
                isClick = false;
            });
        });
    }
}
