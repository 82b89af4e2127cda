// Stand-in for the Unity engine, which is not on these machines: the scene's objects, their components and
// the sphere-only physics that the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		// Copies a GameObject with its children and components; fields of the copy that point into the
		// original point into the copy. The copy joins the scene.
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			var map = new Dictionary<Object, Object> ();
			// The copies keep the original names, where Unity appends (Clone) to the new root's
			// name.
			var copy = ((GameObject)original).Copy (null, map);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (var behaviour in map.Values.OfType<MonoBehaviour> ()) {
				foreach (var field in behaviour.GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if(field.GetValue (behaviour) is Object value && map.TryGetValue (value, out var inCopy)) field.SetValue (behaviour, inCopy);
				}
			}
			return copy;
		}

		public static void Destroy (Object obj, float t = 0) {
			Engine.Destroy ((GameObject)obj, t);
		}
	}

	public class GameObject : Object {
		public string tag;
		public Transform transform;
		internal List<Component> components = new List<Component> ();

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.scene.Add (this);
		}

		public T AddComponent<T> () where T : Component, new () {
			var component = new T { gameObject = this };
			components.Add (component);
			return component;
		}

		public T GetComponent<T> () where T : Component { return components.OfType<T> ().FirstOrDefault (); }
		public Renderer renderer { get { return GetComponent<Renderer> (); } }
		public AudioSource audio { get { return GetComponent<AudioSource> (); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody> (); } }

		public static GameObject Find (string name) { return Engine.scene.FirstOrDefault (g => g.name == name); }
		/// <summary>
		/// A tag that no object carries gives an empty array here, where Unity throws for a tag not
		/// defined in the project.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag (string tag) { return Engine.scene.Where (g => g.tag == tag).ToArray (); }

		internal GameObject Copy (Transform parent, Dictionary<Object, Object> map) {
			var copy = new GameObject (name) { tag = tag };
			map[this] = copy;
			map[transform] = copy.transform;
			copy.transform.SetParent (parent);
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			foreach (var component in components.Where (c => c != transform)) {
				var clone = component.Clone ();
				clone.gameObject = copy;
				copy.components.Add (clone);
				map[component] = clone;
			}
			foreach (var child in transform.children) child.gameObject.Copy (copy.transform, map);
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public Animation animation { get { return gameObject.GetComponent<Animation> (); } }
		internal Component Clone () { return (Component)MemberwiseClone (); }
	}

	public class MonoBehaviour : Component {
		internal bool awake, started;
	}

	public class Transform : Component {
		internal Transform parent;
		internal List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		// Called on a new object, before it is placed, so its local pose is its pose under the parent.
		public void SetParent (Transform newParent) {
			// The local pose is kept, where Unity's one-argument SetParent keeps the world pose.
			parent?.children.Remove (this);
			parent = newParent;
			parent?.children.Add (this);
		}

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent == null ? value : Quaternion.Inverse (parent.rotation) * (value - parent.position); }
		}

		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse (parent.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler (value.x, value.y, value.z); }
		}

		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler (value.x, value.y, value.z); }
		}

		public Vector3 forward { get { return rotation * new Vector3 (0, 0, 1); } }
		public void Translate (float x, float y, float z) { position += rotation * new Vector3 (x, y, z); }
		public void Rotate (float x, float y, float z) { localRotation = localRotation * Quaternion.Euler (x, y, z); }
		public void LookAt (Transform target) { rotation = Quaternion.LookRotation (target.position - position); }
	}

	/// <summary>
	/// There is no gravity or mass here: AddForce adds the whole force to the velocity, where Unity
	/// applies gravity and scales a force by mass and the physics step.
	/// </summary>
	public class Rigidbody : Component {
		public Vector3 velocity;
		// Mass 1: a force is a change of velocity.
		public void AddForce (Vector3 force) { velocity += force; }
	}

	public class Collider : Component {
		public float radius = 0.5f;
	}

	public struct RaycastHit {
		public float distance;
		public Collider collider;
		public Rigidbody rigidbody;
	}

	public static class Physics {
		// The nearest sphere that the ray enters ahead of its origin; a ray that starts inside a sphere does not hit it.
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hit) {
			hit = new RaycastHit { distance = float.MaxValue };
			direction = direction / Mathf.Sqrt (Vector3.Dot (direction, direction));
			foreach (var collider in Engine.scene.Select (g => g.GetComponent<Collider> ()).Where (c => c != null)) {
				var offset = origin - collider.transform.position;
				var along = Vector3.Dot (offset, direction);
				var outside = Vector3.Dot (offset, offset) - collider.radius * collider.radius;
				if(outside <= 0 || along >= 0 || along * along < outside) continue;
				var distance = -along - Mathf.Sqrt (along * along - outside);
				if(distance < hit.distance) hit = new RaycastHit { distance = distance, collider = collider, rigidbody = collider.gameObject.rigidbody };
			}
			return hit.collider != null;
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
	}

	public class AudioSource : Component {
		/// <summary>
		/// This stays true until Stop, where Unity's turns false when the clip ends.
		/// </summary>
		public bool isPlaying;

		public void Play () {
			isPlaying = true;
			Engine.sounds.Add (gameObject.name);
		}

		public void Stop () { isPlaying = false; }
	}

	public class ParticleSystem : Component {
		public bool isPlaying;
		public void Play () { isPlaying = true; }
		public void Stop () { isPlaying = false; }
	}

	public class AnimationState {
		public float speed = 1;
	}

	/// <summary>
	/// CrossFade switches the clip at once and ignores fadeLength, which Unity blends over.
	/// </summary>
	public class Animation : Component {
		public string clip;
		Dictionary<string, AnimationState> states;

		public void CrossFade (string animation, float fadeLength) { clip = animation; }

		/// <summary>
		/// An unknown name gets a new state here, where Unity returns null.
		/// </summary>
		public AnimationState this[string animation] {
			get {
				states ??= new Dictionary<string, AnimationState> ();
				if(!states.ContainsKey (animation)) states[animation] = new AnimationState ();
				return states[animation];
			}
		}
	}

	public class Camera : Component {
		// A pinhole camera with a 60 degree vertical field; the origin is the screen's bottom left.
		public Vector3 WorldToScreenPoint (Vector3 position) {
			var p = Quaternion.Inverse (transform.rotation) * (position - transform.position);
			var focal = Screen.height * 0.5f / (float)Math.Tan (Math.PI / 6);
			return new Vector3 (Screen.width * 0.5f + p.x / p.z * focal, Screen.height * 0.5f + p.y / p.z * focal, p.z);
		}
	}

	public class Texture : Object {
	}
}
