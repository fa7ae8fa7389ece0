using UnityEngine;


/// <summary>
/// Builds an 80 by 80 grid mesh each frame from per-window loudness of this lane's clip.
/// </summary>
public class MeshWave : MonoBehaviour {
	const int res = 80; //Hardcoded resolution for the wavemesh
	const int nOdfVisible = 80; //number of Odf point visible in wave mesh
	Mesh mesh; //The actual Mesh from meshfilter
	float[] analysis;
	int numAnalysisPoints = 1;
	public Color col;
	public float RMS;
	public int meshId;
	Manager manager;
	GameObject player;
	int wsize = 1024;
	Vector3 originalSize;
	public float spawnFlash = 1.0f;
	bool canProcess;
	public float exaggeration = 1.0f;
	public float timeInFile;
	public float timeInFileSmooth;

	void resampaudio(){
	}

	public void SetTimeInFile(float val, bool hardcore=false){
		//Call setter directly, and update as needed. Can also use Property set and manually do the Update code
		timeInFile = val;
	}

	void UpdateMesh(){
		//This is the heart of the script right here, and that was intentional!
		mesh.Clear();

		//Create frame snapshot to store in class. I'm a little confused by the timeInFile vs timeInFileSmooth thing that's going on below.
		SetTimeInFile(GetComponent<AudioSource>().time);
		// While the player is dead the shown time eases toward the real time at 5% per frame, so
		// the wave glides instead of jumping.
		float clamper = player.GetComponent<Player>().alive ? 1f : 0.05f;
		timeInFileSmooth = Mathf.Lerp(timeInFileSmooth, timeInFile, clamper);

		//Calculate time through song
		float t = timeInFileSmooth;
		float totalLen = GetComponent<AudioSource>().clip.length;
		float ct = t / totalLen;
		// Index of the current window; e.g. 60 s through a 120 s song with 2000 windows gives
		// 1000.
		int analysisIndex = (int)(ct * numAnalysisPoints); //Array Index
		//the visible points run from 20 windows behind the current one to 60 ahead of it
	    int startAnalysisIndex = analysisIndex - (int)(0.25 * nOdfVisible);
	    int endAnalysisIndex = Mathf.Clamp(analysisIndex + (int)(0.75 * nOdfVisible), 0, numAnalysisPoints); //Leave enough room to fill all the relevant data points
	    analysisIndex = Mathf.Clamp(analysisIndex, 0, numAnalysisPoints - 1);

		//Set RMS, which is used for the bloom intensity
		RMS = analysis[analysisIndex];

		//Array to store the visible ODF points as a singl
		// Points before the clip's start or past its end stay zero and the wave flattens there.
		float[] odfVisible = new float[nOdfVisible];
	    int j = 0;
	    for (int i = startAnalysisIndex; i < endAnalysisIndex; i++){
	    	if (i >= 0){
	    		odfVisible[j] = analysis[i];
	    	}
	    	j++;
	    }

	    //Declare resolution of mesh, hardcoded and limited by current ODF array space.
	    float swidth = 2 * 16f;
	    float sheight = 2 * 64f;
	    // The face indexing below divides by (zSegments-1) to find the row, so it only holds when
	    // both counts are equal.
	    int xSegments = res; //these two parameters have to remain equal or face--triangle connection breaks
	    int zSegments = res;
		Vector3[] vertices = new Vector3[(xSegments) * (zSegments)];
		for( int z = 0; z < zSegments; z++ )
		{
			float zPos = ((float)z/(zSegments-1) - .5f) * swidth;
			for( int x = 0; x < xSegments; x++ )
			{
				float xPos = ((float)x/(xSegments-1) - .5f) * sheight;

				//Dampening factor
				float normTime = 1f - Mathf.Abs(x - (int)(0.25f * nOdfVisible)) / (float)nOdfVisible / 2;
				float dampeningFactor = Mathf.Pow(normTime, 4);
				dampeningFactor *= RMS * 4f;
				dampeningFactor += 1f;

				//Spatial (Z Axis) Dampening Factor
				float spatialDampeningFactor = Mathf.Abs(z - zSegments/2f) / (zSegments/2f);
				spatialDampeningFactor *= 4f;

				float secondspacewave = Mathf.Sin(xPos * (0.4f + RMS) - Time.time * 60f) * 2f * (RMS * 1.9f + 0.1f);
				vertices[x + z * xSegments] = new Vector3(xPos, (odfVisible[x] * exaggeration * 2.4f * dampeningFactor) + (secondspacewave), zPos) //Main logic for Y axis vertex mod
					;
			}
		} //Vertex Setting
	
		//Making array for normals in vertex array
		Vector3[] normals = new Vector3[vertices.Length];
		for (int n = 0; n < normals.Length; n++){
			normals[n] = Vector3.up;
		}

		// UV
		Vector2[] uvs = new Vector2[vertices.Length];
		for( int v = 0; v < zSegments; v++ ) {
			for( int u = 0; u < xSegments; u++ ) {
				uvs[u + v * xSegments] = new Vector2( (float)u/(xSegments-1), (float)v/(zSegments-1) );
			}
		}

		// Triangles
		int nbFaces = (xSegments-1)*(zSegments-1);
		int[] triangles = new int[nbFaces * 6]; //number of triangles
		int t2 = 0;
		for( int face = 0; face < nbFaces; face++ ) {
			// Retrieve lower left corner from face ind
			int i = face % (xSegments-1) + (face / (zSegments-1) * xSegments);

			triangles[t2++] = i + xSegments;
			triangles[t2++] = i + 1;
			triangles[t2++] = i;

			triangles[t2++] = i + xSegments;
			triangles[t2++] = i + xSegments + 1;
			triangles[t2++] = i + 1;
		}
 
		// set mesh properties, then clause with call to Mesh.Optimize()
		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.uv = uvs;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();

		//Raday grid edge highlights take col and intensity (this may be redundant because cols and intensity should be enough info and data sharing must be done on CPU)
		GetComponent<Renderer>().material.SetColor("_Col", col);
	    GetComponent<Renderer>().material.SetFloat("_Intensity", RMS);

	    //For generating transitions (this currently isn't used in the way it was intended)
	    GetComponent<Renderer>().material.SetFloat("_SpawnFlash", spawnFlash);

		mesh.Optimize();
	}

