using UnityEngine;
using DG.Tweening;

public class Blender : MonoBehaviour {
    /// <summary>
    /// Public so Unity serializes these; unassigned references stay null.
    /// </summary>
    public Transform blenderDown;
    public Transform cup;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
