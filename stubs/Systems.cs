// Stand-in for the game engine's services and built-in components (UnityEngine): input, time, the
// application, saved preferences, physics, camera, renderers and sound. No device: nothing is drawn
// or heard, and the host sets the input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsPlayer, IPhonePlayer, Android }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { A, D, E, Q, Escape, Keypad4, Keypad6, Keypad7, Keypad9 }

	public struct Touch
	{
		public Vector2 position;
		public int fingerId;
		public TouchPhase phase;
		public int tapCount;
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 480 by 320 here, unlike Unity, which reports the actual screen or window size.
		/// </summary>
		public static int width = 480, height = 320;
	}

	/// <summary>What the host sets for the coming frame.</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool mouseHeld, mouseReleased;
		public static HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysPressed = new HashSet<KeyCode>();
		public static List<Touch> touches = new List<Touch>();

		/// <summary>
		/// Only button 0 is ever down here, while Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseReleased; }
		public static bool GetKey(KeyCode k) { return keysHeld.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return keysPressed.Contains(k); }
		public static int touchCount => touches.Count;
		public static Touch GetTouch(int i) { return touches[i]; }

		internal static void EndFrame() { mouseReleased = false; keysHeld.Clear(); keysPressed.Clear(); touches.Clear(); }
		internal static void Clear() { EndFrame(); mouseHeld = false; mousePosition = Vector3.zero; }
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static int loadedLevel;
		public static void LoadLevel(int index) { Host.levelToLoad = index; Host.Log("LoadLevel " + index); }
		public static void OpenURL(string url) { Host.Log("OpenURL " + url); }
		public static void Quit() { Host.quitRequested = true; Host.Log("Quit"); }
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Log(message == null ? "Null" : message.ToString()); }
		/// <summary>
		/// Does nothing here, whereas in the Unity editor it pauses play.
		/// </summary>
		public static void Break() { }
	}

	/// <summary>Ints, floats and strings in memory; Save writes them to playerprefs.txt, read back at the first use.</summary>
	public static class PlayerPrefs
	{
		const string file = "playerprefs.txt";
		static Dictionary<string, object> values;
		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file))
					{
						string[] p = line.Split('\t');
						if (p.Length < 3) continue;
						values[p[1]] = p[0] == "i" ? int.Parse(p[2]) : p[0] == "f" ? float.Parse(p[2], System.Globalization.CultureInfo.InvariantCulture) : (object)p[2];
					}
				return values;
			}
		}
		static T Get<T>(string key, T def) { return Values.TryGetValue(key, out object v) && v is T t ? t : def; }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static void DeleteAll() { values = new Dictionary<string, object>(); }
		internal static void Forget() { values = null; }
		/// <summary>
		/// Only this call writes the file. Unity also saves preferences on its own when the
		/// application quits.
		/// </summary>
		public static void Save()
		{
			File.WriteAllLines(file, Values.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + kv.Key + "\t" +
				(kv.Value is float f ? f.ToString(System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString())));
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform => collider == null ? null : collider.transform;
	}

	public class Collider : Component
	{
		public bool isTrigger;
	}

	/// <summary>A box along the world axes at the transform's position.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center, size = new Vector3(1, 1, 1);
		internal Vector3 Min => transform.position + center - size / 2;
		internal Vector3 Max => transform.position + center + size / 2;
	}

	public static class Physics
	{
		static IEnumerable<BoxCollider> Colliders() { return Host.objects.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<BoxCollider>()); }

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			float best = distance;
			foreach (BoxCollider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				// near starts at 0, so a ray that begins inside a box hits it at distance 0.
				// Unity's Raycast does not report colliders the ray starts inside.
				float near = 0, far = best;
				Vector3 min = c.Min, max = c.Max;
				float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
				float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					if (Math.Abs(d[i]) < 1e-8f) { miss = o[i] < lo[i] || o[i] > hi[i]; continue; }
					float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
					miss = near > far;
				}
				if (miss || near >= best) continue;
				best = near;
				hit = new RaycastHit { point = ray.origin + ray.direction * near, distance = near, collider = c };
			}
			return hit.collider != null;
		}

		/// <summary>OnTriggerStay(Collider) to both sides of every overlapping pair where one is a trigger.</summary>
		internal static void TriggerStays()
		{
			BoxCollider[] all = Colliders().ToArray();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
				{
					BoxCollider a = all[i], b = all[j];
					// No Rigidbody is asked for here. Unity sends trigger messages only when at
					// least one collider of the pair has a Rigidbody attached.
					if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject) continue;
					Vector3 amin = a.Min, amax = a.Max, bmin = b.Min, bmax = b.Max;
					if (amin.x > bmax.x || bmin.x > amax.x || amin.y > bmax.y || bmin.y > amax.y || amin.z > bmax.z || bmin.z > amax.z) continue;
					foreach (Behaviour s in a.gameObject.components.OfType<Behaviour>().ToArray())
						if (a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy) Host.Call(s, "OnTriggerStay", b);
					foreach (Behaviour s in b.gameObject.components.OfType<Behaviour>().ToArray())
						if (a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy) Host.Call(s, "OnTriggerStay", a);
				}
		}
	}

	/// <summary>Orthographic, at its transform's position, looking along +z.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 10;
		float HalfWidth => orthographicSize * Screen.width / Screen.height;
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * HalfWidth, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(((p.x - c.x) / HalfWidth + 1) / 2 * Screen.width, ((p.y - c.y) / orthographicSize + 1) / 2 * Screen.height, p.z - c.z);
		}
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), new Vector3(0, 0, 1)); }
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[0];
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class Rigidbody : Component
	{
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		/// <summary>
		/// Moves at once here, whereas Unity applies MovePosition during the next physics step.
		/// </summary>
		public void MovePosition(Vector3 p) { transform.position = p; }
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
		public int emitted;
		public void Emit() { emitted++; }
	}

	/// <summary>A name only: a blank placeholder for a sound.</summary>
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, isPlaying;
		/// <summary>What PlayOneShot was given, for the host: no sound device plays it.</summary>
		public List<AudioClip> oneShots = new List<AudioClip>();
		/// <summary>
		/// isPlaying stays true until Stop here. In Unity it turns false when a clip that does not
		/// loop ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { oneShots.Add(c); }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class GUIText : Behaviour { }
}
