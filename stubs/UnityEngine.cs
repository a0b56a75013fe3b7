// Stand-in for the Unity engine, a whole engine that is not rebuilt here: only the members that
// src/ calls, with Unity's behaviour where the code relies on it (the lifecycle, Instantiate and
// destroyed objects comparing equal to null), and a small host API, Engine, that runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
#pragma warning disable 660, 661
	public class Object
	{
		public string name;
		internal bool destroyed;

		/// <summary>
		/// A destroyed object compares equal to null.
		/// </summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		/// <summary>
		/// Clones the whole hierarchy with its components and field values; references into the
		/// source hierarchy point at their clones. The clone's components wake once it is built.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			// Only a GameObject can be cloned here: a component original leaves source null and
			// the call throws, while Unity clones the component's GameObject and returns the
			// copied component.
			GameObject source = original as GameObject;
			Dictionary<Object, Object> clones = new Dictionary<Object, Object>();
			GameObject clone = Engine.AsAsset(() => { return Clone(source, clones); });
			foreach (KeyValuePair<Object, Object> pair in clones)
				if (pair.Key is Component && !(pair.Key is Transform))
					for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
						if (t != typeof(MonoBehaviour))
							foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							{
								// Every instance field is copied, including private and
								// non-serialized ones, while Unity copies only serialized fields
								// and leaves the rest at their defaults.
								object value = field.GetValue(pair.Key);
								Object mapped;
								if (value is Object && clones.TryGetValue((Object)value, out mapped)) value = mapped;
								field.SetValue(pair.Value, value);
							}
			clone.name = source.name + "(Clone)";
			Engine.Spawn(clone);
			return clone as T;
		}

		static GameObject Clone(GameObject source, Dictionary<Object, Object> clones)
		{
			GameObject copy = new GameObject(source.name);
			copy.activeSelf = source.activeSelf;
			clones[source] = copy;
			clones[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
				if (!(c is Transform)) clones[c] = copy.AddComponent(c.GetType());
			foreach (Transform child in source.transform.children) Clone(child.gameObject, clones).transform.Attach(copy.transform);
			return copy;
		}

		/// <summary>
		/// Takes effect at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj) { Engine.doomed.Add((GameObject)obj); }

		/// <summary>
		/// Only a GameObject is accepted here; Unity also takes a component and keeps its
		/// GameObject, and it works only on root objects.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { ((GameObject)target).kept = true; }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool live, kept;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			// Every object gets a RectTransform here, whereas Unity gives a new GameObject a plain
			// Transform.
			transform = AddComponent<RectTransform>();
			if (!Engine.asset) Engine.Spawn(this);
			foreach (Type type in components) AddComponent(type);
		}

		public Transform transform { get; private set; }
		public bool activeSelf { get; internal set; } = true;
		public GameObject gameObject { get { return this; } }
		public bool activeInHierarchy { get { return activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			activeSelf = value;
			// OnEnable and OnDisable are never called in this stub; Unity calls them whenever an
			// object's activation changes.
			Engine.Wake(this);
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		internal Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }

		/// <summary>
		/// Searches this object and its children, active ones only.
		/// </summary>
		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy) return null;
			Component found = GetComponent(type);
			foreach (Transform child in transform.children)
				if (found is null) found = child.gameObject.GetComponentInChildren(type);
			return found;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(required.type) is null) AddComponent(required.type);
			Component component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			// The name is copied once, so a later rename of the object is not seen by its
			// components; in Unity a component's name is always its GameObject's.
			component.name = name;
			components.Add(component);
			Engine.Wake(this);
			return component;
		}

		internal IEnumerable<GameObject> Hierarchy()
		{
			yield return this;
			foreach (Transform child in transform.children)
				foreach (GameObject o in child.gameObject.Hierarchy()) yield return o;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		class Routine { public IEnumerator body; public int frame; public double until; }

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		readonly List<Routine> routines = new List<Routine>();
		internal bool awoken, started;

		/// <summary>
		/// Runs to the first yield now; null and 0 wait a frame, WaitForSeconds waits scaled time.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) { Advance(new Routine { body = routine }); }

		public void StopAllCoroutines() { routines.Clear(); }

		void Advance(Routine routine)
		{
			routines.Remove(routine);
			if (!routine.body.MoveNext()) return;
			// Only WaitForSeconds delays by time; any other yielded value waits one frame, even a
			// nested IEnumerator, which Unity runs as a nested coroutine and waits for.
			WaitForSeconds wait = routine.body.Current as WaitForSeconds;
			routine.frame = Time.frameCount;
			routine.until = Time.now + (wait == null ? 0f : wait.seconds);
			routines.Add(routine);
		}

		internal void Resume()
		{
			foreach (Routine routine in routines.ToArray())
				if (routines.Contains(routine) && routine.frame < Time.frameCount && Time.now >= routine.until) Advance(routine);
		}

		/// <summary>
		/// Calls a message such as Awake, Start or Update; one that returns IEnumerator runs as a coroutine.
		/// </summary>
		internal void Call(string message)
		{
			MethodInfo method;
			if (!methods.TryGetValue((GetType(), message), out method))
				methods[(GetType(), message)] = method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			IEnumerator routine = method == null ? null : method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null) as IEnumerator;
			if (routine != null) StartCoroutine(routine);
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class RequireComponent : Attribute
	{
		public readonly Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	/// <summary>
	/// Positions and rotations compose through the parents; scale does not.
	/// </summary>
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentTransform; } set { SetParent(value); } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Vector3 position
		{
			// Parent rotation and scale are not applied to the local position, unlike Unity, which
			// transforms it through the whole parent chain.
			get { return parentTransform is null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform is null ? value : value - parentTransform.position; }
		}

		public Quaternion rotation
		{
			get { return parentTransform is null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles { set { rotation = Quaternion.Euler(value); } }

		/// <summary>
		/// Keeps the world position and rotation.
		/// </summary>
		public void SetParent(Transform parent)
		{
			Vector3 p = position;
			Quaternion r = rotation;
			Attach(parent);
			position = p;
			rotation = r;
		}

		internal void Attach(Transform parent)
		{
			if (!(parentTransform is null)) parentTransform.children.Remove(this);
			parentTransform = parent;
			if (!(parent is null)) parent.children.Add(this);
		}
	}

	public class RectTransform : Transform { }

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

		public static float Angle(Vector3 from, Vector3 to)
		{
			double d = Math.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
			return d < 1e-15 ? 0f : (float)(Math.Acos(Math.Clamp((from.x * to.x + from.y * to.y + from.z * to.z) / d, -1d, 1d)) * 180d / Math.PI);
		}

		public static Vector3 ClampMagnitude(Vector3 vector, float maxLength)
		{
			return vector.sqrMagnitude > maxLength * maxLength ? vector * (maxLength / vector.magnitude) : vector;
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		/// <summary>
		/// Turns about z, then x, then y, as Unity does.
		/// </summary>
		public static Quaternion Euler(Vector3 euler) { return Turn(euler.y, 0, 1, 0) * Turn(euler.x, 1, 0, 0) * Turn(euler.z, 0, 0, 1); }

		static Quaternion Turn(float degrees, float ax, float ay, float az)
		{
			double half = degrees * Math.PI / 360d;
			float s = (float)Math.Sin(half);
			return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
		}
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public bool Contains(Vector2 point) { return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
	}

	public static class Mathf
	{
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	public static class Time
	{
		internal static double now;
		public static float time { get { return (float)now; } }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float timeScale = 1f;
		public static int frameCount { get; internal set; }
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended }

	public struct Touch
	{
		public TouchPhase phase;
	}

	/// <summary>
	/// Mouse button 0 and touch 0 move together, set by the host through Engine.Pointer.
	/// </summary>
	public static class Input
	{
		internal static Vector3 nextPosition;
		internal static bool nextDown;
		static bool down, pressed, released, moved;

		public static Vector3 mousePosition { get; private set; }
		/// <summary>
		/// The button number is ignored, so every button reads as button 0.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return pressed; }
		public static bool GetMouseButtonUp(int button) { return released; }
		public static int touchCount { get { return down || released ? 1 : 0; } }

		public static Touch GetTouch(int index)
		{
			// The index is ignored, and the touch carries only a phase and no position.
			return new Touch { phase = pressed ? TouchPhase.Began : released ? TouchPhase.Ended : moved ? TouchPhase.Moved : TouchPhase.Stationary };
		}

		internal static void NextFrame()
		{
			pressed = nextDown && !down;
			released = down && !nextDown;
			moved = nextPosition.x != mousePosition.x || nextPosition.y != mousePosition.y;
			mousePosition = nextPosition;
			down = nextDown;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// This is a fixed 1280 by 720 whatever the window, where Unity reports the real screen or
		/// window size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			// This picks the first active object with a Camera in creation order; Unity picks the
			// first enabled camera tagged MainCamera.
			get { return Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => !(c is null)); }
		}

		/// <summary>
		/// A plain top-down projection centred on the camera: 10 pixels a unit, x to the right and
		/// z up the screen.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3(Screen.width / 2f + (position.x - c.x) * 10f, Screen.height / 2f + (position.z - c.z) * 10f, c.y - position.y);
		}
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}

	public static class RectTransformUtility
	{
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			// Camera, rotation and scale are ignored and the result is always true; Unity projects
			// the point through the camera onto the rectangle's plane and returns false when it
			// misses.
			localPoint = (Vector3)screenPoint - rect.position;
			return true;
		}
	}

	public class Material : Object { }
	public class AudioClip : Object { }

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Renderer : Component
	{
		public Material material;
	}

	/// <summary>
	/// Remembers the clip that it was last told to play.
	/// </summary>
	public class Animation : Behaviour
	{
		public string playing { get; private set; }
		public void Play(string animation) { playing = animation; }
		public void CrossFade(string animation, float fadeLength) { playing = animation; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// No sound is made, and isPlaying stays true once set, while in Unity it turns false when
		/// the clip ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public static class Application
	{
		public static string persistentDataPath { get; internal set; }
	}

	/// <summary>
	/// Kept as key=value lines in the file "PlayerPrefs" under persistentDataPath.
	/// </summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, int> prefs;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs"); } }

		static Dictionary<string, int> Prefs
		{
			get
			{
				if (prefs == null)
					prefs = File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
				return prefs;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int value;
			return Prefs.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) { Prefs[key] = value; }
		/// <summary>
		/// Prefs reach the file only through Save; Unity also writes them when the application
		/// quits.
		/// </summary>
		public static void Save() { File.WriteAllLines(FilePath, Prefs.Select(p => p.Key + "=" + p.Value)); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogFormat(string format, params object[] args) { Console.WriteLine(format, args); }
	}

	public static class JsonUtility
	{
		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true }); }
	}

	/// <summary>
	/// Loads from the Resources folder beside the program; only `/` separates. A scene or
	/// prefab that Assets lays out comes first; else a file's extension gives its type.
	/// </summary>
	public static class Resources
	{
		static readonly Dictionary<string, Type> kinds = new Dictionary<string, Type>
		{
			{ ".prefab", typeof(GameObject) }, { ".mat", typeof(Material) }, { ".wav", typeof(AudioClip) }, { ".json", typeof(TextAsset) }, { ".txt", typeof(TextAsset) },
		};

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type type)
		{
			return Engine.AsAsset(() =>
			{
				// Each call builds a new hierarchy, while Unity hands back the same loaded asset
				// on repeated loads.
				GameObject laid = type.IsAssignableFrom(typeof(GameObject)) ? Assets.Build(path) : null;
				if (!(laid is null)) return laid;
				string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
				string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
				Type kind;
				if (file == null || !kinds.TryGetValue(Path.GetExtension(file), out kind) || !type.IsAssignableFrom(kind)) return null;
				Object asset = kind == typeof(GameObject) ? new GameObject("") : kind == typeof(TextAsset) ? new TextAsset { text = File.ReadAllText(file) } : (Object)Activator.CreateInstance(kind);
				asset.name = Path.GetFileNameWithoutExtension(file);
				return asset;
			});
		}
	}

	/// <summary>
	/// The host's part of the engine: runs the frame loop at a fixed step, sets the pointer and
	/// starts everything afresh.
	/// </summary>
	public static class Engine
	{
		public const double Step = 0.005;

		internal static bool asset;
		internal static string nextScene;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<GameObject> doomed = new List<GameObject>();

		public static string Scene { get; private set; }
		public static IReadOnlyList<GameObject> Live { get { return objects; } }

		/// <summary>
		/// Destroys every object and starts time, input and the saved prefs afresh, with the data
		/// folder at dataPath.
		/// </summary>
		public static void Reset(string dataPath)
		{
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent is null) DestroyNow(go);
			doomed.Clear();
			nextScene = Scene = null;
			Time.now = 0d;
			Time.timeScale = 1f;
			Time.frameCount = 0;
			Input.nextPosition = Vector3.zero;
			Input.nextDown = false;
			Input.NextFrame();
			Application.persistentDataPath = dataPath;
			PlayerPrefs.prefs = null;
		}

		/// <summary>
		/// Mouse button 0 and touch 0 follow this from the next frame.
		/// </summary>
		public static void Pointer(float x, float y, bool down)
		{
			Input.nextPosition = new Vector3(x, y, 0f);
			Input.nextDown = down;
		}

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds / Step); i > 0; i--) Frame();
		}

		static void Frame()
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = (float)Step;
			Time.deltaTime = (float)(Step * Time.timeScale);
			Time.now += Step * Time.timeScale;
			Input.NextFrame();
			if (nextScene != null)
			{
				Scene = nextScene;
				nextScene = null;
				foreach (GameObject go in objects.ToArray()) if (go.transform.parent is null && !go.kept) DestroyNow(go);
				GameObject root = AsAsset(() => { return Assets.Build(Scene); });
				if (!(root is null)) Spawn(root);
			}
			MonoBehaviour[] behaviours = objects.SelectMany(o => o.GetComponents<MonoBehaviour>()).ToArray();
			foreach (MonoBehaviour b in behaviours)
			{
				if (Runs(b) && !b.started)
				{
					b.started = true;
					b.Call("Start");
				}
				if (Runs(b)) b.Call("Update");
			}
			// Coroutines of a deactivated object are only paused and go on once it is active
			// again; Unity stops them when the GameObject is deactivated.
			foreach (MonoBehaviour b in behaviours) if (Runs(b)) b.Resume();
			while (doomed.Count > 0)
			{
				DestroyNow(doomed[0]);
				doomed.RemoveAt(0);
			}
		}

		/// <summary>
		/// Objects created by build are not live until spawned.
		/// </summary>
		internal static T AsAsset<T>(Func<T> build)
		{
			asset = true;
			try
			{
				return build();
			}
			finally
			{
				asset = false;
			}
		}

		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy; }

		internal static void Spawn(GameObject root)
		{
			foreach (GameObject go in root.Hierarchy())
			{
				go.live = true;
				objects.Add(go);
			}
			Wake(root);
		}

		/// <summary>
		/// Awake, once, for the components of a live object that is active, and its children.
		/// </summary>
		internal static void Wake(GameObject go)
		{
			if (!go.live || !go.activeInHierarchy) return;
			foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
				if (!b.awoken)
				{
					b.awoken = true;
					b.Call("Awake");
				}
			foreach (Transform child in go.transform.children.ToArray()) Wake(child.gameObject);
		}

		static void DestroyNow(GameObject root)
		{
			if (root.destroyed) return;
			root.transform.Attach(null);
			foreach (GameObject go in root.Hierarchy().ToArray())
			{
				go.destroyed = true;
				objects.Remove(go);
				foreach (Component c in go.components)
				{
					c.destroyed = true;
					if (c is MonoBehaviour b && b.awoken) b.Call("OnDestroy");
				}
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Any name is accepted, and an unknown one still clears the scene's objects at the next frame,
	/// while Unity logs an error and loads nothing.
	/// </summary>
	public static class SceneManager
	{
		/// <summary>
		/// Takes effect at the next frame.
		/// </summary>
		public static void LoadScene(string sceneName) { Engine.nextScene = sceneName; }
	}
}
