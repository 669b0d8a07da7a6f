/*
 * Runs a timed cooldown step. Start plays the particles and slides the hourglass in; when it
 * arrives, the hourglass is started and _isStart lets Update take over. Each frame the particle
 * cap shrinks as hourglass time passes, and at zero the step finishes once. Show and hide toggle
 * the view and its UI in the same way as the other step views.
 */
using DG.Tweening;
using UnityEngine;

public class CoolDownView : MonoBehaviour {

    public HourGlass hourGlass;
    public Transform hourGlassPos;
    public ParticleSystem ps;
    public bool isFinished = false;
    private bool _isStart = false;
    public UnityEngine.UI.Button btnNext;
    public Transform UI;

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

    void Start()
    {
        ps.Play();
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
        hourGlass.transform.DOMove(hourGlassPos.position, 1f).OnComplete(() =>
        {
            hourGlass.OnStart();
            // Set only after OnStart, so Update never reads passed time from an hourglass that has
            // not started.
            _isStart = true;
            AudioManager.Instance.PlaySoundEffect("VO/Your carrots will be ready soon. Please be patient");
        });
    }

    // Update is called once per frame
    void Update()
    {
        if (_isStart)
        {
            // The cap is 10 minus elapsed time, for example 6 after a passed time of 4, so the
            // effect thins out as time runs.
            ps.maxParticles = 10 - hourGlass.GetPassedTime();
            // The finish branch needs the cap to be exactly 0, meaning a passed time of 10;
            // isFinished keeps it from repeating on later frames.
            if (ps.maxParticles == 0 && !isFinished)
            {
                ps.Stop();
                AudioManager.Instance.PlaySoundEffect("Sounds/Ding");
                AudioManager.Instance.PlaySoundEffect("VO/Well done");
                isFinished = true;
            }
        }
    }
}
