using UnityEngine;

/// <summary>
/// Handles lane input, collisions with loud lanes, lives, death, respawn and song restarts.
/// </summary>
public class Player : MonoBehaviour {
	public int lane;
	Vector3 targetPos;
	float laneSize = 32f;
	public bool alive = true;
	public int framesSinceRespawn = 4000;
	public int lives = 4;
	Manager manager;
	GameObject[] lanes;
	AudioSource deathSnd;
	int deathTime;
	Vector3 playerStartPosition;
	bool permadeath = false;
	GameObject lifeText;
	Vector3 normalScale;
	AudioSource musicrev;
	AudioSource musicbg;
	public bool started;
	float pitchSpeedup = -1f;

	/// <summary>
	/// Lane 0 sits one lane width below zero on z, e.g. lane 2 gives z = 32.
	/// </summary>
	public Vector3 PosXLane(int lane){
		//Helper function that takes lane and gets world position
		return new Vector3(-32f, 0.1f, lane * laneSize - laneSize);
	}

	//Mutating function
	void Start(){
		//Setup variables
		lanes = GameObject.FindGameObjectsWithTag("wavelane");
		deathSnd = GameObject.Find("DeathSnd").GetComponent<AudioSource>();
		playerStartPosition = PosXLane(1);
		manager = GameObject.Find("Manager").GetComponent<Manager>();
		lifeText = GameObject.Find("LifeText");
		normalScale = transform.localScale;
		musicrev = GameObject.Find("Musicrev").GetComponent<AudioSource>();
		musicbg = GameObject.Find("MusicBG").GetComponent<AudioSource>();
	}


	void FullRestart(){
		//Fully restart entire program, not just from death. Could be callen on player win
		foreach (var waveLane in lanes){
			MeshWave mw = waveLane.GetComponent<MeshWave>();
			mw.GetComponent<AudioSource>().Play();
			mw.GetComponent<AudioSource>().pitch = manager.speed;
			mw.GetComponent<AudioSource>().time = 0;
		}
		musicrev.time = 0;
		musicrev.pitch = manager.speed;
		if (!musicrev.isPlaying){
			musicrev.Play();
		}
		musicbg.time = 0;
		musicbg.pitch = manager.speed;
		if (!musicbg.isPlaying){
			musicbg.Play();
		}
		
		lives = 4;

		transform.position = playerStartPosition;
		targetPos = transform.position;
		alive = true;
		// Starting at 1000 skips the 120-frame blink and grace period after a restart.
		framesSinceRespawn = 1000;
		permadeath = false;
		lane = 0;
		started = true;
	}

	void WIN(){
		//Increase speed of processing on WIN. Restart timeline.
		manager.speed += 0.2f;
		GameObject.Find("DemoText").GetComponent<WinText>().Show();

		foreach (var waveLane in lanes){
			MeshWave mw = waveLane.GetComponent<MeshWave>();
			mw.GetComponent<AudioSource>().Play();
			mw.GetComponent<AudioSource>().pitch = manager.speed;
			mw.GetComponent<AudioSource>().time = 0;
		}
		GameObject.Find("Musicrev").GetComponent<AudioSource>().time = 0;
		GameObject.Find("Musicrev").GetComponent<AudioSource>().pitch = manager.speed;
		if (!musicrev.isPlaying){
			musicrev.Play();
		}
		GameObject.Find("MusicBG").GetComponent<AudioSource>().time = 0;
		GameObject.Find("MusicBG").GetComponent<AudioSource>().pitch = manager.speed;
		if (!musicbg.isPlaying){
			musicbg.Play();
		}

		lives = 4;

		transform.position = playerStartPosition;
		targetPos = transform.position;
		alive = true;
		framesSinceRespawn = 1000;
		permadeath = false;
		lane = 0;
		started = true;
	}

	// Update is called once per frame
	void Update () {
		bool isStarted = started; 

		if (!isStarted){
			GetComponent<MeshRenderer>().enabled = false;
		} else {
			GetComponent<MeshRenderer>().enabled = true;
		}

		//Hack to make sure we always have a reference on the player to the WaveLanes, which should see livice
		if (lanes == null || lanes.Length == 0){
			lanes = GameObject.FindGameObjectsWithTag("wavelane");
		}

		string lifeString = string.Empty;

		//Disable deathtext
		GameObject dText = GameObject.Find("DeathText");
		dText.GetComponent<DeathText>().visible = false;
		//Handle permadeath screen and respawn code
		if (permadeath || isStarted == false){
			lives = 0;
			dText.GetComponent<DeathText>().visible = true;
			if (Input.GetKeyDown(KeyCode.Space)){
				FullRestart();
				GameObject.Find("Start").GetComponent<AudioSource>().Play();
			}
		}

		//Roman Notation
		if (lives == 1){
			lifeString = "I";
		}
		if (lives == 2){
			lifeString = "II";
		}
		if (lives == 3){
			lifeString = "III";
		}
		if (lives == 4){
			lifeString = "IV";
		}
		//Update life text
		lifeText.GetComponent<TextMesh>().text = lifeString;

		if (isStarted == false){
			//Exit update early if not started
			return;
		}

		if (alive){
			//Song restart when it's complete
			if (lanes[0].GetComponent<AudioSource>().time > 132f){
				WIN();
			}

			//Input checking
			if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow)){
				lane += 1;
				// Keeps the player inside the lanes opened so far.
				if (lane > manager.nLanes - 1){
					lane = manager.nLanes - 1;
				}
			}

