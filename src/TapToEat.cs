using DG.Tweening;
using UnityEngine;

/// <summary>
/// The "tap to eat" prompt: while playing it pulses around its full size, growing to it first
/// when a caller has just started it from zero.
/// </summary>
public class TapToEat : MonoBehaviour
{
    private bool _isPlaying;

    public void Play()
    {
        if (_isPlaying)
            return;
        _isPlaying = true;
        transform.DOScale(Vector3.one, 0.5f).OnComplete(() =>
            transform.DOScale(Vector3.one * 1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo));
    }

    public void Stop()
    {
        _isPlaying = false;
        transform.DOKill();
    }

    public bool isPlaying()
    {
        return _isPlaying;
    }
}
