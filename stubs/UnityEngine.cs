// Stand-in for the Unity engine: only the members the game's scripts call, plus what the engine
// runs itself (Engine: the frame loop, coroutines and scene loading; PlayerPrefs kept in a file).
// Nothing is drawn or heard: the example prints the screen as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// As in the engine, a destroyed object compares equal to null.
		public static bool operator == (Object a, Object b)
		{
			bool aNull = ReferenceEquals (a, null) || a.destroyed;
			bool bNull = ReferenceEquals (b, null) || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals (object other)
		{
			return ReferenceEquals (this, other);
		}

		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}

		// Copies a prefab into the scene: its components and their fields.
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = (GameObject)original;
			GameObject copy = new GameObject (source.name + "(Clone)");
			copy.transform.localPosition = position;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.rotation = rotation;
			// Only this object's own components are copied, as shallow copies, and none of its
			// children, unlike Unity's Instantiate, which copies the whole hierarchy with it.
			foreach (Component component in source.components)
				if (!(component is Transform))
					copy.Attach ((Component)component.MemberwiseClone ());
			copy.SetActive (source.activeSelf);
			return copy;
		}

		public static void Destroy (Object obj)
		{
			// The object counts as null at once, and a destroyed component stays attached, unlike
			// Unity, which removes the object or component at the end of the frame.
			obj.destroyed = true;
			Engine.objects.Remove (obj as GameObject);
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component> ();
		bool active = true;
		Transform ownTransform;

		// A new object goes into the scene, as in the engine.
		public GameObject (string name)
		{
			this.name = name;
			ownTransform = new Transform ();
			Attach (ownTransform);
			Engine.objects.Add (this);
		}

		public Transform transform { get { return ownTransform; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D> (); } }

		public void SetActive (bool value)
		{
			active = value;
		}

		public T AddComponent<T> () where T : Component, new ()
		{
			T component = new T ();
			Attach (component);
			return component;
		}

		internal void Attach (Component component)
		{
			component.gameObject = this;
			components.Add (component);
		}

		public T GetComponent<T> () where T : Component
		{
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T[] GetComponents<T> () where T : Component
		{
			return components.OfType<T> ().ToArray ();
		}

		// Calls the method of that name on every script of the object.
		public void SendMessage (string methodName)
		{
			bool received = false;
			foreach (MonoBehaviour script in GetComponents<MonoBehaviour> ())
				received |= Engine.Call (script, methodName);
			if (!received)
				Debug.LogError ("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T> () where T : Component
		{
			return gameObject.GetComponent<T> ();
		}

		public T[] GetComponents<T> () where T : Component
		{
			return gameObject.GetComponents<T> ();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public void StartCoroutine (IEnumerator routine)
		{
			Engine.StartCoroutine (this, routine);
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3 (1, 1, 1);
		// Nothing is drawn, so a rotation is only carried from a prefab to its copies.
		public Quaternion rotation;
		/// <summary>
		/// Setting the parent here keeps localPosition, so the world position moves; in Unity,
		/// setting transform.parent keeps the world position and changes localPosition instead.
		/// </summary>
		public Transform parent;

		/// <summary>
		/// Only offsets add up here, while Unity also applies each parent's rotation and scale.
		/// </summary>
		public Vector3 position { get { return parent == null ? localPosition : parent.position + localPosition; } }

		public void Translate (Vector3 translation)
		{
			localPosition = localPosition + translation;
		}

		public void Translate (float x, float y, float z)
		{
			Translate (new Vector3 (x, y, z));
		}
	}

	public struct Quaternion
	{
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2 (0, 0); } }

		public static implicit operator Vector2 (Vector3 v)
		{
			return new Vector2 (v.x, v.y);
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }

		public static Vector3 operator + (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t)
		{
			return new Vector3 (Mathf.Lerp (a.x, b.x, t), Mathf.Lerp (a.y, b.y, t), Mathf.Lerp (a.z, b.z, t));
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;

		public Color (float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
		}

		public static Color white { get { return new Color (1, 1, 1); } }
	}

	public abstract class Collider2D : Behaviour
	{
		public abstract bool OverlapPoint (Vector2 point);
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2 (1, 1);

		public override bool OverlapPoint (Vector2 point)
		{
			// The transform's scale is ignored here, whereas Unity scales a box collider's size
			// with its transform.
			Vector3 center = transform.position;
			return Math.Abs (point.x - center.x) <= size.x / 2 && Math.Abs (point.y - center.y) <= size.y / 2;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Physics2D
	{
		// The scripts cast rays of no length: such a ray hits the colliders under its origin.
		public static RaycastHit2D[] RaycastAll (Vector2 origin, Vector2 direction)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D> ();
			foreach (GameObject obj in Engine.objects)
				foreach (Collider2D collider in obj.GetComponents<Collider2D> ())
					if (obj.activeInHierarchy && collider.enabled && collider.OverlapPoint (origin))
						hits.Add (new RaycastHit2D { collider = collider });
			return hits.ToArray ();
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Sprite : Object
	{
	}

	public class SpriteRenderer : Component
	{
		public Color color = Color.white;
		public Sprite sprite;
	}

	// Plays nothing: it keeps whether it would be playing.
	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }

		public void PlayDelayed (float delay)
		{
			isPlaying = true;
		}

		public void Stop ()
		{
			isPlaying = false;
		}
	}

	public class Camera
	{
		public static Camera main = new Camera ();
		public float orthographicSize = 5;

		// Screen pixels count from the bottom left; the camera looks at the world's origin.
		public Vector3 ScreenToWorldPoint (Vector3 position)
		{
			float unit = Screen.height / (2 * orthographicSize);
			return new Vector3 ((position.x - Screen.width / 2f) / unit, (position.y - Screen.height / 2f) / unit, position.z);
		}
	}

	public static class Screen
	{
		public static int width = 540;
		public static int height = 960;
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public enum KeyCode
	{
		Escape = 27
	}

	// The program that plays the engine's part sets the input; a press or a release lasts one frame.
	public static class Input
	{
		public static KeyCode? keyDown;
		public static bool mouseDown;
		public static bool mouseUp;
		public static bool mouseHeld;
		public static Vector3 mousePosition;
		public static Vector3 acceleration;

		public static bool GetKeyDown (KeyCode key)
		{
			return keyDown == key;
		}

		public static bool GetMouseButtonDown (int button)
		{
			return button == 0 && mouseDown;
		}

		public static bool GetMouseButtonUp (int button)
		{
			return button == 0 && mouseUp;
		}

		public static bool GetMouseButton (int button)
		{
			return button == 0 && mouseHeld;
		}
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime;
		public static float timeScale = 1;
		public static float realtimeSinceStartup;
	}

	public static class Mathf
	{
		public static float Lerp (float a, float b, float t)
		{
			return a + (b - a) * Math.Clamp (t, 0, 1);
		}

		public static float Abs (float f)
		{
			return Math.Abs (f);
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random ();

		public static float value { get { return (float)random.NextDouble (); } }

		public static float Range (float min, float max)
		{
			return min + (max - min) * value;
		}

		public static int Range (int min, int max)
		{
			return random.Next (min, max);
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class SerializeField : Attribute
	{
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}

		public static void LogWarning (object message)
		{
			Console.WriteLine ("Warning: " + message);
		}

		public static void LogError (object message)
		{
			Console.WriteLine ("Error: " + message);
		}
	}

	public static class Application
	{
		public static int loadedLevel;

		// As in the engine, the scene changes at the next frame.
		public static void LoadLevel (int index)
		{
			Engine.pendingLevel = index;
		}

		public static void OpenURL (string url)
		{
			Console.WriteLine ("Open URL: " + url);
		}

		public static void Quit ()
		{
			Console.WriteLine ("Quit");
			Engine.quit = true;
		}
	}

	// Kept in the file that the setting PLAYERPREFS_FILE names (.playerprefs in the working folder
	// by default), a key and its value a line, so that saved values outlive a run.
	public static class PlayerPrefs
	{
		static string FilePath { get { return Environment.GetEnvironmentVariable ("PLAYERPREFS_FILE") ?? ".playerprefs"; } }

		static Dictionary<string, string> Load ()
		{
			Dictionary<string, string> prefs = new Dictionary<string, string> ();
			if (File.Exists (FilePath))
				foreach (string line in File.ReadAllLines (FilePath))
					prefs [line.Substring (0, line.IndexOf ('\t'))] = line.Substring (line.IndexOf ('\t') + 1);
			return prefs;
		}

		public static string GetString (string key, string defaultValue)
		{
			string value;
			return Load ().TryGetValue (key, out value) ? value : defaultValue;
		}

		public static void SetString (string key, string value)
		{
			Dictionary<string, string> prefs = Load ();
			prefs [key] = value;
			// The whole file is rewritten on every set, where Unity keeps changes in memory until
			// Save or quit.
			File.WriteAllLines (FilePath, prefs.Select (pref => pref.Key + "\t" + pref.Value));
		}

		public static int GetInt (string key, int defaultValue)
		{
			return int.Parse (GetString (key, defaultValue.ToString ()));
		}

		public static void SetInt (string key, int value)
		{
			SetString (key, value.ToString ());
		}
	}

	// What the engine runs: scenes built by number, and frames of Awake and Start once, then
	// Update, of the scripts on active objects, and the coroutines in scaled time.
	public static class Engine
	{
		public const float FRAME_TIME = 1f / 30;
		public static List<GameObject> objects = new List<GameObject> ();
		public static Dictionary<int, Action> scenes = new Dictionary<int, Action> ();
		public static bool quit;
		internal static int pendingLevel = -1;
		static int frame;
		static List<Routine> routines = new List<Routine> ();

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
			public float time;
		}

		public static void Frame ()
		{
			if (pendingLevel >= 0)
				Load ();
			frame++;
			// Real time here is the frame count times FRAME_TIME, not the wall clock that Unity's
			// realtimeSinceStartup reads, so it never runs ahead of the frames.
			Time.realtimeSinceStartup += FRAME_TIME;
			Time.deltaTime = FRAME_TIME * Time.timeScale;
			Time.time += Time.deltaTime;

			foreach (MonoBehaviour script in Scripts ())
			{
				if (!script.awoken)
				{
					script.awoken = true;
					Call (script, "Awake");
				}
			}
			// Start and Update run here even on scripts whose enabled is false, while Unity calls
			// them only on enabled behaviours.
			foreach (MonoBehaviour script in Scripts ())
			{
				if (!script.started)
				{
					script.started = true;
					Call (script, "Start");
				}
			}
			foreach (MonoBehaviour script in Scripts ())
				if (script.gameObject != null)
					Call (script, "Update");

			// A coroutine here stops only when its owner is destroyed, while Unity also stops it
			// when the owner's object is deactivated.
			foreach (Routine routine in routines.ToArray ())
				if (routine.owner != null && routine.owner.gameObject == null)
					routines.Remove (routine);
				else if (frame >= routine.frame && Time.time >= routine.time)
					Step (routine);

			Input.keyDown = null;
			Input.mouseDown = false;
			Input.mouseUp = false;
		}

		static MonoBehaviour[] Scripts ()
		{
			return objects.Where (obj => obj.activeInHierarchy).SelectMany (obj => obj.GetComponents<MonoBehaviour> ()).ToArray ();
		}

		static void Load ()
		{
			foreach (GameObject obj in objects)
				obj.destroyed = true;
			objects.Clear ();
			Application.loadedLevel = pendingLevel;
			pendingLevel = -1;
			scenes [Application.loadedLevel] ();
		}

		internal static bool Call (MonoBehaviour script, string methodName)
		{
			MethodInfo method = script.GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (method != null)
				((Action)method.CreateDelegate (typeof (Action), script)) ();
			return method != null;
		}

		// Runs a coroutine to its first yield; an owner's coroutines end when it is destroyed.
		internal static void StartCoroutine (MonoBehaviour owner, IEnumerator body)
		{
			Routine routine = new Routine { owner = owner, body = body };
			routines.Add (routine);
			Step (routine);
		}

		static void Step (Routine routine)
		{
			if (!routine.body.MoveNext ()) {
				routines.Remove (routine);
				return;
			}
			WaitForSeconds wait = routine.body.Current as WaitForSeconds;
			routine.frame = frame + 1;
			routine.time = wait == null ? 0 : Time.time + wait.seconds;
		}
	}
}
