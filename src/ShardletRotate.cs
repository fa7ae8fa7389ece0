using UnityEngine;

public class ShardletRotate : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		//Rotate and slowly delete the shardlet upon spawn
		transform.RotateAround(transform.up, 0.1f);
		transform.RotateAround(transform.right, 0.08f);
		transform.RotateAround(transform.forward, 0.12f);
		transform.localScale *= 0.94f;

		//Delete at a certain size
		if (transform.localScale.x < 0.05f){
			GameObject.DestroyImmediate(gameObject);
		}
	}
}
