using UnityEngine;

/// <summary>
/// Turns a fixed amount every frame, so the spin speed depends on the frame rate.
/// </summary>
public class Brotate : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		//this keeps the object slowly rotating around its own axes
		transform.RotateAround(transform.up, 0.05f);
		transform.RotateAround(transform.right, 0.03f);
	}
}