	/// <summary>
	/// Averages absolute sample values over windows of wsize frames, giving one loudness value per
	/// window.
	/// </summary>
	void Analyze(){
		//This function does the analysis.
		AudioClip clip = GetComponent<AudioSource>().clip;
		// Samples are interleaved, so the buffer holds frames times channels.
		float[] sampledata = new float[clip.samples * clip.channels];
		clip.GetData(sampledata, 0);

	    int windows = clip.samples / wsize;
	    analysis = new float[windows];

	    for (int i = 0; i < windows; i++){
	        float val = 0;
	        int o = i * wsize * clip.channels;
	        for (int k = o; k < o+wsize*clip.channels; k++){
	            val += System.Math.Abs(sampledata[k]);
	        }
	        val /= wsize * clip.channels;
	        analysis[i] = val;
	    }

	    numAnalysisPoints = windows;
	}

	void Start () {
		//Grab components
		manager = GameObject.Find("Manager").GetComponent<Manager>();
		var mf = GetComponent<MeshFilter> ();
		mesh = mf.mesh;

		player = GameObject.Find("Player");

		//Invoke analysis calculations
		Analyze();

		//Set original size
		originalSize = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		//Lanes are turned on as they come online in the song's timeline.
		bool isStarted = player.GetComponent<Player>().started;
		// Lanes are numbered from 1, so lane ids up to nLanes are drawn and updated.
		canProcess = meshId <= manager.nLanes;

		if (!isStarted){
			canProcess = false;
		}

		//Logic to disable whole object with actual component disable
		GetComponent<Renderer>().enabled = canProcess; //Kill unecessary processing

		if (canProcess){
			//Spawn in center of field, then spread out on its own time
			spawnFlash *= 0.9f;
			// spawnFlash decays by 10% a frame, so the lane grows from zero toward its full scale.
			transform.localScale = originalSize * (1f - spawnFlash);

			//Sketchy calls to controller methods to do the big work
			UpdateMesh();
		} else {
			// Reset so the lane grows in again the next time it opens.
			spawnFlash = 1f;
		}
	}

	void LateUpdate(){
	}
}
