/*
 * Intro screen. Start plays two clips and, after two seconds, reveals the play button and scales
 * it to full size. Pressing play shrinks the mask over one second, then sets isfinished, hides
 * this object and shows UI.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public delegate void ProcessDelegate();
public class ShowFood : MonoBehaviour {

    public Transform mask;

    public Button btnPlay;

    /// <summary>
    /// Start reads audio[0] and audio[1], so at least two clips must be assigned.
    /// </summary>
    public AudioClip[] audio;

    public Transform UI;

    public bool isfinished = false;

    // Use this for initialization
    void Start () {
        AudioManager.Instance.PlaySoundEffect(audio[0]);
        AudioManager.Instance.PlaySoundEffect(audio[1],1,2.5f);

        Invoke("startShow",2f);

    }

    public void OnPlayClick() {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        mask.DOScale(Vector3.zero, 1f).OnComplete(()=> {
            isfinished = true;
            gameObject.SetActive(false);

            UI.gameObject.SetActive(true);
        });
    }
    public void startShow()
    {
        btnPlay.gameObject.SetActive(true);
        btnPlay.transform.DOScale(Vector3.one,1f);
    }
    // Update is called once per frame
    void Update () {
		
	}
}
