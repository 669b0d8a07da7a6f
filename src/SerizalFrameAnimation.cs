/*
 * Plays sprites as a frame-by-frame animation on the Image of the same object, counting Update
 * calls rather than time. Each sprite stays for interval calls: with interval 3 the count runs 0,
 * 1, 2, then reaches 3, resets and shows the next sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class SerizalFrameAnimation : MonoBehaviour {
    public Sprite[] sprites;
    public bool isLoop = true;

    private Image _img;

    private int _count;
    private int _imgCount;
    private int _curIndex;
    public int interval = 1;
    private bool _isFinished;
    private bool _isPlay;

    // Use this for initialization	
    void Awake () {
	    _img = gameObject.GetComponent<Image>();
        _imgCount = sprites.Length;
	}

    public void Play(int frame = 0)
    {
        // Only a frame from 1 to the last index jumps there; 0 or an out-of-range value resumes
        // from the current frame.
        if (frame != 0 && frame > 0 && frame < _imgCount)
        {
            _curIndex = frame;
            _img.overrideSprite = sprites[_curIndex];
            _img.SetNativeSize();
        }
        _isPlay = true;
    }

    public void Stop()
    {
        _isPlay = false;
        // The Image is on this same object, so this deactivates the object and its Update.
        _img.gameObject.SetActive(false);
    }

    public int getCurFrameIndex()
    {
        return _curIndex;
    }

    private void Start () {

    }
	
	// Update is called once per frame
	private void Update () {
        if (!_isFinished && _isPlay)
        {
            // interval must be at least 1, since 0 makes the modulo throw.
            if (_count % interval == 0)
            {
                _count = 0;

                _img.overrideSprite = sprites[_curIndex];
                _img.SetNativeSize();

                _curIndex++;
                if (_curIndex >= _imgCount)
                {
                    if (isLoop)
                    {
                        _curIndex = 0;
                    
                    }
                    else
                    {
                        // Play does not clear this flag, so a finished one-shot run shows no more
                        // frames.
                        _isFinished = true;                    
                        _img.gameObject.SetActive(false);
                    }
                }
            }
           _count++;
            
        }
	}
}
