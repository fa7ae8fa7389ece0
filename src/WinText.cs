using UnityEngine;

/// <summary>
/// Shows the win text at full size for 120 frames, then shrinks it by 10% a frame.
/// </summary>
public class WinText : MonoBehaviour {
	float visibility = 0;
	int shownFrames = 0;
	bool shown = false;
	Vector3 normalScale;

	// Use this for initialization
	void Start () {
		normalScale = transform.localScale;
	}

	public void Show(){
		shown = true;
		visibility = 1;
		shownFrames = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if (shown){
			shownFrames++;

			if (shownFrames > 120){
				visibility *= 0.9f;
			}
		} else {
			visibility = 0;
		}

		transform.localScale = normalScale * visibility;
	}
}
