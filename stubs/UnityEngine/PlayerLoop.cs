//stand-in for the Unity engine: the scene, the frame loop that Unity's player runs, time, input and resources
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class PlayerLoop {
		internal const float frameTime = 1f / 60f;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> components = new List<Component>();

		//empties the scene and the templates and sets the clock back to 0
		public static void Reset(){
			objects.Clear();
			components.Clear();
			Resources.templates.Clear();
			Time.time = 0f;
		}

		internal static void Add(GameObject go){
			go.inScene = true;
			objects.Add(go);
			components.AddRange(go.components);
		}

		internal static void Remove(GameObject go){
			go.inScene = false;
			objects.Remove(go);
			components.RemoveAll(component => component.gameObject == go);
		}

		//runs one frame of 1/60 s with the keys pressed down in it
		public static void RunFrame(params KeyCode[] keys){
			Time.time += frameTime;
			Input.keysDown = keys;
			Component[] frame = components.ToArray();
			foreach (Component component in frame){
				if (!component.started && component.gameObject.inScene){
					component.started = true;
					Call(component, "Start");
				}
			}
			foreach (Component component in frame){
				if (component.gameObject.inScene){
					Call(component, "Update");
				}
			}
			foreach (Component component in frame){
				if (component.gameObject.inScene){
					Call(component, "LateUpdate");
				}
			}
			foreach (Component component in components){
				component.Advance(frameTime);
			}
			Input.keysDown = new KeyCode[0];
		}

		static void Call(Component component, string method){
			MethodInfo info = component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (info != null){
				info.Invoke(component, null);
			}
		}
	}

	public static class Time {
		public static float time { get; internal set; }
	}

	public enum KeyCode {
		Space, A, D, LeftArrow, RightArrow
	}

	public static class Input {
		internal static KeyCode[] keysDown = new KeyCode[0];

		public static bool GetKeyDown(KeyCode key){
			return System.Array.IndexOf(keysDown, key) >= 0;
		}
	}

	public static class Resources {
		internal static Dictionary<string, Object> templates = new Dictionary<string, Object>();

		public static Object Load(string path){
			Object template;
			templates.TryGetValue(path, out template);
			return template;
		}

		//the host's part: keeps a template under a name, out of the scene until Instantiate clones it
		public static void Register(string path, GameObject template){
			PlayerLoop.Remove(template);
			templates[path] = template;
		}
	}
}
