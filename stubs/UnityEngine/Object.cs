//stand-in for the Unity engine: objects, components and transforms
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		public string name;

		//clones a template with copies of its components and their fields, into the scene at the given position
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation){
			GameObject source = (GameObject)original;
			GameObject clone = new GameObject();
			clone.name = source.name + "(Clone)";
			clone.tag = source.tag;
			foreach (Component component in source.components){
				Component copy = (Component)component.MemberwiseClone();
				copy.gameObject = clone;
				copy.started = false;
				clone.components.Add(copy);
				if (copy is Transform){
					clone.transform = (Transform)copy;
				}
			}
			// The rotation argument is ignored in this stub, unlike Unity, which gives the clone
			// the rotation passed in.
			clone.transform.position = position;
			PlayerLoop.Add(clone);
			return clone;
		}

		public static void DestroyImmediate(Object obj){
			// Only a GameObject can be passed here, since the cast throws for a component, unlike
			// Unity, where destroying a component removes just that component.
			PlayerLoop.Remove((GameObject)obj);
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal bool inScene;

		internal GameObject(){
		}

		public GameObject(string name){
			this.name = name;
			transform = AddComponent<Transform>();
			PlayerLoop.Add(this);
		}

		public T GetComponent<T>(){
			foreach (Component component in components){
				if (component is T){
					return (T)(object)component;
				}
			}
			return default(T);
		}

		public T AddComponent<T>() where T : Component, new(){
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			if (inScene){
				PlayerLoop.components.Add(component);
			}
			return component;
		}

		public static GameObject Find(string name){
			return PlayerLoop.objects.Find(go => go.name == name);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag){
			return PlayerLoop.objects.FindAll(go => go.tag == tag).ToArray();
		}
	}

	public class Component : Object {
		internal bool started;

		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T>(){
			return gameObject.GetComponent<T>();
		}

		//what the frame loop does for this component after LateUpdate
		internal virtual void Advance(float deltaTime){
		}
	}

	public class MonoBehaviour : Component {
	}

	public class Transform : Component {
		public Vector3 position;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		public Vector3 right { get; private set; } = new Vector3(1f, 0f, 0f);
		public Vector3 up { get; private set; } = new Vector3(0f, 1f, 0f);
		public Vector3 forward { get; private set; } = new Vector3(0f, 0f, 1f);

		//turns the transform's own axes about the given axis, the angle in radians
		public void RotateAround(Vector3 axis, float angle){
			axis = axis * (1f / axis.Length());
			right = Vector3.Rotate(right, axis, angle);
			up = Vector3.Rotate(up, axis, angle);
			forward = Vector3.Rotate(forward, axis, angle);
		}
	}
}
