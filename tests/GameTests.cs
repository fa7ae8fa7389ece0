/*
 * Drives the game through the same scene that Program.BuildScene makes, feeding synthetic
 * square-wave clips and key presses frame by frame, then checks what the scripts leave in the
 * scene. Each test rebuilds the scene, which clears the shared static state, and then finds
 * components by object name. Song time is set directly on the first lane's AudioSource to jump to
 * the points where lanes open or the song ends.
 */
using System.Linq;
using UnityEngine;
using Xunit;

//the scene and the frame loop are shared by all tests
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
	const int rate = 1024; //one analysis window a second

	//a clip whose second s holds a square tone of loudness levels[s] on every channel
	static AudioClip Clip(float[] levels, int channels = 1){
		float[] data = new float[levels.Length * rate * channels];
		for (int i = 0; i < data.Length; i++){
			// The sample at index i is in second i / channels / rate, and its sign flips every 4
			// frames, so the wave is square with an RMS equal to its level. For stereo at 1024 Hz,
			// i = 2050 is frame 1025 in second 1, and 1025 / 4 = 256 is even, so the sample is
			// +levels[1].
			data[i] = levels[i / channels / rate] * ((i / channels / 4) % 2 == 0 ? 1f : -1f);
		}
		return new AudioClip(data, channels, rate);
	}

	//140 s: long enough to reach the win
	static AudioClip Steady(float level){
		return Clip(Enumerable.Repeat(level, 140).ToArray());
	}

	static GameObject[] Build(params AudioClip[] clips){
		Program.BuildScene(clips);
		return GameObject.FindGameObjectsWithTag("wavelane");
	}

	/// <summary>
	/// Only the first frame has the keys held; the rest run with none, so Run(30, KeyCode.Space) is
	/// one press and then 29 idle frames.
	/// </summary>
	static void Run(int frames, params KeyCode[] keys){
		PlayerLoop.RunFrame(keys);
		for (int f = 1; f < frames; f++){
			PlayerLoop.RunFrame();
		}
	}

	static T Get<T>(string name){
		return GameObject.Find(name).GetComponent<T>();
	}

	[Fact]
	public void SpaceStartsTheGame(){
		GameObject[] lanes = Build(Steady(0f), Steady(0.5f));
		Run(1);
		float deathTextScale = GameObject.Find("DeathText").transform.localScale.x;
		Run(3);
		Assert.All(lanes, lane => Assert.False(lane.GetComponent<Renderer>().enabled));
		Assert.False(Get<Renderer>("Player").enabled);
		Assert.False(Get<Renderer>("PlayerLine").enabled);
		Assert.True(GameObject.Find("DeathText").transform.localScale.x > deathTextScale);

		Run(1, KeyCode.Space);
		Assert.True(Get<Player>("Player").started);
		Assert.Equal("IV", Get<TextMesh>("LifeText").text);
		Assert.All(lanes, lane => {
			AudioSource source = lane.GetComponent<AudioSource>();
			Assert.True(source.isPlaying);
			Assert.Equal(1f, source.pitch);
			// The source starts in the Space frame and is then advanced by one frame at pitch 1,
			// so its time is 1/60 ≈ 0.0167 s.
			Assert.Equal(1f / 60f, source.time, 4);
		});
		Assert.True(Get<AudioSource>("Start").isPlaying);
	}

	[Fact]
	public void KeysSteerBetweenOpenLanes(){
		GameObject[] lanes = Build(Steady(0f), Steady(0f), Steady(0f));
		Player player = Get<Player>("Player");
		Transform camera = GameObject.Find("Main Camera").transform;
		Run(30, KeyCode.Space);
		float cameraZ = camera.position.z;
		// 20 s is past the 17.5 s point at which a third lane opens, so lane index 2 becomes
		// reachable.
		lanes[0].GetComponent<AudioSource>().time = 20f;
		Run(1);
		Run(1, KeyCode.D);
		Assert.Equal(1, player.lane);
		Run(1, KeyCode.RightArrow);
		// The second RightArrow press leaves the player on lane 2, because the highest open lane
		// is the limit.
		Run(1, KeyCode.RightArrow);
		Assert.Equal(2, player.lane);
		Run(60);
		Assert.Equal(-32f, player.transform.position.x, 2);
		Assert.Equal(8.1f, player.transform.position.y, 2);
		Assert.Equal(player.PosXLane(2).z, player.transform.position.z, 2);
		Assert.Equal(player.PosXLane(2).z, GameObject.Find("PlayerLine").transform.position.z);
		Assert.True(camera.position.z > cameraZ);
		Run(1, KeyCode.A);
		Assert.Equal(1, player.lane);
		Run(1, KeyCode.LeftArrow);
		Run(1, KeyCode.LeftArrow);
		Assert.Equal(0, player.lane);
	}

	[Fact]
	public void LanesOpenWithTheSong(){
		GameObject[] lanes = Build(Steady(0f), Steady(0f), Steady(0f), Steady(0f), Steady(0f));
		Manager manager = Get<Manager>("Manager");
		Player player = Get<Player>("Player");
		Run(1, KeyCode.Space);
		Assert.Equal(2, manager.nLanes);
		float[] times = { 17.5f, 33.5f, 53.5f };
		for (int opened = 3; opened <= 5; opened++){
			// 17.5, 33.5 and 53.5 s open lanes 3, 4 and 5 in turn; five D presses then stop at the
			// last open lane, index opened - 1.
			lanes[0].GetComponent<AudioSource>().time = times[opened - 3];
			Run(1);
			Assert.Equal(opened, manager.nLanes);
			for (int i = 0; i < lanes.Length; i++){
				Assert.Equal(i < opened, lanes[i].GetComponent<Renderer>().enabled);
			}
			for (int press = 0; press < 5; press++){
				Run(1, KeyCode.D);
			}
			Assert.Equal(opened - 1, player.lane);
		}
	}

	[Fact]
	public void LanesFollowTheLoudnessOfTheirClips(){
		// The level cycles 0, 0.05 … 0.4 every 9 s, so second 5 is 0.25 and second 51 is 0.3;
		// second 110 is raised to 0.9 on its own.
		float[] levels = Enumerable.Range(0, 140).Select(s => (s % 9) * 0.05f).ToArray();
		levels[110] = 0.9f;
		GameObject[] lanes = Build(Steady(0f), Clip(levels, 2), Steady(0f));
		MeshWave silent = lanes[0].GetComponent<MeshWave>();
		MeshWave wave = lanes[1].GetComponent<MeshWave>();
		Run(1, KeyCode.Space);
		foreach (int second in new[] { 5, 51 }){
			// Half a second in keeps the time well inside that second's window.
			lanes[1].GetComponent<AudioSource>().time = second + 0.5f;
			Run(1);
			//a stereo clip reads as loud as its samples, in the current window
			Assert.Equal(levels[second], wave.RMS, 4);
		}
		Mesh mesh = lanes[1].GetComponent<MeshFilter>().mesh;
		Assert.Equal(80 * 80, mesh.vertices.Length);
		// An 80 by 80 grid has 79 × 79 quads, each made of 2 triangles of 3 indices, which gives
		// 37446.
		Assert.Equal(79 * 79 * 6, mesh.triangles.Length);
		//the far quarter of the lane shows the window 59 ahead of the current one
		Assert.True(mesh.vertices[79].y > 1f);
		Assert.All(lanes[0].GetComponent<MeshFilter>().mesh.vertices, v => Assert.True(System.Math.Abs(v.y) <= 0.2f + 1e-4f));
		Assert.Equal(0f, silent.RMS);

		// Song time follows lane 0 even though lane 1 is the loud one; 18 s opens lane index 2,
		// whose scale then grows from below 0.2 to above 0.9 within 30 frames.
		lanes[0].GetComponent<AudioSource>().time = 18f;
		Run(1);
		Transform opened = lanes[2].transform;
		Assert.True(opened.localScale.x < 0.2f);
		Run(30);
		Assert.True(opened.localScale.x > 0.9f);
	}

	[Fact]
	public void BloomFollowsTheSummedLoudness(){
		GameObject[] lanes = Build(Steady(0f), Steady(0.5f));
		Run(2, KeyCode.Space);
		float sum = lanes.Sum(lane => lane.GetComponent<MeshWave>().RMS);
		Assert.Equal(0.5f, sum, 4);
		// The summed RMS is 0 + 0.5, so the expected bloom is 0.8 + 1.8 × 0.5 = 1.7.
		Assert.Equal(0.8f + 1.8f * sum, Get<UnityStandardAssets.ImageEffects.BloomAndFlares>("Main Camera").bloomIntensity, 4);
	}

	static void RunUntil(System.Func<bool> done){
		// The check fails after 1000 frames instead of looping forever when the condition is never
		// met.
		for (int f = 0; f < 1000 && !done(); f++){
			PlayerLoop.RunFrame();
		}
		Assert.True(done());
	}

	[Fact]
	public void LoudLaneKillsAndThePlayerRespawns(){
		GameObject[] lanes = Build(Steady(0f), Steady(0.5f));
		Player player = Get<Player>("Player");
		Run(1, KeyCode.Space);
		// Moving from the silent lane 0 onto the lane at level 0.5 kills the player in that same
		// frame.
		Run(1, KeyCode.D);
		Assert.False(player.alive);
		Assert.True(Get<AudioSource>("DeathSnd").isPlaying);
		Run(1);
		Assert.Equal("III", Get<TextMesh>("LifeText").text);
		Assert.Equal(64, GameObject.FindGameObjectsWithTag("Shardlet").Length);
		Assert.All(lanes, lane => Assert.True(lane.GetComponent<AudioSource>().pitch < 0f));
		Run(50);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Shardlet"));
		// The player is still dead 60 frames after the death frame and is alive again within 2
		// more.
		Run(9);
		Assert.False(player.alive);
		Run(2);
		Assert.True(player.alive);
		Assert.All(lanes, lane => Assert.Equal(1f, lane.GetComponent<AudioSource>().pitch));

		//blinking and safe on the loud lane for 120 frames
		bool blinked = false;
		for (int f = 0; f < 120; f++){
			Run(1);
			// A scale of 0 marks a frame in which the player is hidden while blinking; the player
			// must stay alive through all 120 frames despite the loud lane.
			blinked |= player.transform.localScale.x == 0f;
			Assert.True(player.alive);
		}
		Assert.True(blinked);
		Run(2);
		Assert.False(player.alive);
	}

	[Fact]
	public void FifthHitEndsTheGameAndSpaceRestarts(){
		Build(Steady(0f), Steady(0.5f));
		Player player = Get<Player>("Player");
		Run(1, KeyCode.Space);
		Run(1, KeyCode.D);
		for (int hit = 2; hit <= 5; hit++){
			RunUntil(() => player.alive);
			Assert.False(Get<AudioSource>("Reverse").isPlaying);
			RunUntil(() => !player.alive);
		}
		Assert.True(Get<AudioSource>("Reverse").isPlaying);
		Run(200);
		Assert.False(player.alive);
		// 200 frames after the fifth death the player is still dead, and the death text has
		// settled at a scale of 0.77.
		Assert.Equal(0.77f, GameObject.Find("DeathText").transform.localScale.x, 3);
		Assert.Equal("", Get<TextMesh>("LifeText").text);

		Run(1, KeyCode.Space);
		Assert.True(player.alive);
		Assert.Equal("IV", Get<TextMesh>("LifeText").text);
	}

	[Fact]
	public void SongThroughWinsAndReplaysFaster(){
		GameObject[] lanes = Build(Steady(0f), Steady(0f));
		Player player = Get<Player>("Player");
		Transform demoText = GameObject.Find("DemoText").transform;
		Run(1, KeyCode.Space);
		for (int win = 1; win <= 2; win++){
			// Lives are set to 2 so the test can see them reset to IV after the win.
			player.lives = 2;
			lanes[0].GetComponent<AudioSource>().time = 132.5f;
			Run(1);
			float speed = 1f + 0.2f * win;
			Assert.Equal(speed, Get<Manager>("Manager").speed, 4);
			Assert.All(lanes, lane => {
				Assert.Equal(speed, lane.GetComponent<AudioSource>().pitch, 4);
				// The song restarts on a win and then advances one frame at the new pitch: 1.2 /
				// 60 = 0.02 s after the first win and 1.4 / 60 ≈ 0.0233 s after the second.
				Assert.Equal(speed / 60f, lane.GetComponent<AudioSource>().time, 4);
			});
			Run(1);
			Assert.Equal("IV", Get<TextMesh>("LifeText").text);
			Run(118);
			// The demo text holds a scale of 1 for the 120 frames after the win frame and starts
			// shrinking on the next frame.
			Assert.Equal(1f, demoText.localScale.x);
			Run(1);
			Assert.True(demoText.localScale.x < 1f);
		}
	}

	[Fact]
	public void DebrisFlowsPastThePlayer(){
		Build(Steady(0f), Steady(0f));
		Vector3 start = GameObject.Find("DebrisStart").transform.position;
		Run(30);
		GameObject[] clouds = GameObject.FindGameObjectsWithTag("Debris");
		// After 30 frames there are 10 clouds, and each moves +1 in x per frame.
		Assert.Equal(10, clouds.Length);
		GameObject first = clouds[0];
		float x = first.transform.position.x;
		Run(1);
		Assert.Equal(x + 1f, first.transform.position.x);

		Run(180);
		clouds = GameObject.FindGameObjectsWithTag("Debris");
		Assert.DoesNotContain(first, clouds);
		int atInnerWall = 0;
		foreach (GameObject cloud in clouds){
			Vector3 offset = cloud.transform.position - start;
			double radius = System.Math.Sqrt(offset.y * offset.y + offset.z * offset.z);
			Assert.InRange(radius, 63.99, 128.01);
			Assert.InRange(offset.x, 0f, 200f);
			if (radius < 64.5){
				atInnerWall++;
			}
		}
		// The clouds lie 64 to 128 from the start point across y and z, with fewer than a quarter
		// of them at the inner radius.
		Assert.True(atInnerWall < clouds.Length / 4);
	}

	[Fact]
	public void DecorTurnsEveryFrame(){
		Build(Steady(0f), Steady(0f));
		Transform decor = GameObject.Find("Decor").transform;
		Vector3 up = decor.up;
		Run(1);
		Assert.NotEqual(up, decor.up);
		// One frame turns the decor's up axis slightly, lowering its y by at most 0.01.
		Assert.InRange((decor.up - up).y, -0.01f, 0f);
	}
}
