// Stand-in for the Unity engine, in its older scripting API: only the members that the scripts in src/
// and the example call, doing plain work. It renders nothing; PlayerLoop and the Input lists take the
// place of the engine's own frame and input, so that the example can play the engine's part.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object {
	public string name;

	public static void Destroy (Object obj) {
		// Only a GameObject can be passed here, any other object throws InvalidCastException, and
		// it is removed at once; Unity also destroys components and does so at the end of the
		// frame.
		GameObject go = (GameObject)obj;
		go.SetActive(false);
		GameObject.all.Remove(go);
	}
}

public class GameObject : Object {
	public static List<GameObject> all = new List<GameObject>();
	public List<Component> components = new List<Component>();
	public Transform transform;
	/// <summary>
	/// Any string can be assigned as a tag here, while Unity throws for a tag not defined in the
	/// project.
	/// </summary>
	public string tag = "Untagged";
	public int layer;
	public bool activeSelf = true;

	public GameObject (string name) {
		this.name = name;
		transform = AddComponent<Transform>();
		all.Add(this);
	}

	public GameObject gameObject { get { return this; } }
	public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

	public void SetActive (bool value) {
		// Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
		// behaviours.
		activeSelf = value;
	}

	public bool CompareTag (string tag) {
		return this.tag == tag;
	}

	public T GetComponent<T> () where T : Component {
		return components.Find(c => c is T) as T;
	}

	public T AddComponent<T> () where T : Component, new() {
		T component = new T();
		component.gameObject = this;
		components.Add(component);
		return component;
	}

	/// <summary>
	/// A method that no component has is skipped in silence here, while Unity's default options log
	/// an error when there is no receiver.
	/// </summary>
	public void SendMessage (string methodName, object value = null) {
		foreach (Component c in components.ToArray()) {
			c.Call(methodName, value);
		}
	}

	public static GameObject FindGameObjectWithTag (string tag) {
		return all.Find(go => go.activeSelf && go.tag == tag);
	}
}

public class Component : Object {
	public GameObject gameObject;

	public Transform transform { get { return gameObject.transform; } }
	public AudioSource audio { get { return GetComponent<AudioSource>(); } }
	public Camera camera { get { return GetComponent<Camera>(); } }

	public T GetComponent<T> () where T : Component {
		return gameObject.GetComponent<T>();
	}

	internal void Call (string method, object value) {
		MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (m != null) {
			m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new object[] { value }, null);
		}
	}
}

public class Transform : Component {
	public Vector3 position;
	public Quaternion rotation = Quaternion.Euler(0, 0, 0);

	public Vector3 localPosition { get { return position; } set { position = value; } }
	public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }
	public Vector3 localEulerAngles { get { return eulerAngles; } }

	public void Rotate (float xAngle, float yAngle, float zAngle) {
		rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle);
	}
}

public class Behaviour : Component {
	public bool enabled = true;
}

public class MonoBehaviour : Behaviour {
	internal bool started;
}

public class Light : Behaviour {
}

public class Camera : Behaviour {
	public float fieldOfView = 60;
}

public class AudioSource : Behaviour {
	public int plays;

	public void Play () {
		plays++;
	}
}

public class ParticleSystem : Component {
	public int particleCount;

	/// <summary>
	/// Emitted particles stay counted forever here, unlike Unity, where they die at the end of
	/// their lifetime.
	/// </summary>
	public void Emit (int count) {
		particleCount += count;
	}
}

public class GUIText : Behaviour {
	public string text;
	public Color color;
}

public class Collider : Component {
}

public class SphereCollider : Collider {
	public float radius = 0.5f;
}

public class Font : Object {
}

public class Texture2D : Object {
	public Texture2D (int width, int height) {
	}
}

public class GUIStyle {
	public int fontSize;
}

public class GUISkin : Object {
	public GUIStyle label = new GUIStyle();
	public Font font;
}

public static class GUI {
	public static GUISkin skin;
	public static Color color;

	/// <summary>
	/// Draws nothing here, unlike Unity.
	/// </summary>
	public static void DrawTexture (Rect position, Texture2D image) {
	}

	public static void Label (Rect position, string text) {
	}
}

public struct Vector2 {
	public float x, y;
}

public struct Vector3 {
	public float x, y, z;

