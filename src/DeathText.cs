using UnityEngine;

/// <summary>
/// Grows the text from zero to full size over about ten frames while visible.
/// </summary>
public class DeathText : MonoBehaviour {
	public bool visible;
	float size = 0f;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		//Enable and Disable this text when visible property is set to true.
		if (visible){
			size += 0.1f;
		} else {
			size = 0f;
		}
		// Caps the growth so the text stops at 0.77 scale.
		if (size > 1f){
			size = 1f;
		}
		transform.localScale = new Vector3(0.77f, 0.77f, 0.77f) * size;
	}
}
