/*
 * Fills imgProccess with a progress value set from outside and shows the imgOK mark while that
 * value lies between successProccess and failProccess, including the first but not the second.
 * Update copies the value to the fill every frame, so setProccess needs no other call.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ProccessBar : MonoBehaviour {

    [Tooltip("开始进度")]
    public float startProccess = 0f;
    [Tooltip("成功进度")]
    public float successProccess;
    [Tooltip("失败进度")]
    public float failProccess = 1f;
    public Transform[] stars;
    public bool isStar;
    public Image imgProccess;
    public Transform imgOK;

    private float _proccess;
    private int _showedStar;
    private int _starCount = 5;
    

    public void setProccess(float proccess)
    {
        // Only values above 1 are clamped; negatives pass through.
        _proccess = (proccess > 1) ? 1f : proccess;
    }

    public float getProccess()
    {
        return _proccess;
    }

	private void Start () {
        _proccess = startProccess;
        imgProccess.fillAmount = startProccess;
        imgOK.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	private void Update () {
        imgProccess.fillAmount = _proccess;
        // With the default failProccess of 1, progress of exactly 1 lies outside the band and
        // hides the mark.
        if (_proccess >= successProccess && _proccess < failProccess)
        {
            if (!imgOK.gameObject.activeSelf)
            {
                imgOK.gameObject.SetActive(true);
                imgOK.DOScale(new Vector3(0.6f, 0.6f, 0.6f), 1f);
            }
        }
        else
        {
            imgOK.gameObject.SetActive(false);
            imgOK.localScale = Vector3.zero;
        }
	}
}