	public Vector3 (float x, float y, float z) {
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public Vector3 (float x, float y) : this(x, y, 0) {
	}

	public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

	public static Vector3 operator + (Vector3 a, Vector3 b) {
		return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	}

	public static Vector3 operator - (Vector3 a) {
		return new Vector3(-a.x, -a.y, -a.z);
	}

	public static Vector3 operator * (Vector3 a, float d) {
		return new Vector3(a.x * d, a.y * d, a.z * d);
	}

	public override string ToString () {
		return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}
}

public struct Quaternion {
	public float x, y, z, w;

	public Quaternion (float x, float y, float z, float w) {
		this.x = x;
		this.y = y;
		this.z = z;
		this.w = w;
	}

	// Rolls about z, then pitches about x, then turns about y, as the engine does.
	public static Quaternion Euler (float x, float y, float z) {
		return Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);
	}

	static Quaternion Axis (float ax, float ay, float az, float degrees) {
		double half = degrees * Math.PI / 360;
		float s = (float)Math.Sin(half);
		return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
	}

	public Vector3 eulerAngles {
		get {
			float sinX = -2 * (y * z - w * x);
			return new Vector3(Degrees(Math.Asin(Mathf.Clamp(sinX, -1, 1))),
				Degrees(Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
				Degrees(Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
		}
	}

	static float Degrees (double radians) {
		return ((float)(radians * 180 / Math.PI) % 360 + 360) % 360;
	}

	public static Quaternion operator * (Quaternion a, Quaternion b) {
		return new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	}

	public static Vector3 operator * (Quaternion q, Vector3 v) {
		float tx = 2 * (q.y * v.z - q.z * v.y), ty = 2 * (q.z * v.x - q.x * v.z), tz = 2 * (q.x * v.y - q.y * v.x);
		return new Vector3(v.x + q.w * tx + q.y * tz - q.z * ty,
			v.y + q.w * ty + q.z * tx - q.x * tz,
			v.z + q.w * tz + q.x * ty - q.y * tx);
	}

	// Blends the two rotations the shorter way round and normalizes the result.
	public static Quaternion Lerp (Quaternion a, Quaternion b, float t) {
		t = Mathf.Clamp(t, 0, 1);
		float side = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1 : 1;
		Quaternion q = new Quaternion(a.x + (side * b.x - a.x) * t, a.y + (side * b.y - a.y) * t,
			a.z + (side * b.z - a.z) * t, a.w + (side * b.w - a.w) * t);
		float length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
		return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
	}
}

public struct Rect {
	public float x, y, width, height;

	public Rect (float x, float y, float width, float height) {
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}

	public bool Contains (Vector2 point) {
		return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
	}
}

public struct Color {
	public float r, g, b, a;

	public static Color red { get { return new Color { r = 1, a = 1 }; } }
	public static Color cyan { get { return new Color { g = 1, b = 1, a = 1 }; } }
}

public struct LayerMask {
	public int value;

	public static implicit operator LayerMask (int value) {
		return new LayerMask { value = value };
	}
}

public struct RaycastHit {
	public float distance;
}

public static class Physics {
	// Tests the ray against the sphere colliders of active objects whose layer is in the mask; a
	// collider that holds the origin is not hit, as in the engine.
	public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
		hitInfo = new RaycastHit { distance = maxDistance };
		bool hit = false;
		float length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y + direction.z * direction.z);
		foreach (GameObject go in GameObject.all) {
			SphereCollider sphere = go.GetComponent<SphereCollider>();
			if (sphere == null || !go.activeSelf || (layerMask & 1 << go.layer) == 0) {
				continue;
			}
			Vector3 o = origin + -go.transform.position;
			float along = (o.x * direction.x + o.y * direction.y + o.z * direction.z) / length;
			float outside = o.x * o.x + o.y * o.y + o.z * o.z - sphere.radius * sphere.radius;
			float distance = -along - (float)Math.Sqrt(along * along - outside);
			if (outside > 0 && distance >= 0 && distance <= hitInfo.distance) {
				hitInfo.distance = distance;
				hit = true;
			}
		}
		return hit;
	}
}

public static class Mathf {
	public static float MoveTowards (float current, float target, float maxDelta) {
		return Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
	}

	public static float Clamp (float value, float min, float max) {
		return value < min ? min : value > max ? max : value;
	}

