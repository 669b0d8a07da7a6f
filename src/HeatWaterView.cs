/*
 * Runs a lid-removal and boiling step. After the kettle slides in, the player drags the lid onto
 * col; the lid is released and tweened to topPos, and its completion callback sets isFinishedCap
 * and calls OnHeat, which starts heating and reveals the progress bar. Update then advances the
 * bar and starts steam at 60 percent, with a particle cap that grows with progress. At full
 * progress it stops the steam, plays completion effects and sets isFinished.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HeatWaterView : MonoBehaviour
{
    public ParticleSystem ps;
    public ProccessBar pb;
    public UGUIDrag drag;
    public Transform kettle;
    public Transform kettlePos;
    public Transform topPos;
    public Button btnHeat;
    public BoxCollider2D col;
    public bool isFinished = false;
    public bool isFinishedCap = false;
    /// <summary>
    /// Heating advances only while this is true; each OnHeat call flips it, so a second call pauses
    /// the bar.
    /// </summary>
    bool _isStartHeat = false;
    public ParticleSystem psForComplete;

    public HandTips handforCap;
    public HandTips handForClick;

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

    public void OnHeat()
    {
        // Ignored until the lid is off, and again once boiling has finished.
        if (isFinishedCap && !isFinished)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Press keyboard", 1f, 0f);
            _isStartHeat = !_isStartHeat;
            pb.gameObject.SetActive(true);
        }
    }

    // Use this for initialization
    void Start()
    {
        btnHeat.enabled = false;
        drag.enabled = false;
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out", 1.0f, 0);
        // The heat button starts both disabled and excluded from raycasts; heating is started by
        // the lid callback calling OnHeat.
        btnHeat.gameObject.GetComponent<Image>().raycastTarget = false;
        kettle.DOMove(kettlePos.position, 1.0F, false).OnComplete(() =>
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Hit", 1.0f, 0);
            AudioManager.Instance.PlaySoundEffect("Sounds/Kids Laughing 2", 1.0f, 0);
            drag.enabled = true;
            handforCap.ShowHand();
        });
    }

    // Update is called once per frame
    void Update()
    {
        if (!isFinished)
        {
            if (!isFinishedCap)
            {
                if (Input.GetMouseButton(0))
                {
                    if (drag.isDragging && col.OverlapPoint(drag.triggerPos.position))
                    {
                        // The drag is ended explicitly before being disabled, so the lid stops
                        // following the pointer while it is tweened to topPos.
                        drag.OnEndDrag(null);
                        drag.enabled = false;
                        AudioManager.Instance.PlaySoundEffect("Sounds/Open lid", 1.0f, 0);
                        drag.transform.DOMove(topPos.position, 1.0F, false).OnComplete(() =>
                        {
                            isFinishedCap = true;
                            AudioManager.Instance.PlaySoundEffect("VO/Good", 1, 0);
                            OnHeat();
                        });
                    }

                }
            }
            else
            {
                if (_isStartHeat)
                {
                    // The bar rises 0.1 per second, so going from 0 to 1 takes about 10 seconds of
                    // heating.
                    pb.setProccess(pb.getProccess() + Time.deltaTime * 0.1f);
                    if (pb.getProccess() >= 0.6 && !ps.isPlaying)
                    {
                        ps.Play();
                        AudioManager.Instance.PlaySoundEffect("Sounds/Water boiling", 1.0f, 0);
                    }
                    // Raises the particle cap by one each time progress passes another 0.05 step
                    // above 0.6. With maxParticles at 4 the threshold is 0.8, so at progress 0.8
                    // the cap becomes 5 and the next threshold is 0.85.
                    if (ps.isPlaying && ps.maxParticles * 0.05 + 0.6 <= pb.getProccess())
                    {
                        ps.maxParticles += 1;
                    }


                    // Checked every frame while heating, so finishing stops the steam and sets
                    // isFinished, which ends all further Update work.
                    if (pb.getProccess() >= 1f)
                    {
                        ps.Stop();
                        isFinished = true;
                        AudioManager.Instance.PlaySoundEffect("Sounds/Ding", 1.0f, 0);
                        AudioManager.Instance.PlaySoundEffect("VO/Fabulous", 1, 0);
                        psForComplete.Play();
                    }
                }
            }
        }

    }
}
