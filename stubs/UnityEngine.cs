// Stand-in for the Unity engine (namespace UnityEngine). Unity cannot run here: this does the
// engine's work plainly (objects, messages, frames, scenes, input, PlayerPrefs, Resources) with
// only the members that the game's scripts and its host call. Engine is the player loop that the
// host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		/// <summary>
		/// Unity clones any Object and copies the original's state; here the original must be a
		/// GameObject prefab, the copy is whatever its build function returns, and every behaviour
		/// not yet awoken then gets Awake.
		/// </summary>
		public static Object Instantiate(Object original) {
			GameObject copy = ((GameObject)original).build();
			Engine.Wake();
			return copy;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject copy = ((GameObject)original).build();
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.Wake();
			return copy;
		}

		/// <summary>
		/// Unity destroys at the end of the current frame and accepts components too; this stub
		/// removes the object and its children at once, and throws an InvalidCastException for
		/// anything that is not a GameObject.
		/// </summary>
		public static void Destroy(Object obj) {
			Engine.Remove((GameObject)obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			((GameObject)target).kept = true;
		}
	}

	public class GameObject : Object {
		internal Func<GameObject> build;
		internal bool kept, inScene;
		internal List<Component> components = new List<Component>();
		bool active = true;
		public string tag = "Untagged";
		public Transform transform;

		/// <summary>
		/// A new object is part of the loaded scene, with a RectTransform and the given components.
		/// </summary>
		public GameObject(string name, params Type[] types) {
			this.name = name;
			// Unity gives a new GameObject a plain Transform; this stub always gives it a
			// RectTransform.
			transform = (Transform)AddComponent(typeof(RectTransform));
			foreach(Type type in types) {
				AddComponent(type);
			}
			inScene = true;
			Engine.objects.Add(this);
		}

		/// <summary>
		/// A prefab: it stays out of the scene, and Instantiate runs build again for each copy.
		/// </summary>
		public GameObject(string name, Func<GameObject> build) {
			this.name = name;
			this.build = build;
		}

		/// <summary>
		/// Unity runs Awake inside AddComponent on an active object; here Awake waits for the next
		/// Wake, on Instantiate or a scene load.
		/// </summary>
		public Component AddComponent(Type type) {
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public void SetActive(bool value) {
			active = value;
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get { return active && inScene && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public static GameObject Find(string name) {
			return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform {
			get { return gameObject.transform; }
		}

		public string tag {
			get { return gameObject.tag; }
		}

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component {
		internal bool awoken, started;

		public void StartCoroutine(IEnumerator routine) {
			if(routine.MoveNext()) {
				Engine.coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(this, routine));
			}
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation;
		public Transform parent;
		List<Transform> children = new List<Transform>();

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild(int index) {
			return children[index];
		}

		/// <summary>
		/// Unity takes the child out of its old parent; here the old parent keeps it in its
		/// children list.
		/// </summary>
		public void SetParent(Transform p) {
			parent = p;
			p.children.Add(this);
		}
	}

	public class RectTransform : Transform {
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;
	}

	public class Collider : Component {
		public bool enabled = true;

		public Rigidbody attachedRigidbody {
			get { return GetComponent<Rigidbody>(); }
		}
	}

	public class CapsuleCollider : Collider {
	}

	public class Rigidbody : Component {
	}

	public class MeshRenderer : Component {
		public bool enabled = true;
	}

	public class AudioClip : Object {
	}

	/// <summary>
	/// Keeps its clip, volume and whether it plays; nothing is heard.
	/// </summary>
	public class AudioSource : Component {
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying;

		public void Play() {
			isPlaying = true;
		}

		public void PlayOneShot(AudioClip clip) {
			isPlaying = true;
		}

		public void Pause() {
			isPlaying = false;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		/// <summary>
		/// The type is ignored: Unity adds the required component along with the script, but this
		/// stub adds nothing.
		/// </summary>
		public RequireComponent(Type type) {
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 operator *(Vector2 v, float f) {
			return new Vector2(v.x * f, v.y * f);
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3(0, 0, 0);

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	/// <summary>
	/// Keeps the angles that it was made from.
	/// </summary>
	public struct Quaternion {
		public Vector3 eulerAngles;

		public static Quaternion Euler(Vector3 euler) {
			return new Quaternion { eulerAngles = euler };
		}

		public static Quaternion Euler(float x, float y, float z) {
			return Euler(new Vector3(x, y, z));
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public static class Mathf {
		public static int FloorToInt(float f) {
			return (int)Math.Floor(f);
		}

		public static int Clamp(int value, int min, int max) {
			return Math.Clamp(value, min, max);
		}

		public static float Clamp01(float value) {
			return Math.Clamp(value, 0f, 1f);
		}

		public static float Abs(float f) {
			return Math.Abs(f);
		}

		public static float Lerp(float a, float b, float t) {
			return a + (b - a) * Clamp01(t);
		}
	}

	public static class Random {
		static System.Random random = new System.Random();

		/// <summary>
		/// Unity's float Range can return max; here NextDouble stays below 1, so the result stays
		/// below max.
		/// </summary>
		public static float Range(float min, float max) {
			return min + (float)random.NextDouble() * (max - min);
		}
	}

	public static class Time {
		public static float timeScale = 1;
		public static float deltaTime;
		public static float fixedDeltaTime = 0.02f;
	}

	public enum KeyCode {
		Escape = 27
	}

	/// <summary>
	/// A key pressed by the host is down and up during the next frame.
	/// </summary>
	public static class Input {
		public static bool GetKeyDown(KeyCode key) {
			return Engine.keys.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key) {
			return Engine.keys.Contains(key);
		}
	}

	public static class Screen {
		public static int sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class Application {
		/// <summary>
		/// The scene loads at the end of the frame.
		/// </summary>
		public static void LoadLevel(string name) {
			Engine.nextScene = name;
		}

		public static AsyncOperation LoadLevelAsync(string name) {
			return Engine.loading = new AsyncOperation { scene = name };
		}

		public static void Quit() {
			Engine.quit = true;
		}
	}

	public class AsyncOperation {
		internal string scene;
		public float progress;
		public bool isDone;
		/// <summary>
		/// Ignored in this stub: in Unity a false value holds the load at progress 0.9, but
		/// Engine.Frame finishes it after eight frames whatever this field holds.
		/// </summary>
		public bool allowSceneActivation;
	}

	/// <summary>
	/// Ints and floats by key, kept in PlayerPrefs.txt in the working folder, one key=value a line.
	/// </summary>
	public static class PlayerPrefs {
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, string> prefs;

		static Dictionary<string, string> Prefs {
			get {
				if(prefs == null) {
					prefs = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
				}
				return prefs;
			}
		}

		static void Set(string key, string value) {
			Prefs[key] = value;
			File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value));
		}

		public static int GetInt(string key, int defaultValue) {
			int value;
			return Prefs.ContainsKey(key) && int.TryParse(Prefs[key], out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) {
			Set(key, value.ToString(CultureInfo.InvariantCulture));
		}

		public static float GetFloat(string key, float defaultValue) {
			float value;
			return Prefs.ContainsKey(key) && float.TryParse(Prefs[key], NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public static void SetFloat(string key, float value) {
			Set(key, value.ToString(CultureInfo.InvariantCulture));
		}

		public static void DeleteAll() {
			Prefs.Clear();
			File.WriteAllText(file, "");
		}
	}

	/// <summary>
	/// What the host registers under a path.
	/// </summary>
	public static class Resources {
		public static Dictionary<string, Object> registry = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object {
			Object asset;
			return registry.TryGetValue(path, out asset) ? asset as T : null;
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}

	/// <summary>
	/// The player loop: scenes built by name, frames of 0.02 s, the messages found by reflection,
	/// coroutines, key input and the physics part's trigger reports.
	/// </summary>
	public static class Engine {
		public const float frameTime = 0.02f;
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static string scene;
		public static bool quit;
		public static List<GameObject> objects = new List<GameObject>();
		internal static string nextScene;
		internal static AsyncOperation loading;
		internal static List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static float fixedTime;

		public static void Press(KeyCode key) {
			pressed.Add(key);
		}

		public static void Frame() {
			keys = pressed;
			pressed = new HashSet<KeyCode>();
			foreach(MonoBehaviour b in Behaviours(true).Where(b => !b.started)) {
				b.started = true;
				Call(b, "Start");
			}
			Time.deltaTime = frameTime * Time.timeScale;
			for(fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime) {
				Send("FixedUpdate");
			}
			Send("Update");
			foreach(var c in coroutines.ToList()) {
				AsyncOperation op = c.Value.Current as AsyncOperation;
				if(!c.Key.gameObject.activeInHierarchy || (op == null || op.isDone) && !c.Value.MoveNext()) {
					coroutines.Remove(c);
				}
			}
			if(loading != null && (loading.progress += 0.125f) >= 1) {
				loading.isDone = true;
				nextScene = loading.scene;
				loading = null;
			}
			if(nextScene != null) {
				Load();
			}
		}

		/// <summary>
		/// Removes every object that is not kept, then builds the next scene and wakes it.
		/// </summary>
		static void Load() {
			scene = nextScene;
			nextScene = null;
			foreach(GameObject g in objects.Where(g => g.transform.parent == null && !g.kept).ToList()) {
				Remove(g);
			}
			scenes[scene]();
			Wake();
		}

		internal static void Remove(GameObject g) {
			g.inScene = false;
			objects.Remove(g);
			for(int i = 0; i < g.transform.childCount; i++) {
				Remove(g.transform.GetChild(i).gameObject);
			}
		}

		internal static void Wake() {
			// Checked one by one, since an Awake that instantiates wakes the rest too.
			foreach(MonoBehaviour b in Behaviours(false).Where(b => !b.awoken)) {
				b.awoken = true;
				Call(b, "Awake");
			}
		}

		/// <summary>
		/// The physics part reports that other entered trigger; only an enabled collider reacts.
		/// </summary>
		public static void Trigger(Collider trigger, Collider other) {
			if(trigger.enabled && trigger.gameObject.activeInHierarchy) {
				foreach(MonoBehaviour b in trigger.gameObject.components.OfType<MonoBehaviour>()) {
					Call(b, "OnTriggerEnter", other);
				}
			}
		}

		static List<MonoBehaviour> Behaviours(bool live) {
			return objects.Where(g => !live || g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
		}

		static void Send(string message) {
			foreach(MonoBehaviour b in Behaviours(true)) {
				if(b.started && b.gameObject.activeInHierarchy) {
					Call(b, message);
				}
			}
		}

		static void Call(MonoBehaviour b, string message, params object[] args) {
			MethodInfo method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(method != null) {
				method.Invoke(b, method.GetParameters().Length == 0 ? null : args);
			}
		}
	}
}
