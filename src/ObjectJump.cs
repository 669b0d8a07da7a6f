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
        Vector3 scale = transform.localScale;

        float speed = 1.5f;
        float time = 0f;

        // The X tween is inserted at time and the Y tween at 0; both are 0 at this point.
        seq.Insert(time, transform.DOScaleX(scale.x * 1f, 0.13f * speed))
            .Insert(0f, transform.DOScaleY(scale.y * 0.8f, 0.13f * speed));

        time += 0.13f * speed;

        seq.Insert(time, transform.DOScaleX(scale.x * 0.82f, 0.11f * speed))
            .Insert(time, transform.DOScaleY(scale.y * 1f, 0.11f * speed));

        // The time advances 0.10 while the step before lasts 0.11, so this step overlaps the
        // last one a little.
        time += 0.10f * speed;

        seq.Insert(time, transform.DOScaleX(scale.x * 1f, 0.10f * speed))
            .Insert(time, transform.DOScaleY(scale.y * 0.86f, 0.10f * speed));

        time += 0.10f * speed;

        seq.Insert(time, transform.DOScaleX(scale.x * 0.88f, 0.09f * speed))
            .Insert(time, transform.DOScaleY(scale.y * 1f, 0.09f * speed));

        time += 0.09f * speed;

        seq.Insert(time, transform.DOScaleX(scale.x * 1f, 0.08f * speed))
            .Insert(time, transform.DOScaleY(scale.y * 0.89f, 0.08f * speed));

        time += 0.08f * speed;

        // The last step returns to the starting scale. The whole bounce lasts about 0.73 s.
        seq.Insert(time, transform.DOScaleX(scale.x * 1f, 0.07f * speed))
            .Insert(time, transform.DOScaleY(scale.y * 1f, 0.07f * speed));

        return seq;
    }

	private void Start () {
	    
	}
	
	// Update is called once per frame
	private void Update () {
	
	}
}