			if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow)){
				lane -= 1;
				if (lane < 0){
					lane = 0;
				}
			}

			//Move to target position
			transform.position = Vector3.Lerp(transform.position, PosXLane(lane) + new Vector3(0f, 8f, 0f), 0.3f);

			//Always do this preemptively
			transform.localScale = normalScale;

			// The first 120 frames after a respawn blink the player and collision checks are
			// skipped.
			if (framesSinceRespawn < 120){
				//Spawn hiding code. This whole process is a Hack that takes advantage of building data with animated parameters.
				float newTime = Time.time % 0.25f;
				bool onOffState = newTime > 0.5f * .25f;
				//If statement to match code layout below, but not necessary because this only the code executed
				if (onOffState){
					transform.localScale = new Vector3(0,0,0); //Scale to zero is a lazy way of disappearing from the world space, but also not killing and having to reinstantiate
				}
			}

			//Collision/Death detection against lanes.
			foreach (GameObject l in lanes){
				if (l != null){
					MeshWave mw = l.GetComponent<MeshWave>();
					// Wave lanes count from 1 and player lanes from 0, hence the offset.
					if (mw.meshId == lane + 1){
						if (mw.RMS > 0.01f && framesSinceRespawn > 120){
							//Death state
							alive = false;
							deathSnd.Play();
							//Spawn "Shardlets" to indicate death
							for (int i = 0; i < 64; i++){
								Vector3 randomDirec = new Vector3(Random.value - 0.5f, Random.value - 0.5f, Random.value - 0.5f) * 16;

								GameObject shardlet = Instantiate(Resources.Load("Shardlet"), transform.position + randomDirec, Quaternion.identity) as GameObject;
								shardlet.GetComponent<Rigidbody>().AddExplosionForce(1000f, transform.position, 100f);
							}

							//Move player far away to latch to its corpse
							transform.position = new Vector3(10000, 10000, 10000);

							//Decrement life count and handle permadaeth
							lives -= 1;
							// Lives start at 4, so death only becomes permanent on the fifth hit,
							// when lives drop below zero.
							if (lives < 0){
								permadeath = true;
								GameObject.Find("Reverse").GetComponent<AudioSource>().Play();
							}
							targetPos = transform.position;
							deathTime = 0;

							//Pitch down the song. This creates horrible feedback to the point at which it becomes listenable
							pitchSpeedup = -0.33f;
							foreach (var waveLane in lanes){
								MeshWave mw0 = waveLane.GetComponent<MeshWave>();
								mw0.GetComponent<AudioSource>().pitch = pitchSpeedup;
								if (!mw0.GetComponent<AudioSource>().isPlaying){
									mw0.GetComponent<AudioSource>().Play();
								}
							}
							GameObject.Find("Musicrev").GetComponent<AudioSource>().pitch = pitchSpeedup;
							GameObject.Find("MusicBG").GetComponent<AudioSource>().pitch = pitchSpeedup;
							if (!musicrev.isPlaying){
								musicrev.Play();
							}
							if (!musicbg.isPlaying){
								musicbg.Play();
							}
						}
					}
				}
			}

			framesSinceRespawn++;
		} else {
			//Pitch the song back up while dead, keeping the music playing
			pitchSpeedup *= 1.05f;
			pitchSpeedup = Mathf.Clamp(pitchSpeedup, -4f, 4f);
			foreach (GameObject l in lanes){
				MeshWave mw = l.GetComponent<MeshWave>();
				mw.GetComponent<AudioSource>().pitch = pitchSpeedup;
			}
			GameObject.Find("Musicrev").GetComponent<AudioSource>().pitch = pitchSpeedup;
			GameObject.Find("MusicBG").GetComponent<AudioSource>().pitch = pitchSpeedup;
			if (!musicrev.isPlaying){
				musicrev.Play();
			}
			if (!musicbg.isPlaying){
				musicbg.Play();
			}

			//Respawn
			if (deathTime > 60 && permadeath == false){
				transform.position = playerStartPosition;
				targetPos = transform.position;
				alive = true;
				framesSinceRespawn = 0;

				//Determine song timing
				float startTime = 0f;
				if (lanes[0].GetComponent<AudioSource>().time > 17f){
					startTime = 17f;
				}
				if (lanes[0].GetComponent<AudioSource>().time > 33f){
					startTime = 33f;
				}
				foreach (var waveLane in lanes){
					MeshWave mw0 = waveLane.GetComponent<MeshWave>();
					mw0.GetComponent<AudioSource>().pitch = manager.speed;
					mw0.GetComponent<AudioSource>().time = startTime;
					if (!mw0.GetComponent<AudioSource>().isPlaying){
						mw0.GetComponent<AudioSource>().Play();
					}
				}
				GameObject.Find("Musicrev").GetComponent<AudioSource>().pitch = manager.speed;
				GameObject.Find("MusicBG").GetComponent<AudioSource>().pitch = manager.speed;
				musicrev.time = startTime;
				musicbg.time = startTime;
				if (!musicrev.isPlaying){
					musicrev.Play();
				}
				if (!musicbg.isPlaying){
					musicbg.Play();
				}
			}

			deathTime++;
		}
	}
}