	public static float Lerp (float a, float b, float t) {
		return a + (b - a) * Clamp(t, 0, 1);
	}

	// A critically damped spring toward the target angle, the shorter way round; it settles in
	// about smoothTime.
	public static float SmoothDampAngle (float current, float target, ref float currentVelocity, float smoothTime) {
		float rate = 4 / smoothTime;
		float gap = ((target - current) % 360 + 540) % 360 - 180;
		currentVelocity += (rate * rate * gap - 2 * rate * currentVelocity) * Time.deltaTime;
		return current + currentVelocity * Time.deltaTime;
	}
}

public static class Time {
	public static float deltaTime;
	public static float timeScale = 1;
}

public static class Screen {
	/// <summary>
	/// The screen size is fixed at 1024 by 768 here, unlike Unity, which reports the real window.
	/// </summary>
	public static int width = 1024;
	public static int height = 768;
}

public static class Application {
	public static int targetFrameRate = -1;
}

public static class AudioListener {
	public static float volume = 1;
}

/// <summary>
/// Only these six keys exist here; parsing any other name throws, whereas Unity defines many more.
/// </summary>
public enum KeyCode { H, Escape, P, C, I, O }

public enum TouchPhase { Began, Stationary }

public struct Touch {
	public Vector2 position;
	public TouchPhase phase;
}

// Keys and touches that begin last one frame of PlayerLoop; a stationary touch stays until removed.
public static class Input {
	public static List<KeyCode> keysDown = new List<KeyCode>();
	public static List<Touch> touches = new List<Touch>();

	public static int touchCount { get { return touches.Count; } }

	public static bool GetKeyDown (KeyCode key) {
		return keysDown.Contains(key);
	}

	public static Touch GetTouch (int index) {
		return touches[index];
	}
}

// Kept in a plain text file, key=value a line, so that values last from one run to the next.
public static class PlayerPrefs {
	public static string path = "PlayerPrefs.txt";
	static string loaded;
	static Dictionary<string, string> values;

	static Dictionary<string, string> Values () {
		if (loaded != path) {
			loaded = path;
			values = new Dictionary<string, string>();
			foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : new string[0]) {
				string[] pair = line.Split('=', 2);
				if (pair.Length == 2) {
					values[pair[0].Trim()] = pair[1].Trim();
				}
			}
		}
		return values;
	}

	static void Set (string key, string value) {
		Values()[key] = value;
		// Every setting is written to disk at once here, while Unity writes on Save or when the
		// application quits.
		File.WriteAllLines(path, values.Select(pair => pair.Key + "=" + pair.Value));
	}

	public static int GetInt (string key, int defaultValue = 0) {
		string value;
		return Values().TryGetValue(key, out value) ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
	}

	public static float GetFloat (string key) {
		string value;
		return Values().TryGetValue(key, out value) ? float.Parse(value, CultureInfo.InvariantCulture) : 0;
	}

	public static void SetInt (string key, int value) {
		Set(key, value.ToString(CultureInfo.InvariantCulture));
	}

	public static void SetFloat (string key, float value) {
		Set(key, value.ToString(CultureInfo.InvariantCulture));
	}
}

// The engine's frame: Awake then Start once for each behaviour first found enabled on an active
// object, then Update, then OnGUI, for enabled behaviours on active objects only.
public static class PlayerLoop {
	public static void Run (float seconds) {
		Time.deltaTime = seconds * Time.timeScale;
		foreach (MonoBehaviour b in Live(false)) {
			b.started = true;
			b.Call("Awake", null);
			b.Call("Start", null);
		}
		foreach (MonoBehaviour b in Live(true)) {
			b.Call("Update", null);
		}
		foreach (MonoBehaviour b in Live(true)) {
			b.Call("OnGUI", null);
		}
		Input.keysDown.Clear();
		Input.touches.RemoveAll(t => t.phase == TouchPhase.Began);
	}

	static List<MonoBehaviour> Live (bool started) {
		List<MonoBehaviour> live = new List<MonoBehaviour>();
		foreach (GameObject go in GameObject.all) {
			foreach (Component c in go.components) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b.enabled && go.activeSelf && b.started == started) {
					live.Add(b);
				}
			}
		}
		return live;
	}
}
