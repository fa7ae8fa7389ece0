//stand-in for the Unity engine: clips and sources that keep time; nothing is heard
namespace UnityEngine {
	public class AudioClip : Object {
		float[] data;
		int frequency;

		//the host's part: a clip of interleaved samples
		public AudioClip(float[] data, int channels, int frequency){
			this.data = data;
			this.channels = channels;
			this.frequency = frequency;
		}

		public int channels { get; private set; }

		public int samples {
			get { return data.Length / channels; }
		}

		public float length {
			get { return (float)samples / frequency; }
		}

		public bool GetData(float[] data, int offsetSamples){
			int offset = offsetSamples * channels;
			System.Array.Copy(this.data, offset, data, 0, System.Math.Min(data.Length, this.data.Length - offset));
			return true;
		}
	}

	public class AudioSource : Component {
		public AudioClip clip;
		public float time;
		public float pitch = 1f;

		public bool isPlaying { get; private set; }

		public void Play(){
			isPlaying = true;
		}

		//a playing source moves through its clip at its pitch and stops past either end
		internal override void Advance(float deltaTime){
			if (isPlaying){
				time += deltaTime * pitch;
				if (time < 0f || time > clip.length){
					isPlaying = false;
					time = 0f;
				}
			}
		}
	}
}
