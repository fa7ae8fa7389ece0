//stand-in for the Unity engine: vectors, colours and maths
namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z){
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 up {
			get { return new Vector3(0f, 1f, 0f); }
		}

		public static Vector3 operator +(Vector3 a, Vector3 b){
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b){
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d){
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator *(float d, Vector3 a){
			return a * d;
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t){
			return a + (b - a) * Mathf.Clamp(t, 0f, 1f);
		}

		internal float Length(){
			return (float)System.Math.Sqrt(x * x + y * y + z * z);
		}

		//turns v about the unit axis k by the angle in radians
		internal static Vector3 Rotate(Vector3 v, Vector3 k, float angle){
			float cos = Mathf.Cos(angle), sin = Mathf.Sin(angle);
			Vector3 cross = new Vector3(k.y * v.z - k.z * v.y, k.z * v.x - k.x * v.z, k.x * v.y - k.y * v.x);
			float dot = k.x * v.x + k.y * v.y + k.z * v.z;
			return v * cos + cross * sin + k * (dot * (1f - cos));
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y){
			this.x = x;
			this.y = y;
		}
	}

	//no rotation is applied here, so a quaternion carries nothing
	public struct Quaternion {
		public static Quaternion identity {
			get { return new Quaternion(); }
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b){
			this.r = r;
			this.g = g;
			this.b = b;
			a = 1f;
		}
	}

	public static class Mathf {
		public const float PI = (float)System.Math.PI;

		public static float Sin(float f){
			return (float)System.Math.Sin(f);
		}

		public static float Cos(float f){
			return (float)System.Math.Cos(f);
		}

		public static float Pow(float f, float p){
			return (float)System.Math.Pow(f, p);
		}

		public static float Lerp(float a, float b, float t){
			return a + (b - a) * Clamp(t, 0f, 1f);
		}

		public static int Abs(int value){
			return System.Math.Abs(value);
		}

		public static float Abs(float f){
			return System.Math.Abs(f);
		}

		public static int Clamp(int value, int min, int max){
			return value < min ? min : value > max ? max : value;
		}

		public static float Clamp(float value, float min, float max){
			return value < min ? min : value > max ? max : value;
		}
	}

	public static class Random {
		static System.Random generator = new System.Random();

		public static float value {
			// NextDouble never returns 1, so this stub gives values in [0, 1), unlike Unity, whose
			// Random.value can also return 1.
			get { return (float)generator.NextDouble(); }
		}
	}
}
