using UnityEngine;

/// <summary>
/// Empty behaviour with no effect of its own.
/// </summary>
public class SoundSource : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
