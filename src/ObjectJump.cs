using UnityEngine;
using DG.Tweening;

/// <summary>
/// Builds a squash-and-stretch bounce around the scale the object has when called. The caller plays
/// it.
/// </summary>
public class ObjectJump : MonoBehaviour {

    public Sequence OnJump()
    {
        Sequence seq = DOTween.Sequence();
        Vector3 v = transform.localScale;

        float speed = 1.5f;
        float value = 0f;

        // The X tween is inserted at value and the Y tween at 0; both are 0 at this point.
        seq.Insert(value, transform.DOScaleX(v.x * 1f, 0.13f * speed))
            .Insert(0f, transform.DOScaleY(v.y * 0.8f, 0.13f * speed));

        value += 0.13f * speed;

        seq.Insert(value, transform.DOScaleX(v.x * 0.82f, 0.11f * speed))
            .Insert(value, transform.DOScaleY(v.y * 1f, 0.11f * speed));

        // The offset advances 0.10 while the step before lasts 0.11, so this step overlaps the
        // last one a little.
        value += 0.10f * speed;

        seq.Insert(value, transform.DOScaleX(v.x * 1f, 0.10f * speed))
            .Insert(value, transform.DOScaleY(v.y * 0.86f, 0.10f * speed));

        value += 0.10f * speed;

        seq.Insert(value, transform.DOScaleX(v.x * 0.88f, 0.09f * speed))
            .Insert(value, transform.DOScaleY(v.y * 1f, 0.09f * speed));

        value += 0.09f * speed;

        seq.Insert(value, transform.DOScaleX(v.x * 1f, 0.08f * speed))
            .Insert(value, transform.DOScaleY(v.y * 0.89f, 0.08f * speed));

        value += 0.08f * speed;

        // The last step returns to the starting scale. The whole bounce lasts about 0.73 s.
        seq.Insert(value, transform.DOScaleX(v.x * 1f, 0.07f * speed))
            .Insert(value, transform.DOScaleY(v.y * 1f, 0.07f * speed));

        return seq;
    }

	private void Start () {
	    
	}
	
	// Update is called once per frame
	private void Update () {
	
	}
}
