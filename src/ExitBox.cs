using UnityEngine;
using DG.Tweening;

public class ExitBox : MonoBehaviour
{
    public Transform bg;
    /// <summary>
    /// The panel grows from zero each time it opens, so it animates even on a second open.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        bg.localScale = Vector3.zero;
        bg.DOScale(Vector3.one,0.5f);
    }

    public void OnNoClick()
    {
        // The panel is turned off only after the shrink tween ends, so the animation is seen.
        bg.DOScale(Vector3.zero,0.5f).OnComplete(delegate()
        {
            gameObject.SetActive(false);
        });
    }

    public void OnYesClick()
    {
        Application.Quit();
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
