using UnityEngine;

/// <summary>
/// Holds the number of open lanes and the replay speed that Player raises on each win.
/// </summary>
public class Manager : MonoBehaviour {
	GameObject[] lanes;
	public int nLanes = 2;
	public float speed = 1.0f;
	// Use this for initialization
	void Start () {
		lanes = GameObject.FindGameObjectsWithTag("wavelane");
	}
	
	// Update is called once per frame
	void Update () {
		//Unlock more lanes as the song progresses.
		nLanes = 2;

		if (lanes[0].GetComponent<AudioSource>().time > 17f){
			nLanes = 3;			
		}

		if (lanes[0].GetComponent<AudioSource>().time > 33f){
			nLanes = 4;
		}

		if (lanes[0].GetComponent<AudioSource>().time > 53f){
			nLanes = 5;
		}
	}
}
