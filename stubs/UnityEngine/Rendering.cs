//stand-in for the Unity engine: meshes, renderers, text and bodies; nothing is drawn
using System.Collections.Generic;

namespace UnityEngine {
	public class Mesh : Object {
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		public void Clear(){
			vertices = new Vector3[0];
			normals = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}

		public void RecalculateBounds(){
		}

		public void Optimize(){
		}
	}

	public class MeshFilter : Component {
		public Mesh mesh = new Mesh();
	}

	public class Material : Object {
		Dictionary<string, object> values = new Dictionary<string, object>();

		public void SetColor(string name, Color value){
			values[name] = value;
		}

		public void SetFloat(string name, float value){
			values[name] = value;
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material();
	}

	public class MeshRenderer : Renderer {
	}

	public class TextMesh : Component {
		public string text = "";
	}

	public class Rigidbody : Component {
		Vector3 velocity;

		//a push of one frame away from the centre, fading to none at the radius, for a body of mass 1
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius){
			Vector3 away = transform.position - explosionPosition;
			float distance = away.Length();
			if (distance > 0f && distance < explosionRadius){
				velocity = velocity + away * (explosionForce * PlayerLoop.frameTime * (1f - distance / explosionRadius) / distance);
			}
		}

		internal override void Advance(float deltaTime){
			transform.position += velocity * deltaTime;
		}
	}
}
