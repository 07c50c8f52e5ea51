// Stand-in for the Unity engine, which is not rebuilt here: only the members that src/ calls and
// what the example needs to run them. FrameLoop is this stand-in's own frame loop, not Unity's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;
		public virtual string name { get { return objectName; } set { objectName = value; } }
		/// <summary>
		/// Only the bool conversion treats a destroyed object as missing; Unity also overloads ==
		/// so a destroyed object equals null, which this stub does not.
		/// </summary>
		public static implicit operator bool(Object o) { return o != null && !o.destroyed; }
		/// <summary>
		/// Copies a GameObject's own components but no children and gives the copy no parent;
		/// Unity's Instantiate copies the whole hierarchy and takes any Object.
		/// </summary>
		public static Object Instantiate(Object original) { return ((GameObject)original).Clone(); }

		/// <summary>
		/// Removal is immediate and only a GameObject, with everything under it, is destroyed;
		/// Unity delays Destroy to the end of the frame and also destroys a single component passed
		/// to it.
		/// </summary>
		public static void Destroy(Object o)
		{
			foreach (GameObject g in FrameLoop.objects.ToArray())
				if (g.IsUnder(o as GameObject))
				{
					FrameLoop.objects.Remove(g);
					g.destroyed = true;
					g.components.ForEach(c => c.destroyed = true);
				}
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }
		public bool activeInHierarchy { get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			FrameLoop.objects.Add(this);
		}

		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return Attach((Component)Activator.CreateInstance(type)); }

		Component Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour m && activeInHierarchy) m.Toggle(true);
			return c;
		}

		/// <summary>
		/// A message nobody handles is silently ignored; Unity's SendMessage logs an error by
		/// default when no receiver is found.
		/// </summary>
		public void SendMessage(string message)
		{
			foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToArray()) m.Send(message);
		}

		public void SetActive(bool value)
		{
			List<GameObject> before = FrameLoop.objects.FindAll(o => o.activeInHierarchy);
			activeSelf = value;
			foreach (GameObject o in FrameLoop.objects.ToArray())
				if (before.Contains(o) != o.activeInHierarchy)
					foreach (MonoBehaviour m in o.components.OfType<MonoBehaviour>().ToArray()) m.Toggle(!before.Contains(o));
		}

		internal bool IsUnder(GameObject g)
		{
			for (Transform t = transform; t != null; t = t.parent) if (t.gameObject == g) return true;
			return false;
		}

		// What the example's show prints: state, place and the components worth showing.
		public override string ToString()
		{
			return $"{name}: {(activeInHierarchy ? "active" : "hidden")} at {transform.position}, scale {transform.localScale}"
				+ string.Concat(components.Select(c => c.ToString()).Where(s => s != "").Select(s => ", " + s));
		}

		internal GameObject Clone()
		{
			GameObject copy = new GameObject(name + "(Clone)") { activeSelf = false };
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			foreach (Component c in components) if (!(c is Transform)) copy.Attach(c.Copy());
			copy.SetActive(activeSelf);
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		internal virtual Component Copy() { return (Component)MemberwiseClone(); }
		// What the example's show prints of this component; empty where nothing is worth showing.
		public override string ToString() { return ""; }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		internal object Send(string message)
		{
			return GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
		}

		internal void Toggle(bool on)
		{
			if (on && !awoken) { awoken = true; Send("Awake"); }
			if (enabled) Send(on ? "OnEnable" : "OnDisable");
		}

		internal override Component Copy()
		{
			MonoBehaviour m = (MonoBehaviour)base.Copy();
			m.awoken = m.started = false;
			return m;
		}

		public void Invoke(string method, float time) { FrameLoop.At(this, time, method, () => Send(method)); }
		public void CancelInvoke(string method) { FrameLoop.Cancel(this, method, false); }
		public void StartCoroutine(IEnumerator routine) { FrameLoop.Resume(this, routine); }
		public void StartCoroutine(string method) { FrameLoop.Resume(this, (IEnumerator)Send(method), method); }
		public void StopCoroutine(string method) { FrameLoop.Cancel(this, method, true); }
	}

	// Plays frames of Time.deltaTime: Start where due, Update, due Invokes, coroutines and clip
	// ends, then LateUpdate. Reset empties the world between scenes and tests.
	public static class FrameLoop
	{
		class Timer { public Component owner; public double at; public string method; public IEnumerator routine; public Action run; }
		public static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Timer> timers = new List<Timer>();
		static int frame;
		static double time { get { return frame * (double)Time.deltaTime; } }

		internal static void At(Component owner, double delay, string method, Action run)
		{
			timers.Add(new Timer { owner = owner, at = time + delay, method = method, run = run });
		}

		internal static void Cancel(Component owner, string method, bool coroutine)
		{
			timers.RemoveAll(t => t.owner == owner && t.method == method && (t.routine != null) == coroutine);
		}

		internal static void Resume(Component owner, IEnumerator routine, string method = null)
		{
			if (!routine.MoveNext()) return;
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			timers.Add(new Timer { owner = owner, routine = routine, method = method, at = time + (wait != null ? wait.seconds : Time.deltaTime) });
		}

		public static void Play(float seconds)
		{
			for (int n = (int)Math.Round(seconds / Time.deltaTime); n > 0; n--) Step();
		}

		// The frame at time t runs what falls due before the next frame, so after waiting s seconds
		// from 0 every timer due by s has run.
		public static void Step()
		{
			Each("Start");
			Each("Update");
			foreach (Timer t in timers.ToArray())
				if (t.at <= time + Time.deltaTime + 1e-4 && timers.Remove(t) && t.owner && (t.routine == null || t.owner.gameObject.activeInHierarchy))
				{
					if (t.routine != null) Resume(t.owner, t.routine, t.method);
					else t.run();
				}
			Each("LateUpdate");
			frame++;
			Input.keyDown = KeyCode.None;
		}

		static void Each(string message)
		{
			foreach (GameObject g in objects.ToArray())
				foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToArray())
					if (g.activeInHierarchy && m.enabled && m.started == (message != "Start"))
					{
						m.started = true;
						m.Send(message);
					}
		}

		public static void Reset()
		{
			foreach (GameObject g in objects.ToArray()) if (g.transform.parent == null) g.SetActive(false);
			objects.Clear();
			timers.Clear();
			frame = 0;
			PlayerPrefs.values.Clear();
			Input.keyDown = KeyCode.None;
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		/// <summary>
		/// A plain field: setting it keeps localPosition, so the world position shifts with the new
		/// parent, whereas Unity's parent setter keeps the world position.
		/// </summary>
		public Transform parent;
		public Vector3 position
		{
			// Only positions add up; unlike Unity, the parents' scale and rotation are not
			// applied.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}
	}

	public record struct Vector3(float x, float y, float z)
	{
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
		public override string ToString() { return $"({x:0.##}, {y:0.##}, {z:0.##})"; }
	}

	public record struct Color(float r, float g, float b, float a);

	public record struct Rect(float x, float y, float width, float height);

	public record struct Bounds(Vector3 center, Vector3 size)
	{
		public bool Contains(Vector3 p)
		{
			return Math.Abs(p.x - center.x) <= size.x / 2 && Math.Abs(p.y - center.y) <= size.y / 2 && Math.Abs(p.z - center.z) <= size.z / 2;
		}
	}

	// An orthographic camera looking along z from its transform.
	public class Camera : Behaviour
	{
		/// <summary>
		/// Set by hand here; Unity's Camera.main finds the enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main;
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 5;
		Vector3 view { get { return new Vector3(2 * orthographicSize * Screen.width / Screen.height, 2 * orthographicSize, 1); } }

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / view.x + 0.5f, (p.y - c.y) / view.y + 0.5f, p.z - c.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (v.x - 0.5f) * view.x, c.y + (v.y - 0.5f) * view.y, c.z + v.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z)); }
		public override string ToString() { return $"camera {rect}, size {orthographicSize}"; }
	}

	public class Sprite : Object { }

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
		public Color color = new Color(1, 1, 1, 1);
		public override string ToString() { return $"sprite {(sprite ? sprite.name : "none")}{(enabled ? "" : " (off)")}, alpha {color.a}"; }
	}

	public class TextMesh : Component
	{
		public string text;
		public override string ToString() { return "text " + text; }
	}

	public class Collider : Behaviour { }

	public class BoxCollider : Collider { }

	public class Collider2D : Collider
	{
		public Vector3 size = Vector3.one;
		public Bounds bounds { get { return new Bounds(transform.position, size); } }
		public override string ToString() { return $"collider {bounds}{(enabled ? "" : " (off)")}"; }
	}

	public class BoxCollider2D : Collider2D { }

	public class ParticleSystem : Component
	{
		public int plays;
		public void Play() { plays++; }
		public override string ToString() { return $"particles played {plays}"; }
	}

	public class AudioSource : Behaviour
	{
		public int plays;
		public void Play() { plays++; }
		public override string ToString() { return $"sound played {plays}"; }
	}

	// One clip's data stands for all: it plays for length seconds and, where endHidden, its end
	// hides the object.
	public class Animation : Behaviour
	{
		public float length = 1;
		public bool endHidden;
		public string playing;
		int plays;

		public void Play(string clip)
		{
			if (!gameObject.activeInHierarchy) return;
			playing = clip;
			int play = ++plays;
			FrameLoop.At(this, length, null, () =>
			{
				if (play != plays) return;
				playing = null;
				if (endHidden) gameObject.SetActive(false);
			});
		}

		public override string ToString() { return "playing " + (playing ?? "nothing"); }
	}

	public static class AudioListener { public static float volume = 1; }

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		public static Vector3 mousePosition;
		public static KeyCode keyDown;
		public static bool GetKeyDown(KeyCode key) { return key == keyDown; }
	}

	public static class Application
	{
		public static int loadedLevel;
		/// <summary>
		/// Only logs; Unity would load the scene.
		/// </summary>
		public static void LoadLevel(int level) { Debug.Log("LoadLevel " + level); }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();
		public static int GetInt(string key) { return values.TryGetValue(key, out int value) ? value : 0; }
		/// <summary>
		/// Kept in memory only and cleared by FrameLoop.Reset; Unity's PlayerPrefs persist between
		/// runs.
		/// </summary>
		public static void SetInt(string key, int value) { values[key] = value; }
	}

	public static class Debug { public static void Log(object message) { Console.WriteLine(message); } }

	public static class Screen { public static int width = 400, height = 500; }

	public static class Time { public static float deltaTime = 0.02f; }

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
	public class ExecuteInEditMode : Attribute { }
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
