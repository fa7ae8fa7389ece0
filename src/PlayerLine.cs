using UnityEngine;

/// <summary>
/// Draws a marker at the player's lane, shown only once the game has started.
/// </summary>
public class PlayerLine : MonoBehaviour {
	GameObject player;

	// Use this for initialization
	void Start () {
		player = GameObject.Find("Player");
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = player.GetComponent<Player>().PosXLane(player.GetComponent<Player>().lane);
		GetComponent<MeshRenderer>().enabled = player.GetComponent<Player>().started;
	}
}
