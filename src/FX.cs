using UnityEngine;
using System;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Sums the loudness of every wave lane into the camera bloom once all Update calls have run.
/// </summary>
public class FX : MonoBehaviour {
	public static event Action PreUpdate;

	public float bloom_intensity;
	// Use this for initialization
	void Start () {
		
	}

	// Late update is called every frame, after all Update calls
	void LateUpdate() {
		//Update bloom on the image effects compoinent of the main camera.
		bloom_intensity = 0f;
		foreach (var wlane in GameObject.FindGameObjectsWithTag("wavelane")){
			MeshWave mw = wlane.GetComponent<MeshWave>();
			bloom_intensity += mw.RMS;
		}

		BloomAndFlares bloom_comp = GetComponent<BloomAndFlares>();
		// Bloom starts at 0.8 with all lanes silent and rises 1.8 per unit of summed RMS.
		bloom_comp.bloomIntensity = 0.8f + bloom_intensity * 1.8f;
	}
}
