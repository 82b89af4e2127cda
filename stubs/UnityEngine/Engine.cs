// Stand-in for the Unity engine, which is not on these machines: the frame loop that the host calls, and the
// time, input, screen, GUI and application that the scripts read and write.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public static class Engine {
		public static List<GameObject> scene = new List<GameObject> ();
		// The names of the objects whose AudioSource played, for the host to print and clear.
		public static List<string> sounds = new List<string> ();
		static Dictionary<GameObject, float> doomed = new Dictionary<GameObject, float> ();
		static float time;

		public static void Reset () {
			scene.Clear ();
			sounds.Clear ();
			doomed.Clear ();
			time = 0;
			Time.deltaTime = 1f / 60;
			Input.keys.Clear ();
			Input.last.Clear ();
			Input.axes.Clear ();
			Screen.lockCursor = false;
			Application.quitRequested = false;
		}

		// Takes an object and its children out of the scene: they are not updated or found, and their copies join it.
		public static void Prefab (GameObject prefab) {
			scene.Remove (prefab);
			foreach (var child in prefab.transform.children) Prefab (child.gameObject);
		}

		internal static void Destroy (GameObject obj, float t) {
			if(!doomed.TryGetValue (obj, out var due) || time + t < due) doomed[obj] = time + t;
		}

		static void Remove (GameObject obj) {
			scene.Remove (obj);
			obj.transform.SetParent (null);
			foreach (var child in obj.transform.children.ToList ()) Remove (child.gameObject);
		}

		static void Send (IEnumerable<MonoBehaviour> behaviours, string message) {
			foreach (var behaviour in behaviours) behaviour.GetType ().GetMethod (message)?.Invoke (behaviour, null);
		}

		// One frame: Main for what entered the scene, Start before the first Update, Update, OnGUI, then the
		// rigidbodies move and what was destroyed goes.
		public static void Frame () {
			var behaviours = scene.SelectMany (g => g.components.OfType<MonoBehaviour> ()).ToList ();
			var entered = behaviours.Where (b => !b.awake).ToList ();
			entered.ForEach (b => b.awake = true);
			Send (entered, "Main");
			var starting = behaviours.Where (b => !b.started).ToList ();
			starting.ForEach (b => b.started = true);
			Send (starting, "Start");
			Send (behaviours, "Update");
			GUI.calls.Clear ();
			foreach (var behaviour in behaviours) {
				GUI.color = new Color (1, 1, 1, 1);
				Send (new[] { behaviour }, "OnGUI");
			}
			foreach (var body in scene.Select (g => g.rigidbody).Where (r => r != null)) body.transform.position += body.velocity * Time.deltaTime;
			foreach (var obj in doomed.Where (d => d.Value <= time).Select (d => d.Key).ToList ()) {
				doomed.Remove (obj);
				Remove (obj);
			}
			Input.last = new HashSet<string> (Input.keys, StringComparer.OrdinalIgnoreCase);
			time += Time.deltaTime;
		}
	}

	public static class Time {
		public static float deltaTime = 1f / 60;
		public static float timeScale = 1;
	}

	public enum KeyCode { W, A, S, D, R, M, Escape }

	// The host fills keys (key names, Mouse0, Mouse1) and axes for each frame.
	public static class Input {
		public static HashSet<string> keys = new HashSet<string> (StringComparer.OrdinalIgnoreCase);
		internal static HashSet<string> last = new HashSet<string> (StringComparer.OrdinalIgnoreCase);
		public static Dictionary<string, float> axes = new Dictionary<string, float> ();

		public static bool GetKey (string name) { return keys.Contains (name); }
		public static bool GetKey (KeyCode key) { return GetKey (key.ToString ()); }
		public static bool GetKeyDown (KeyCode key) { return GetKey (key) && !last.Contains (key.ToString ()); }
		public static bool GetKeyUp (KeyCode key) { return !GetKey (key) && last.Contains (key.ToString ()); }
		public static bool GetMouseButton (int button) { return GetKey ("Mouse" + button); }
		public static bool GetMouseButtonDown (int button) { return GetMouseButton (button) && !last.Contains ("Mouse" + button); }
		public static float GetAxis (string axisName) { return axes.TryGetValue (axisName, out var value) ? value : 0; }
	}

	public static class Screen {
		public static int width = 800;
		public static int height = 600;
		public static bool lockCursor;
	}

	// Records each call of the frame: the texture's name or the label's text, where, and the colour's alpha.
	public static class GUI {
		public static Color color = new Color (1, 1, 1, 1);
		public static int depth;
		public static List<(string what, Rect where, float alpha)> calls = new List<(string what, Rect where, float alpha)> ();

		public static void Label (Rect position, string text) { calls.Add ((text, position, color.a)); }
		public static void DrawTexture (Rect position, Texture image) { calls.Add ((image.name, position, color.a)); }
	}

	public static class Application {
		public static bool quitRequested;
		public static void Quit () { quitRequested = true; }
	}
}
