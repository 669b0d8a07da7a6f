using UnityEngine;

/// <summary>
/// Stores the start position so Reset can put the object back. Reset before Start, as when the
/// editor calls it on adding the component, leaves the object where it is.
/// </summary>
public class RigidbodyReset : MonoBehaviour {

    private Vector3? _pos;

    public void Reset()
    {
        if (_pos.HasValue)
            transform.position = _pos.Value;
    }

	private void Start () {
        _pos = transform.position;
	}
	
	// Update is called once per frame
	private void Update () {
	    
	}
}
