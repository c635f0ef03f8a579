//stand-in for the Unity engine, with only what the scripts, the example and the tests call; Engine plays Unity's player
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return a + b * -1f; }
		public static Vector3 operator * (Vector3 a, float f) { return new Vector3 (a.x * f, a.y * f, a.z * f); }
		public static float Distance (Vector3 a, Vector3 b) { Vector3 d = a - b; return (float)Math.Sqrt (d.x * d.x + d.y * d.y + d.z * d.z); }
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) { return a + (b - a) * Math.Clamp (t, 0f, 1f); }
	}

	public struct Vector2 {
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		/// <summary>
		/// A zero vector gives NaN here, whereas Unity's Normalize sets a vector too short to
		/// normalize to zero.
		/// </summary>
		public void Normalize () { float length = (float)Math.Sqrt (x * x + y * y); x /= length; y /= length; }
		public static Vector2 operator * (Vector2 a, float f) { return new Vector2 (a.x * f, a.y * f); }
	}

	//this game turns only about z, so a rotation is that angle in degrees
	public struct Quaternion {
		public float angle;
		public static readonly Quaternion identity;
	}

	public struct Color {
		public float r, g, b, a;
		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Mathf {
		public static float Sign (float f) { return f >= 0f ? 1f : -1f; }
	}

	public static class Random {
		static System.Random random = new System.Random ();
		public static float value { get { return (float)random.NextDouble (); } }
		public static Vector2 insideUnitCircle {
			get {
				double a = random.NextDouble () * 2 * Math.PI, r = Math.Sqrt (random.NextDouble ());
				return new Vector2 ((float)(r * Math.Cos (a)), (float)(r * Math.Sin (a)));
			}
		}
	}

	public static class Time {
		/// <summary>
		/// This value is fixed at 0.02 here, so every Step is exactly one fixed frame. In Unity,
		/// deltaTime follows the frame time outside FixedUpdate.
		/// </summary>
		public const float deltaTime = 0.02f;
		public static float time { get; internal set; }
	}

	public class WaitForSeconds {
		public float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class Object {
		public static void Destroy (Object obj, float t = 0f) {
			// Only a GameObject can be destroyed here, because a Component throws on this cast.
			// Unity's Destroy removes just that component.
			GameObject o = (GameObject)obj;
			o.destroyTime = Math.Min (o.destroyTime, Time.time + t);
		}
		//each copy of a prefab is a new object with its own components
		public static Object Instantiate (Object original, Vector3 position = new Vector3 (), Quaternion rotation = new Quaternion ()) {
			GameObject prefab = (GameObject)original, copy = new GameObject (prefab.name);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			prefab.recipe (copy);
			return copy;
		}
	}

	public class GameObject : Object {
		public string name;
		public int layer;
		public Transform transform;
		internal List<Component> components = new ();
		internal Action<GameObject> recipe;
		internal float destroyTime = float.MaxValue;
		//an object with a recipe is a prefab, out of the scene
		public GameObject (string name, Action<GameObject> recipe = null) {
			this.name = name;
			this.recipe = recipe;
			transform = AddComponent<Transform> ();
			if (recipe == null) {
				Engine.objects.Add (this);
			}
		}
		public T GetComponent<T> () { return components.OfType<T> ().FirstOrDefault (); }
		public T AddComponent<T> () where T : Component, new () {
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			return component;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody> (); } }
		public T GetComponent<T> () { return gameObject.GetComponent<T> (); }
	}

	public class Transform : Component {
		/// <summary>
		/// Setting parent here keeps the local offset, so a child made at the origin lands on its
		/// parent. Unity's parent setter keeps the child's world position instead.
		/// </summary>
		public Transform parent;
		public Quaternion rotation;
		Vector3 localPosition;
		//a child's position follows its parent
		public Vector3 position {
			// The parent's rotation is ignored here. In Unity, a child's offset turns with its
			// parent.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}
		public void Rotate (Vector3 eulerAngles) { rotation.angle += eulerAngles.z; }
		public void RotateAround (Vector3 point, Vector3 axis, float angle) {
			position = point + turn (position - point, angle * axis.z);
			rotation.angle += angle * axis.z;
		}
		internal static Vector3 turn (Vector3 v, float degrees) {
			double a = degrees * Math.PI / 180, cos = Math.Cos (a), sin = Math.Sin (a);
			return new Vector3 ((float)(v.x * cos - v.y * sin), (float)(v.x * sin + v.y * cos), v.z);
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		//mass 1: a force changes the velocity by force x deltaTime
		public void AddForce (Vector3 force) { velocity += force * Time.deltaTime; }
		public void AddRelativeForce (Vector3 force) { AddForce (Transform.turn (force, transform.rotation.angle)); }
	}

	//colliders here are spheres
	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public float radius;
	}

	public class Collision {
		public GameObject gameObject;
	}

	public class MonoBehaviour : Component {
		public void StartCoroutine (IEnumerator routine) { Engine.resume (this, routine); }
	}

	public static class Engine {
		internal static List<GameObject> objects = new ();
		static List<(float, MonoBehaviour, IEnumerator)> waiting = new ();
		static HashSet<(Collider, Collider)> contacts = new ();
		static HashSet<MonoBehaviour> started = new ();
		static int frames;

		public static T[] FindAll<T> () { return objects.SelectMany (o => o.components.OfType<T> ()).ToArray (); }

		public static void Clear () {
			objects.Clear ();
			waiting.Clear ();
			frames = 0;
			Time.time = 0f;
		}

		public static void Step () {
			//Start once for each behaviour
			send (FindAll<MonoBehaviour> ().Where (started.Add), "Start");
			send (FindAll<MonoBehaviour> (), "FixedUpdate");
			physics ();
			send (FindAll<MonoBehaviour> (), "Update");
			foreach (var w in waiting.ToArray ().Where (w => w.Item1 <= Time.time)) {
				waiting.Remove (w);
				if (objects.Contains (w.Item2.gameObject)) {
					resume (w.Item2, w.Item3);
				}
			}
			//a destroyed object goes with its children, and their coroutines stop
			objects.RemoveAll (o => { for (Transform t = o.transform; t != null; t = t.parent) if (t.gameObject.destroyTime <= Time.time) return true; return false; });
			Time.time = (float)(++frames * 0.02);
		}

		//runs to the next yield; a WaitForSeconds waits its time, anything else a frame
		internal static void resume (MonoBehaviour owner, IEnumerator routine) {
			if (routine.MoveNext ()) {
				WaitForSeconds wait = routine.Current as WaitForSeconds;
				waiting.Add ((Time.time + (wait == null ? 0.01f : wait.seconds), owner, routine));
			}
		}

		static void physics () {
			foreach (Rigidbody body in FindAll<Rigidbody> ()) {
				// Velocity is integrated without gravity or drag. A Unity Rigidbody falls under
				// gravity by default.
				body.transform.position += body.velocity * Time.deltaTime;
			}
			Collider[] colliders = FindAll<Collider> ().Where (c => c.enabled).ToArray ();
			HashSet<(Collider, Collider)> touching = new ();
			for (int i = 0; i < colliders.Length; i++) {
				for (int j = i + 1; j < colliders.Length; j++) {
					Collider a = colliders[i], b = colliders[j];
					if ((bodyOf (a) != null || bodyOf (b) != null) && Vector3.Distance (a.transform.position, b.transform.position) < a.radius + b.radius) {
						touching.Add ((a, b));
						if (!contacts.Contains ((a, b))) {
							report (a, b);
							report (b, a);
						}
					}
				}
			}
			contacts = touching;
		}

		static Rigidbody bodyOf (Collider c) {
			return c.rigidbody ?? c.transform.parent?.GetComponent<Rigidbody> ();
		}

		static void report (Collider a, Collider b) {
			Rigidbody body = bodyOf (a);
			if (a.isTrigger) {
				send (a.gameObject.components.OfType<MonoBehaviour> (), "OnTriggerEnter", b);
			} else if (!b.isTrigger && body != null) {
				send (body.gameObject.components.OfType<MonoBehaviour> (), "OnCollisionEnter", new Collision { gameObject = b.gameObject });
			}
		}

		//messages are the scripts' own methods, private ones too, found by name
		static void send (IEnumerable<MonoBehaviour> behaviours, string message, params object[] args) {
			foreach (MonoBehaviour m in behaviours.ToArray ()) {
				MethodInfo method = m.GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (method != null) {
					method.Invoke (m, args);
				}
			}
		}
	}
}
