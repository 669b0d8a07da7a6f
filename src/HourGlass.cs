/*
 * Animates an hourglass. OnStart tweens the upper and lower parts to their target positions over
 * totalTime, and the lower tween's completion hides the sand and sets isFinished. Meanwhile Update
 * accumulates elapsed time and flips the sand sprite every 0.2 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HourGlass : MonoBehaviour
{
    public Transform up;
    public Transform upPos;
    public Transform down;
    public Transform downPos;
    public Image sand;
    public float totalTime;
    public bool isFinished = false;
    bool _isStart = false;
    int _step = 0;
    float timePass = 0f;
    // Use this for initialization
    void Start()
    {

    }

    public void OnStart()
    {
        sand.gameObject.SetActive(true);
        up.DOMove(upPos.position, totalTime, false);
        down.DOMove(downPos.position, totalTime, false).OnComplete(() =>
        {
            sand.gameObject.SetActive(false);
            _isStart = false;
            isFinished = true;
        });
        _isStart = true;
    }

    public int GetPassedTime()
    {
        // Truncated to whole seconds, so 2.9 seconds reads as 2.
        return (int)timePass;
    }
    // Update is called once per frame
    void Update()
    {
        if (!isFinished)
        {
            if (_isStart && !isFinished)
            {
                timePass += Time.deltaTime;
                if (timePass >= _step * 0.2)
                {
                    _step++;
                    // _step % 2 alternates between hourglass_s1 and hourglass_s0 as _step counts
                    // 1, 2, 3.
                    sand.overrideSprite = Resources.Load("hourglass/hourglass_s" + _step % 2, typeof(Sprite)) as Sprite;
                }
            }
        }
    }
}
