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
			data[i] = levels[i / channels / rate] * ((i / channels / 4) % 2 == 0 ? 1f : -1f);
		}
		return new AudioClip(data, channels, rate);
	}

	static AudioClip Steady(float level, int seconds = 140){
		return Clip(Enumerable.Repeat(level, seconds).ToArray());
	}

	static GameObject[] Build(params AudioClip[] clips){
		Program.BuildScene(clips);
		return GameObject.FindGameObjectsWithTag("wavelane");
	}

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
			Assert.Equal(1f / 60f, source.time, 4);
		});
		Assert.True(Get<AudioSource>("Start").isPlaying);
	}
}
