using UnityEngine;

/// <summary>
/// Stores the start position so Reset can put the object back. Calling Reset before Start moves it
/// to the origin.
/// </summary>
public class RigidbodyReset : MonoBehaviour {

    private Vector3 _pos;

    public void Reset()
    {
        transform.position = _pos;
    }

	private void Start () {
        _pos = transform.position;
	}
	
	// Update is called once per frame
	private void Update () {
	    
	}
}
