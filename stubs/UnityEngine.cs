// Stand-in for Unity's engine (UnityEngine), which can't be had here: not the engine rebuilt, only the
// members that the scripts of src/ call, and the few (marked host) with which example/ plays Unity's
// part: scenes, the frame loop and input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool isDestroyed;
		internal virtual bool destroyed { get { return isDestroyed; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public static Object Instantiate(Object original) { return GameObject.Clone((GameObject)original); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = GameObject.Clone((GameObject)original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		public static void Destroy(Object obj, float t = 0) { Application.destroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj)); }
		public static void DestroyObject(Object obj, float t = 0) { Destroy(obj, t); }
		public static void DontDestroyOnLoad(Object target) { GameObjectOf(target).kept = true; }

		/// <summary>host: removes at once, as when the host clears its scene.</summary>
		public static void DestroyImmediate(Object obj)
		{
			GameObject go = (GameObject)obj;
			foreach (Transform child in go.transform.children.ToArray()) DestroyImmediate(child.gameObject);
			go.isDestroyed = true;
			GameObject.all.Remove(go);
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
		}

		static GameObject GameObjectOf(Object o) { return o is Component ? ((Component)o).gameObject : (GameObject)o; }
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		bool active = true;
		public string tag = "Untagged";
		/// <summary>host: a prefab stays out of the scene; only its clones play.</summary>
		public bool isPrefab;
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			all.Add(this);
		}

		public void SetActive(bool value) { active = value; }
		/// <summary>host</summary>
		public bool activeSelf { get { return active; } }
		/// <summary>host: active, with every parent, and in the scene rather than a prefab.</summary>
		public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null ? !isPrefab : transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>host: the objects of the scene that have no parent.</summary>
		public static GameObject[] roots { get { return all.Where(g => g.transform.parent == null && !g.isPrefab).ToArray(); } }

		/// <summary>host</summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return components.OfType<T>().Concat(transform.children.Where(t => t.gameObject.activeSelf).SelectMany(t => t.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		/// <summary>host: calls the method of that name on each behaviour of this object, as NGUI hands it a tap.</summary>
		public void SendMessage(string methodName)
		{
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) b.Call(methodName);
		}

		public static GameObject Find(string name) { return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return all.Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }

		internal static GameObject Clone(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			GameObject copy = Copy(original, null, map);
			copy.name = original.name + "(Clone)";
			foreach (Component c in map.Values.OfType<Component>())
			{
				for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object v = f.GetValue(c);
						Object found;
						if (v is Object && map.TryGetValue((Object)v, out found)) f.SetValue(c, found);
						else if (v is Object[])
						{
							var items = (Object[])((Object[])v).Clone();
							for (int i = 0; i != items.Length; ++i)
								if (!ReferenceEquals(items[i], null) && map.TryGetValue(items[i], out found)) items[i] = found;
							f.SetValue(c, items);
						}
					}
				}
			}
			return copy;
		}

		static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(original.name) { tag = original.tag, active = original.active };
			copy.transform.parent = parent;
			map[original] = copy;
			map[original.transform] = copy.transform;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localScale = original.transform.localScale;
			copy.transform.rotation = original.transform.rotation;
			foreach (Component c in original.components)
			{
				Component cc = c.Copy();
				cc.gameObject = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in original.transform.children)
				Copy(child.gameObject, copy.transform, map);
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		internal override bool destroyed { get { return gameObject.destroyed; } }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }
		internal virtual Component Copy() { return (Component)MemberwiseClone(); }
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion rotation = Quaternion.identity;

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		/// <summary>Setting it keeps the world position.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = world;
			}
		}

		/// <summary>host</summary>
		public int childCount { get { return children.Count; } }
		/// <summary>host</summary>
		public Transform GetChild(int index) { return children[index]; }
	}

	public class MonoBehaviour : Component
	{
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal bool started;

		internal override Component Copy() { var c = (MonoBehaviour)base.Copy(); c.started = false; return c; }

		public void Invoke(string methodName, float time) { Application.invokes.Add(new KeyValuePair<float, Action>(Time.time + time, () => Call(methodName))); }

		/// <summary>Calls a method of this behaviour by name, as Unity does: an exception is logged and play goes on.</summary>
		internal void Call(string methodName, params object[] args)
		{
			MethodInfo m;
			string key = GetType().FullName + "." + methodName;
			if (!methods.TryGetValue(key, out m))
				methods[key] = m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null || destroyed) return;
			try { m.Invoke(this, args); }
			catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
		}
	}

	public class Renderer : Component { public bool enabled = true; }

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit { public Vector3 point; }

	/// <summary>A plain top-down camera over a 960 by 800 screen: a pixel is a hundredth of a world unit, around the camera's place.</summary>
	public class Camera : Component
	{
		public static Camera main
		{
			get
			{
				GameObject[] tagged = GameObject.FindGameObjectsWithTag("MainCamera");
				return tagged.Length == 0 ? null : tagged[0].GetComponent<Camera>();
			}
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(transform.position + new Vector3((position.x - 480) / 100f, 0, (position.y - 400) / 100f), new Vector3(0, -1, 0));
		}
	}

	public static class Physics
	{
		/// <summary>Meets the ground plane y = 0.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			if (ray.direction.y >= 0) return false;
			hit.point = ray.origin + ray.direction * (-ray.origin.y / ray.direction.y);
			return true;
		}
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static float Distance(Vector3 a, Vector3 b) { Vector3 d = a - b; return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }

		public static Vector3 Normalize(Vector3 v)
		{
			float length = Distance(v, new Vector3());
			return length > 1e-5f ? v * (1 / length) : new Vector3();
		}
	}

	public struct Vector4
	{
		public float x, y, z, w;
		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static implicit operator Color(Vector4 v) { return new Color(v.x, v.y, v.z, v.w); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		/// <summary>Turns of z, then x, then y degrees.</summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			double r = Math.PI / 360;
			double cx = Math.Cos(x * r), sx = Math.Sin(x * r), cy = Math.Cos(y * r), sy = Math.Sin(y * r), cz = Math.Cos(z * r), sz = Math.Sin(z * r);
			return new Quaternion((float)(sx * cy * cz + cx * sy * sz), (float)(cx * sy * cz - sx * cy * sz), (float)(cx * cy * sz - sx * sy * cz), (float)(cx * cy * cz + sx * sy * sz));
		}

		/// <summary>Turns about the up axis to face forward; the field is flat.</summary>
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			return Euler(0, (float)(Math.Atan2(forward.x, forward.z) * 180 / Math.PI), 0);
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Mathf
	{
		public static float Floor(float f) { return (float)Math.Floor(f); }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		/// <summary>min included, max excluded; a min above max gives max &lt; value &lt;= min.</summary>
		public static int Range(int min, int max) { return min <= max ? random.Next(min, max) : max + 1 + random.Next(min - max); }
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
		public static float value { get { return (float)random.NextDouble(); } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		/// <summary>Game seconds since the host began.</summary>
		internal static float time { get; set; }
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		/// <summary>host: the screen point of this frame's tap.</summary>
		public static Vector3 mousePosition;
		/// <summary>host: set for the one frame of a tap, or of the back key.</summary>
		public static bool tapped, backPressed;
		public static bool GetMouseButtonDown(int button) { return button == 0 && tapped; }
		public static bool GetKeyUp(KeyCode key) { return key == KeyCode.Escape && backPressed; }
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public enum TextAnchor { LowerCenter }
	public enum RuntimePlatform { Android }
	public enum SystemLanguage { English, Korean }

	public static class Application
	{
		internal static readonly List<KeyValuePair<float, Action>> invokes = new List<KeyValuePair<float, Action>>();
		internal static readonly List<KeyValuePair<float, Object>> destroys = new List<KeyValuePair<float, Object>>();
		/// <summary>host: the scene set-ups that LoadLevel runs, by name.</summary>
		public static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
		/// <summary>host: set once Quit is called.</summary>
		public static bool hasQuit;

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ko" ? SystemLanguage.Korean : SystemLanguage.English; } }
		public static void Quit() { hasQuit = true; }

		public static void LoadLevel(string name)
		{
			foreach (GameObject root in GameObject.roots)
				if (!root.kept) Object.DestroyImmediate(root);
			levels[name]();
		}

		/// <summary>host: one frame: Start where due, FixedUpdate and Update on the behaviours of active objects, then due invokes and destroys.</summary>
		public static void RunFrame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			MonoBehaviour[] live = Behaviours();
			foreach (MonoBehaviour b in live)
				if (!b.started) { b.started = true; b.Call("Start"); }
			foreach (MonoBehaviour b in live)
				if (b.gameObject.activeInHierarchy) b.Call("FixedUpdate");
			foreach (MonoBehaviour b in live)
				if (b.gameObject.activeInHierarchy) b.Call("Update");
			foreach (var due in invokes.Where(i => i.Key <= Time.time).ToArray()) { invokes.Remove(due); due.Value(); }
			foreach (var due in destroys.Where(d => d.Key <= Time.time).ToArray())
			{
				destroys.Remove(due);
				if (due.Value) Object.DestroyImmediate(due.Value);
			}
			Input.tapped = Input.backPressed = false;
		}

		/// <summary>host: the app goes to the background (true) or comes back (false).</summary>
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in Behaviours()) b.Call("OnApplicationPause", paused);
		}

		static MonoBehaviour[] Behaviours()
		{
			return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
		}
	}

	/// <summary>Kept in a plain text file outside the checkout, a key and its value a line.</summary>
	public static class PlayerPrefs
	{
		static string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Game", "PlayerPrefs.txt");
		static Dictionary<string, string> values;

		/// <summary>host: the file; the tests point it at one of their own.</summary>
		public static string path { get { return file; } set { file = value; values = null; } }

		static Dictionary<string, string> Values()
		{
			if (values == null)
				values = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('\t')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
			return values;
		}

		public static void SetString(string key, string value) { Values()[key] = value; }
		public static string GetString(string key, string defaultValue) { string v; return Values().TryGetValue(key, out v) ? v : defaultValue; }

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
			File.WriteAllLines(file, Values().Select(p => p.Key + "\t" + p.Value));
		}
	}
}
