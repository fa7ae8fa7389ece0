using UnityEngine;

/// <summary>
/// Moves one unit along x every frame and removes itself past x = 100.
/// </summary>
public class DebrisMove : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		//Move the starsphere clouds to the right
		transform.position += new Vector3(1f,0f,0f);

		if (transform.position.x > 100f){
			GameObject.DestroyImmediate(gameObject);
		}
	}
}
