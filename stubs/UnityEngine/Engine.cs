// Stand-in for Unity's player loop and services (Time, Input, Screen, Application, PlayerPrefs,
// Physics queries, GUI, Debug, Gizmos). Host is the part a console host drives: it builds scenes
// through SceneBuilder, runs frames and sets the input. No physics engine and no renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<KeyValuePair<Object, float>> delayedDestroys = new List<KeyValuePair<Object, float>> ();
		internal static int pendingLevel = -1;

		/// <summary>Builds the scene of a build index; the host sets it.</summary>
		public static Action<int> SceneBuilder;
		public static IEnumerable<GameObject> Objects { get { return objects.ToArray (); } }
		public static GameObject Find (string name) { return objects.FirstOrDefault (o => o.name == name); }

		/// <summary>A fresh engine: no scene, time and statics of the stand-in back to their start.</summary>
		public static void Reset (string prefsPath)
		{
			objects.Clear ();
			delayedDestroys.Clear ();
			pendingLevel = -1;
			Time.time = 0;
			Time.timeSinceLevelLoad = 0;
			Time.timeScale = 1;
			Application.quitRequested = false;
			Application.loadedLevel = -1;
			Input.Clear ();
			GUI.drawn.Clear ();
			Debug.lines.Clear ();
			PlayerPrefs.Open (prefsPath);
		}

		/// <summary>Unloads every scene object and builds the scene at once.</summary>
		public static void LoadScene (int index)
		{
			foreach (GameObject go in objects.ToArray ()) go.destroyed = true;
			objects.Clear ();
			delayedDestroys.Clear ();
			pendingLevel = -1;
			Time.timeSinceLevelLoad = 0;
			Application.loadedLevel = index;
			if (SceneBuilder != null) SceneBuilder (index);
		}

		static IEnumerable<MonoBehaviour> Running ()
		{
			return objects.ToArray ().Where (o => o.activeInHierarchy)
				.SelectMany (o => o.components.OfType<MonoBehaviour> ().ToArray ())
				.Where (b => !b.destroyed && b.enabled).ToList ();
		}

		/// <summary>One frame of the player loop.</summary>
		public static void Frame ()
		{
			Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			foreach (MonoBehaviour b in Running ()) {
				if (!b.started) { b.started = true; b.Call ("Start", null); }
				IEnumerator routine = b.startRoutine;
				if (routine != null && !(routine.Current is AsyncOperation && !((AsyncOperation)routine.Current).isDone))
					if (!routine.MoveNext ()) b.startRoutine = null;
			}
			if (Time.timeScale > 0)
				foreach (MonoBehaviour b in Running ()) b.Call ("FixedUpdate", null);
			foreach (MonoBehaviour b in Running ()) b.Call ("Update", null);
			foreach (MonoBehaviour b in Running ())
				foreach (KeyValuePair<string, float> due in b.invokes.Where (i => i.Value <= Time.time).ToList ()) {
					b.invokes.Remove (due);
					b.Call (due.Key, null);
				}
			GUI.drawn.Clear ();
			GUI.pressUsed = false;
			foreach (MonoBehaviour b in Running ()) {
				GUI.matrix = Matrix4x4.identity;
				b.Call ("OnGUI", null);
			}
			foreach (KeyValuePair<Object, float> d in delayedDestroys.Where (d => d.Value <= Time.time).ToList ()) {
				delayedDestroys.Remove (d);
				Object.Destroy (d.Key);
			}
			Input.EndFrame ();
			if (pendingLevel >= 0) LoadScene (pendingLevel);
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>Input as the host sets it: one pointer (a touch and the mouse together), keys for one frame, axes, tilt.</summary>
	public static class Input
	{
		static bool held, wasHeld, released;
		static HashSet<string> keysDown = new HashSet<string> ();
		public static Vector3 mousePosition;
		public static Vector3 acceleration;
		public static float vertical;
		public static Touch[] touches = new Touch[0];

		internal static void Clear ()
		{
			held = wasHeld = released = false;
			keysDown.Clear ();
			mousePosition = acceleration = Vector3.zero;
			vertical = 0;
			touches = new Touch[0];
		}
		/// <summary>The pointer goes down or moves to (x, y), screen pixels from the bottom left.</summary>
		public static void Press (float x, float y)
		{
			Vector2 p = new Vector2 (x, y);
			TouchPhase phase = !held ? TouchPhase.Began : ((Vector2)mousePosition - p).magnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary;
			mousePosition = p;
			held = true;
			touches = new Touch[] { new Touch { fingerId = 0, position = p, phase = phase } };
		}
		public static void Release ()
		{
			if (!held) return;
			held = false;
			released = true;
			touches = new Touch[] { new Touch { fingerId = 0, position = mousePosition, phase = TouchPhase.Ended } };
		}
		/// <summary>The system cancels the touch: it ends as Release does, in phase Canceled.</summary>
		public static void Cancel ()
		{
			Release ();
			if (touches.Length > 0) touches[0].phase = TouchPhase.Canceled;
		}
		public static void PressKey (string name) { keysDown.Add (name); }

		internal static void EndFrame ()
		{
			if (released) { touches = new Touch[0]; released = false; }
			else if (held) touches = new Touch[] { new Touch { fingerId = 0, position = mousePosition, phase = TouchPhase.Stationary } };
			wasHeld = held;
			keysDown.Clear ();
		}

		public static bool GetMouseButton (int button) { return held; }
		public static bool GetMouseButtonDown (int button) { return held && !wasHeld; }
		public static bool GetMouseButtonUp (int button) { return released; }
		public static bool GetKeyDown (string name) { return keysDown.Contains (name); }
		public static float GetAxis (string axis) { return axis == "Vertical" ? vertical : 0; }
	}

	public static class Application
	{
		public static bool isPlaying = true;
		public static bool quitRequested;
		public static int loadedLevel = -1;
		/// <summary>Queued: the scene changes at the end of the frame.</summary>
		public static void LoadLevel (int index) { Host.pendingLevel = index; }
		public static AsyncOperation LoadLevelAsync (int index)
		{
			LoadLevel (index);
			return new AsyncOperation ();
		}
		public static void Quit () { quitRequested = true; }
	}

	/// <summary>Kept in a text file, one "key=value" a line, at the path the host gives.</summary>
	public static class PlayerPrefs
	{
		static string path;
		static Dictionary<string, int> values = new Dictionary<string, int> ();

		internal static void Open (string file)
		{
			path = file;
			values.Clear ();
			if (file != null && File.Exists (file))
				foreach (string line in File.ReadAllLines (file)) {
					int eq = line.LastIndexOf ('=');
					if (eq > 0) values[line.Substring (0, eq)] = int.Parse (line.Substring (eq + 1));
				}
		}
		public static bool HasKey (string key) { return values.ContainsKey (key); }
		public static int GetInt (string key) { int v; return values.TryGetValue (key, out v) ? v : 0; }
		public static void SetInt (string key, int value) { values[key] = value; Save (); }
		public static void Save ()
		{
			if (path != null) File.WriteAllLines (path, values.Select (kv => kv.Key + "=" + kv.Value));
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray (Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	/// <summary>Queries against box colliders; no dynamics and no contacts.</summary>
	public static class Physics
	{
		/// <summary>The nearest box the ray enters within its length; a box that holds the ray's start is passed over.</summary>
		public static bool Raycast (Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit ();
			float best = maxDistance;
			foreach (GameObject go in Host.objects.ToArray ()) {
				if (!go.activeInHierarchy) continue;
				foreach (Collider c in go.components.OfType<Collider> ()) {
					if (!c.enabled || c is WheelCollider) continue;
					Vector3 half = c.transform.lossyScale / 2, centre = c.transform.position;
					Vector3 min = centre - Abs (half), max = centre + Abs (half);
					float tEnter = 0, tExit = float.MaxValue;
					int axisHit = -1;
					for (int a = 0; a < 3; a++) {
						float o = Get (ray.origin, a), d = Get (ray.direction, a), lo = Get (min, a), hi = Get (max, a);
						if (Math.Abs (d) < 1e-9f) {
							if (o < lo || o > hi) { tEnter = float.MaxValue; break; }
							continue;
						}
						float t1 = (lo - o) / d, t2 = (hi - o) / d;
						if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
						if (t1 > tEnter) { tEnter = t1; axisHit = a; }
						tExit = Math.Min (tExit, t2);
					}
					if (axisHit < 0 || tEnter > tExit || tEnter > best) continue;
					best = tEnter;
					Vector3 normal = Vector3.zero;
					float sign = -Math.Sign (Get (ray.direction, axisHit));
					if (axisHit == 0) normal.x = sign; else if (axisHit == 1) normal.y = sign; else normal.z = sign;
					hit = new RaycastHit { point = ray.origin + ray.direction * tEnter, normal = normal, distance = tEnter, collider = c };
				}
			}
			return hit.collider != null;
		}
		static Vector3 Abs (Vector3 v) { return new Vector3 (Math.Abs (v.x), Math.Abs (v.y), Math.Abs (v.z)); }
		static float Get (Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

		/// <summary>Contacts are not detected here, so an ignored pair changes nothing.</summary>
		public static void IgnoreCollision (Collider a, Collider b, bool ignore = true) { }
	}

	public class GUIStyleState { public Texture2D background; }

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState (), active = new GUIStyleState (), hover = new GUIStyleState ();
	}

	/// <summary>One thing GUI drew in the last frame: its kind, its texture's name and its rect.</summary>
	public struct Drawn
	{
		public string kind, texture;
		public Rect rect;
	}

	/// <summary>Records what it draws; a Button is pressed in the frame the pointer goes down inside it, and that
	/// press is used up, so no later button of the frame takes it too.</summary>
	public static class GUI
	{
		internal static List<Drawn> drawn = new List<Drawn> ();
		internal static bool pressUsed;
		public static IList<Drawn> Drawn { get { return drawn.AsReadOnly (); } }
		public static Matrix4x4 matrix = Matrix4x4.identity;

		static void Record (string kind, Texture2D tex, Rect r) { drawn.Add (new Drawn { kind = kind, texture = tex == null ? "" : tex.name, rect = r }); }

		public static bool Button (Rect position, string text, GUIStyle style)
		{
			Record ("Button", style.normal.background, position);
			Vector3 m = Input.mousePosition;
			if (pressUsed || !Input.GetMouseButtonDown (0) || !position.Contains (new Vector2 (m.x, Screen.height - m.y))) return false;
			pressUsed = true;
			return true;
		}
		public static void DrawTexture (Rect position, Texture2D image) { Record ("Texture", image, position); }
		public static void Box (Rect position, string text) { Record ("Box", null, position); }
	}

	public static class GUIUtility
	{
		/// <summary>The GUI is recorded unrotated; the rotation is kept in GUI.matrix.</summary>
		public static void RotateAroundPivot (float angle, Vector2 pivot)
		{
			GUI.matrix = Matrix4x4.TRS (pivot, Quaternion.Euler (0, 0, angle), Vector3.one);
		}
	}

	public static class Debug
	{
		internal static List<string> lines = new List<string> ();
		public static IList<string> Lines { get { return lines; } }
		public static void Log (object message)
		{
			lines.Add (message == null ? "Null" : message.ToString ());
			Console.WriteLine (message);
		}
		public static void DrawLine (Vector3 start, Vector3 end) { }
	}

	public static class Gizmos
	{
		public static Matrix4x4 matrix;
		public static Color color;
		public static void DrawCube (Vector3 center, Vector3 size) { }
		public static void DrawSphere (Vector3 center, float radius) { }
	}
}
