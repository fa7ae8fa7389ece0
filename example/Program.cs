/*
 * Loads each WAV named on the command line into a clip, builds the scene with one wave lane per
 * clip, then reads standard input a line at a time. A line holding one integer runs that many
 * frames with no keys pressed. Any other line is a set of key names pressed together in a single
 * frame. After every line it prints one status line read back from the scene. BuildScene is public
 * so the tests can build the same scene; each call starts by clearing whatever scene came before.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using NAudio.Wave;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Does the host's part: builds the scene, reads lane WAVs, feeds keys from standard input, runs the
/// frames and prints what the screen would show.
/// </summary>
public static class Program {
	/// <summary>
	/// Input words are lower-cased before lookup, so "Space" and "SPACE" both map to KeyCode.Space;
	/// only these five keys can be fed in.
	/// </summary>
	static readonly Dictionary<string, KeyCode> keyNames = new Dictionary<string, KeyCode> {
		{ "space", KeyCode.Space }, { "a", KeyCode.A }, { "d", KeyCode.D },
		{ "left", KeyCode.LeftArrow }, { "right", KeyCode.RightArrow }
	};

	//builds the scene that the scripts look up by name, one wave lane per clip
	public static void BuildScene(AudioClip[] clips){
		// Clears the objects, components, templates and clock left from an earlier build, so a
		// second call, as each test makes, starts from time 0 with only the objects below.
		PlayerLoop.Reset();
		new GameObject("Manager").AddComponent<Manager>();
		GameObject player = new GameObject("Player");
		Player playerComp = player.AddComponent<Player>();
		player.AddComponent<MeshRenderer>();
		GameObject playerLine = new GameObject("PlayerLine");
		playerLine.AddComponent<PlayerLine>();
		playerLine.AddComponent<MeshRenderer>();
		GameObject camera = new GameObject("Main Camera");
		camera.transform.position = new Vector3(-96f, 48f, 0f);
		camera.AddComponent<CameraFollow>();
		camera.AddComponent<FX>();
		camera.AddComponent<BloomAndFlares>();

		for (int i = 0; i < clips.Length; i++){
			GameObject lane = new GameObject("WaveLane" + (i + 1));
			lane.tag = "wavelane";
			// Each lane sits at the z that Player.PosXLane gives for its index, so the lane and
			// the player's lane position agree.
			lane.transform.position = new Vector3(0f, 0f, playerComp.PosXLane(i).z);
			MeshWave wave = lane.AddComponent<MeshWave>();
			wave.meshId = i + 1;
			// Lanes shade from red to blue: lane 0 is (1, 0.3, 0), lane 2 is (0.6, 0.3, 0.4) and
			// lane 4 is (0.2, 0.3, 0.8).
			wave.col = new Color(1f - 0.2f * i, 0.3f, 0.2f * i);
			lane.AddComponent<MeshFilter>();
			lane.AddComponent<MeshRenderer>();
			lane.AddComponent<AudioSource>().clip = clips[i];
		}

		new GameObject("LifeText").AddComponent<TextMesh>();
		new GameObject("DeathText").AddComponent<DeathText>();
		new GameObject("DemoText").AddComponent<WinText>();
		//the game's own sounds are missing art: one second of silence each
		foreach (string sound in new[] { "DeathSnd", "Start", "Reverse", "Musicrev", "MusicBG" }){
			new GameObject(sound).AddComponent<AudioSource>().clip = new AudioClip(new float[8000], 1, 8000);
		}
		new GameObject("DebrisStart").transform.position = new Vector3(-100f, 0f, 0f);
		new GameObject("DebrisSpawner").AddComponent<DebrisSpawner>();
		new GameObject("Decor").AddComponent<Brotate>();

		// Register takes each template back out of the scene, so it never gets Start or Update and
		// no tag search finds it; only clones made by Instantiate are counted as Debris or
		// Shardlets.
		GameObject debris = new GameObject("Debris");
		debris.tag = "Debris";
		debris.AddComponent<DebrisMove>();
		Resources.Register("Debris", debris);
		GameObject shardlet = new GameObject("Shardlet");
		shardlet.tag = "Shardlet";
		shardlet.AddComponent<ShardletRotate>();
		shardlet.AddComponent<Rigidbody>();
		Resources.Register("Shardlet", shardlet);
	}

	/// <summary>
	/// Decodes the whole file through NAudio's sample provider into one interleaved float array,
	/// with the channel count and sample rate taken from the file's format.
	/// </summary>
	static AudioClip ReadWav(string path){
		using (WaveFileReader reader = new WaveFileReader(path)){
			ISampleProvider provider = reader.ToSampleProvider();
			float[] data = new float[reader.SampleCount * reader.WaveFormat.Channels];
			int read = 0;
			// Read can return fewer samples than asked, so the loop keeps going until the array is
			// full or Read returns 0; any tail left unfilled stays at 0, which is silence.
			while (read < data.Length){
				int n = provider.Read(data, read, data.Length - read);
				if (n == 0){
					break;
				}
				read += n;
			}
			return new AudioClip(data, reader.WaveFormat.Channels, reader.WaveFormat.SampleRate);
		}
	}

	static string Status(){
		Player player = GameObject.Find("Player").GetComponent<Player>();
		Manager manager = GameObject.Find("Manager").GetComponent<Manager>();
		// Tagged objects come back in creation order, so lanes[0] is WaveLane1, and its source
		// time is printed as the song time; Main guarantees at least one lane.
		GameObject[] lanes = GameObject.FindGameObjectsWithTag("wavelane");
		Vector3 pos = player.transform.position;
		GameObject camera = GameObject.Find("Main Camera");
		string status = string.Format("time {0:F2} started {1} alive {2} lives '{3}' lane {4}/{5} speed {6:F1} player ({7:F1}, {8:F1}, {9:F1}) camera z {10:F1} bloom {11:F2}",
			lanes[0].GetComponent<AudioSource>().time, player.started, player.alive,
			GameObject.Find("LifeText").GetComponent<TextMesh>().text, player.lane, manager.nLanes, manager.speed,
			pos.x, pos.y, pos.z, camera.transform.position.z, camera.GetComponent<BloomAndFlares>().bloomIntensity);
		foreach (GameObject lane in lanes){
			MeshWave wave = lane.GetComponent<MeshWave>();
			status += string.Format(" | lane {0} {1} rms {2:F3}", wave.meshId, lane.GetComponent<Renderer>().enabled ? "shown" : "hidden", wave.RMS);
		}
		return status + string.Format(" | death text {0:F2} demo text {1:F2} debris {2} shardlets {3}",
			GameObject.Find("DeathText").transform.localScale.x, GameObject.Find("DemoText").transform.localScale.x,
			GameObject.FindGameObjectsWithTag("Debris").Length, GameObject.FindGameObjectsWithTag("Shardlet").Length);
	}

	public static int Main(string[] args){
		// Makes the F1 and F2 formats print a dot as the decimal mark, whatever the machine's
		// locale.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		if (args.Length == 0){
			Console.WriteLine("usage: dotnet run --project example -- LANE1.wav [LANE2.wav ... LANE5.wav]");
			return 1;
		}
		AudioClip[] clips = new AudioClip[args.Length];
		for (int i = 0; i < args.Length; i++){
			try {
				clips[i] = ReadWav(args[i]);
			} catch (Exception e){
				Console.WriteLine("can't read " + args[i] + ": " + e.Message);
				return 1;
			}
		}
		BuildScene(clips);

		string line;
		while ((line = Console.ReadLine()) != null){
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			int frames;
			// "30" runs 30 idle frames, while "0" or a negative number runs none but still prints
			// the status.
			if (words.Length == 1 && int.TryParse(words[0], out frames)){
				for (int f = 0; f < frames; f++){
					PlayerLoop.RunFrame();
				}
			} else {
				// All the words go into one frame, so "a space" presses both keys at once; a blank
				// line has no words and runs one frame with no keys.
				List<KeyCode> keys = new List<KeyCode>();
				bool known = true;
				foreach (string word in words){
					KeyCode key;
					if (keyNames.TryGetValue(word.ToLowerInvariant(), out key)){
						keys.Add(key);
					} else {
						Console.WriteLine("unknown input: " + word);
						known = false;
					}
				}
				// A line with any unknown word runs no frame at all, though the status is still
				// printed after it.
				if (known){
					PlayerLoop.RunFrame(keys.ToArray());
				}
			}
			Console.WriteLine(Status());
		}
		return 0;
	}
}
