using UnityEngine;

/// <summary>
/// Eases the camera's depth toward the player's lane while keeping its own x and y.
/// </summary>
public class CameraFollow : MonoBehaviour {
	GameObject player;
	GameObject[] lanes;
	Player playercomp;
	Vector3 lookat;

	// Use this for initialization
	void Start () {
		player = GameObject.Find("Player");
		playercomp = player.GetComponent<Player>();
		lookat = player.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		//Follow player
		Vector3 pos;
		pos = new Vector3(transform.position.x, transform.position.y, playercomp.PosXLane(playercomp.lane).z);
		// A fixed 1% step per frame gives a slow catch-up that also depends on the frame rate.
		transform.position = Vector3.Lerp(transform.position, pos, 0.01f);
		transform.RotateAround(transform.forward,  0.001f * Mathf.Sin((Time.time % (Mathf.PI * 2)))); //slowly twist the camera
	}
}
