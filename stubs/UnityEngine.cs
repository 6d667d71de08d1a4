// Stand-in for the Unity engine (UnityEngine): game objects, components, the transform tree, a frame
// loop that the host steps (PlayerLoop), input, PlayerPrefs in a file and the loading of Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// The == operator is not overridden here, so a destroyed object is still non-null, unlike
	/// Unity, where it equals null.
	/// </summary>
	public class Object
	{
		static readonly List<GameObject> _destroyed = new List<GameObject>();

		public string name;

		/// <summary>
		/// Only a GameObject can be destroyed here, and a component fails the cast, while Unity
		/// removes just that component.
		/// </summary>
		public static void Destroy(Object obj) => _destroyed.Add((GameObject)obj);

		public static Object[] FindObjectsOfType(Type type) =>
			GameObject.All.Where(g => g.activeInHierarchy).SelectMany(g => g.Components).Where(type.IsInstanceOfType).ToArray();

		// Clones the object's tree: public and [SerializeField] fields are copied, references inside the tree
		// point at the copies, and the other fields keep their initial values, as on a new component.
		public static T Instantiate<T>(T original) where T : Object
		{
			var copies = new Dictionary<Object, Object>();
			var source = original as GameObject ?? ((Component)(Object)original).gameObject;
			source.CloneInto(copies, null);
			foreach (var pair in copies.Where(p => p.Key is MonoBehaviour))
				for (var type = pair.Key.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
					foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
						{
							var value = field.GetValue(pair.Key);
							field.SetValue(pair.Value, value is Object o && copies.TryGetValue(o, out var copy) ? copy : value);
						}
			return (T)copies[original];
		}

		internal static void DestroyPending()
		{
			foreach (var go in _destroyed.ToArray())
			{
				go.transform.SetParent(null);
				foreach (var gone in go.Tree().ToArray())
				{
					GameObject.All.Remove(gone);
					// OnDestroy runs here even on objects that were never active, unlike Unity,
					// which calls it only on ones that were active before.
					foreach (var behaviour in gone.Components.OfType<MonoBehaviour>())
						behaviour.Call("OnDestroy");
				}
			}
			_destroyed.Clear();
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> All = new List<GameObject>();
		internal readonly List<Component> Components = new List<Component>();

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			// Every GameObject here gets a RectTransform, where Unity gives a plain Transform to
			// one made in code.
			Add(new RectTransform());
			All.Add(this);
		}

		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public Transform transform => (Transform)Components[0];

		/// <summary>
		/// No OnEnable or OnDisable is called here, unlike Unity's SetActive.
		/// </summary>
		public void SetActive(bool value)
		{
			activeSelf = value;
			if (activeInHierarchy)
				foreach (var behaviour in Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.Components).OfType<MonoBehaviour>())
					behaviour.Awaken();
		}

		public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		/// <summary>
		/// Here Awake waits for the next frame or a SetActive call, unlike Unity, which calls it
		/// inside AddComponent on an active object.
		/// </summary>
		public Component AddComponent(Type type) => Add((Component)Activator.CreateInstance(type));

		Component Add(Component component)
		{
			component.gameObject = this;
			Components.Add(component);
			return component;
		}

		internal IEnumerable<GameObject> Tree() =>
			new[] { this }.Concat(transform.Children.SelectMany(c => c.gameObject.Tree()));

		internal void CloneInto(Dictionary<Object, Object> copies, Transform parent)
		{
			// The copy keeps the source's name, where Unity adds (Clone).
			var copy = new GameObject(name) { activeSelf = activeSelf };
			copy.transform.SetParent(parent);
			var rt = (RectTransform)copy.transform;
			rt.localPosition = transform.localPosition;
			rt.localScale = transform.localScale;
			rt.sizeDelta = ((RectTransform)transform).sizeDelta;
			copies[this] = copy;
			copies[transform] = copy.transform;
			foreach (var component in Components.Skip(1))
				copies[component] = copy.AddComponent(component.GetType());
			foreach (var child in transform.Children)
				child.gameObject.CloneInto(copies, copy.transform);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public new string name => gameObject.name;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.Tree().SelectMany(g => g.Components.OfType<T>()).ToArray();
	}

	public class Behaviour : Component { }

	public class Coroutine
	{
		internal IEnumerator Routine;
		internal int Frame;
	}

	public class MonoBehaviour : Behaviour
	{
		static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
		readonly List<Coroutine> _coroutines = new List<Coroutine>();
		bool _awake, _started;

		internal void Call(string method)
		{
			var key = (GetType(), method);
			if (!_methods.TryGetValue(key, out var info))
				for (var type = GetType(); info == null && type != typeof(MonoBehaviour); type = type.BaseType)
					_methods[key] = info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
			info?.Invoke(this, null);
		}

		internal void Awaken()
		{
			if (_awake) return;
			_awake = true;
			Call("Awake");
		}

		internal void Begin()
		{
			if (_started) return;
			_started = true;
			Call("Start");
		}

		/// <summary>
		/// Here every yield waits exactly one frame whatever it returns, and the coroutines of a
		/// deactivated object pause and resume later; Unity honours wait objects and stops
		/// coroutines on deactivation.
		/// </summary>
		internal void RunCoroutines()
		{
			foreach (var c in _coroutines.ToArray())
				if (_coroutines.Contains(c) && c.Frame < Time.frameCount)
				{
					c.Frame = Time.frameCount;
					if (!c.Routine.MoveNext()) _coroutines.Remove(c);
				}
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine { Routine = routine, Frame = Time.frameCount };
			if (routine.MoveNext()) _coroutines.Add(coroutine);
			return coroutine;
		}

		public void StopAllCoroutines() => _coroutines.Clear();
	}

	// The host's side of the engine: it steps the frames and starts each run afresh.
	public static class PlayerLoop
	{
		public static void Step(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.frameCount++;
			var live = GameObject.All.Where(g => g.activeInHierarchy).SelectMany(g => g.Components).OfType<MonoBehaviour>().ToList();
			// FixedUpdate runs once per step with the frame's time here, not on Unity's fixed
			// timestep.
			foreach (var phase in new[] { "Awake", "Start", "FixedUpdate", "Update", "Coroutines" })
				foreach (var behaviour in live.Where(b => b.gameObject.activeInHierarchy && GameObject.All.Contains(b.gameObject)))
					if (phase == "Awake") behaviour.Awaken();
					else if (phase == "Start") behaviour.Begin();
					else if (phase == "Coroutines") behaviour.RunCoroutines();
					else behaviour.Call(phase);
			DG.Tweening.DOTween.Update(deltaTime);
			Object.DestroyPending();
			Input.KeysDown.Clear();
		}

		public static void Reset()
		{
			GameObject.All = new List<GameObject>();
			DG.Tweening.DOTween.Active.Clear();
			Input.KeysDown.Clear();
			Application.QuitRequested = false;
			AdsWrapper.Instance = new AdsWrapper();
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> Children = new List<Transform>();
		public Transform parent { get; private set; }
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public int childCount => Children.Count;
		public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition);
			set => localPosition = parent == null ? value : Vector3.Divide(value - parent.position, parent.lossyScale);
		}

		public void SetParent(Transform newParent)
		{
			var (worldPosition, worldScale) = (position, lossyScale);
			parent?.Children.Remove(this);
			parent = newParent;
			newParent?.Children.Add(this);
			position = worldPosition;
			localScale = parent == null ? worldScale : Vector3.Divide(worldScale, parent.lossyScale);
		}

		public IEnumerator GetEnumerator() => Children.ToArray().GetEnumerator();
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta, pivot = new Vector2(0.5f, 0.5f), anchorMin, anchorMax, offsetMin, offsetMax;
		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

		public Vector2 anchoredPosition
		{
			// Here anchoredPosition is just localPosition and ignores anchors and pivot, unlike
			// Unity.
			get => localPosition;
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 one => new Vector2(1, 1);
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		internal static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + Scale(b - a, new Vector3(t, t, t));
	}

	// Each edge is kept as it is, so setting xMin keeps xMax.
	public struct Rect
	{
		public float xMin, yMin, xMax, yMax;
		public Rect(float x, float y, float width, float height) { xMin = x; yMin = y; xMax = x + width; yMax = y + height; }
		public float width => xMax - xMin;
		public float height => yMax - yMin;
		public Vector2 size => new Vector2(width, height);
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color black => new Color(0, 0, 0, 1);
		public static Color white => new Color(1, 1, 1, 1);
		public static Color clear => new Color(0, 0, 0, 0);
		public static Color Lerp(Color x, Color y, float t) => new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
	}

	public static class Mathf
	{
		public static int Min(int a, int b) => Math.Min(a, b);
		/// <summary>
		/// Math.Clamp throws when min exceeds max, where Unity's Mathf.Clamp does not.
		/// </summary>
		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);

		public static float PingPong(float t, float length)
		{
			t %= 2 * length;
			return t > length ? 2 * length - t : t;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		internal static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode key) => KeysDown.Contains(key);
		public static void Press(KeyCode key) => KeysDown.Add(key);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Application
	{
		public static string persistentDataPath = ".";
		public static bool QuitRequested { get; internal set; }

		public static void OpenURL(string url) => Console.WriteLine("Application.OpenURL " + url);

		public static void Quit()
		{
			// Unlike Unity, nothing ends here: the flag only stops the host's input loop.
			Console.WriteLine("Application.Quit");
			QuitRequested = true;
		}
	}

	// Kept in PlayerPrefs.json under Application.persistentDataPath; each change is written at once.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> _values;
		static string _file;

		static Dictionary<string, string> Values
		{
			get
			{
				var file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (_file != file)
				{
					_file = file;
					_values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				}
				return _values;
			}
		}

		public static int GetInt(string key) => int.Parse(GetString(key, "0"));
		public static void SetInt(string key, int value) => SetString(key, value.ToString());
		public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var value) ? value : defaultValue;

		public static void SetString(string key, string value)
		{
			Values[key] = value;
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(_file, JsonSerializer.Serialize(_values));
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class Sprite : Object { }

	// Loads Resources/<path>.* from beside the program. No art ships, so a sprite is a blank placeholder.
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(Sprite)) return new Sprite { name = path } as T;
			var file = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path + ".*").FirstOrDefault();
			return file == null ? null : new TextAsset { text = File.ReadAllText(file) } as T;
		}
	}

	public static class JsonUtility
	{
		public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
	}

	public class Rigidbody : Component
	{
		public Vector3 position
		{
			get => transform.position;
			set => transform.position = value;
		}

		/// <summary>
		/// Moves the body at once here, while Unity applies MovePosition in the next physics step.
		/// </summary>
		public void MovePosition(Vector3 target) => position = target;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }
}
