using UnityEngine;

/// <summary>
/// Spawns a cloud whenever the counter reaches 2 and then resets it, so one cloud comes every third
/// frame.
/// </summary>
public class DebrisSpawner : MonoBehaviour {
	int frames;
	GameObject startPos;

	// Use this for initialization
	void Start () {
		startPos = GameObject.Find("DebrisStart");
	}
	
	// Update is called once per frame
	void Update () {
		//Spawn star cloud in every 3 frames
		if (frames == 2){
			//We spawn within a cylinder behind the player
			float ang = Random.value * 2 * Mathf.PI;
			float radius = 64f + Random.value * 64f;
			float x = Mathf.Cos(ang) * radius;
			float y = Mathf.Sin(ang) * radius;
		
			Vector3 loc = startPos.transform.position + new Vector3(0f, y, x);
			Instantiate(Resources.Load("Debris"), loc, Quaternion.identity);

			frames = 0;
		} else {
			frames++;
		}
	}
}
