// Stand-in for Unity's engine API (UnityEngine.dll), written from the game's calls and not from Unity:
// only the members the scripts and the example use, on a plain flat world with a text screen. Engine.cs runs it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unchanged
	/// </summary>
	public class Object
	{
		public string name;
		internal bool destroyed;

		/// <summary>
		/// The rotation argument is ignored and original must be a GameObject or the cast throws;
		/// Unity's Instantiate applies the rotation and copies any Object.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = Engine.Copy((GameObject)original, null, new Dictionary<Object, Object>());
			copy.transform.position = position;
			return copy;
		}

		/// <summary>
		/// Only a GameObject can be passed, as the cast throws for a component; Unity's Destroy
		/// also removes a single component.
		/// </summary>
		public static void Destroy(Object obj)
		{
			Engine.doomed.Add((GameObject)obj);
		}

		public static implicit operator bool(Object obj)
		{
			return obj != null && obj.destroyed == false;
		}

		internal Object Clone()
		{
			return (Object)this.MemberwiseClone();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return this.gameObject.transform; }
		}

		public AudioSource audio
		{
			get { return this.GetComponent<AudioSource>(); }
		}

		public T GetComponent<T>() where T : Component
		{
			return this.gameObject.GetComponent<T>();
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
	}

	public sealed class GameObject : Object
	{
		public int layer;
		internal bool active = true;
		internal readonly List<Component> components = new List<Component>();
		public readonly Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			this.transform = this.AddComponent<Transform>();
			Engine.roots.Add(this.transform);
		}

		public void SetActive(bool value)
		{
			this.active = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			component.name = this.name;
			this.components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)this.GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			return this.components.Find(type.IsInstanceOfType);
		}
	}

	// Positions add up the parents' offsets; angles add up the parents' angles (yaw and pitch only).
	public sealed class Transform : Component
	{
		private Transform up;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localEulerAngles;

		public Transform parent
		{
			get { return this.up; }
			set
			{
				(this.up == null ? Engine.roots : this.up.children).Remove(this);
				this.up = value;
				(value == null ? Engine.roots : value.children).Add(this);
			}
		}

		public Vector3 position
		{
			get { return this.up == null ? this.localPosition : this.up.position + this.localPosition; }
			set { this.localPosition = this.up == null ? value : value - this.up.position; }
		}

		internal Vector3 angles
		{
			get { return this.up == null ? this.localEulerAngles : this.up.angles + this.localEulerAngles; }
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			this.localEulerAngles = this.localEulerAngles + new Vector3(xAngle, yAngle, zAngle);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			Vector3 a = this.angles * (float)(Math.PI / 180.0);
			float y = direction.y * MathF.Cos(a.x) - direction.z * MathF.Sin(a.x);
			float z = direction.y * MathF.Sin(a.x) + direction.z * MathF.Cos(a.x);
			return new Vector3(direction.x * MathF.Cos(a.y) + z * MathF.Sin(a.y), y, z * MathF.Cos(a.y) - direction.x * MathF.Sin(a.y));
		}
	}

	public class Collider : Component
	{
	}

	// Unity's is a Collider; here it is not, so that the player's own rays pass through it.
	public class CharacterController : Component
	{
		public void Move(Vector3 motion)
		{
			this.transform.position = this.transform.position + motion;
			foreach (GameObject other in Engine.Active())
			{
				if (other.GetComponent<Collider>() && (other.transform.position - this.transform.position).magnitude < 1f)
				{
					ControllerColliderHit hit = new ControllerColliderHit();
					hit.gameObject = other;
					foreach (Component script in this.gameObject.components.ToArray())
					{
						Engine.Send(script, "OnControllerColliderHit", hit);
					}
				}
			}
		}
	}

	public class ControllerColliderHit
	{
		public GameObject gameObject;
	}

	public class Rigidbody : Component
	{
		public bool freezeRotation;
	}

	public class Camera : Component
	{
		/// <summary>
		/// Returns the camera on the first active object that has one, with no tag check; Unity's
		/// Camera.main looks for the MainCamera tag.
		/// </summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject obj in Engine.Active())
				{
					if (obj.GetComponent<Camera>())
					{
						return obj.GetComponent<Camera>();
					}
				}
				return null;
			}
		}
	}

	public enum LightShadows
	{
		None,
		Soft
	}

	public class Light : Component
	{
		public LightShadows shadows;
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Component
	{
		public AudioClip clip;

		public void PlayOneShot(AudioClip clip)
		{
			Console.WriteLine("[sound] " + clip.name);
		}
	}

	public class Texture2D : Object
	{
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero
		{
			get { return new Vector3(0f, 0f, 0f); }
		}

		public static Vector3 forward
		{
			get { return new Vector3(0f, 0f, 1f); }
		}

		public float magnitude
		{
			get { return MathF.Sqrt(this.x * this.x + this.y * this.y + this.z * this.z); }
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}
	}

	public struct Quaternion
	{
		public static Quaternion identity
		{
			get { return new Quaternion(); }
		}
	}

	public struct Color
	{
		/// <summary>
		/// Gives an empty Color with no channels, not the opaque red of Unity's Color.red.
		/// </summary>
		public static Color red
		{
			get { return new Color(); }
		}
	}

	public struct Rect
	{
		/// <summary>
		/// The arguments are dropped, so every GUI call in this stub ignores its position.
		/// </summary>
		public Rect(float x, float y, float width, float height)
		{
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public static class Physics
	{
		// Hits the nearest collider whose object lies along the ray within maxDistance and half a metre of it.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction * (1f / direction.magnitude);
			foreach (GameObject obj in Engine.Active())
			{
				Vector3 v = obj.transform.position - origin;
				float t = v.x * d.x + v.y * d.y + v.z * d.z;
				if (obj.GetComponent<Collider>() && t >= 0f && t <= maxDistance && (v - d * t).magnitude < 0.5f)
				{
					maxDistance = t;
					hitInfo.collider = obj.GetComponent<Collider>();
				}
			}
			return hitInfo.collider != null;
		}
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max)
		{
			return Math.Clamp(value, min, max);
		}
	}

	public static class Time
	{
		public static float deltaTime
		{
			get { return Engine.frameSeconds; }
		}
	}

	public enum KeyCode
	{
		None,
		Return,
		Escape,
		Mouse0
	}

	public enum EventType
	{
		Repaint,
		KeyDown
	}

	public class Event
	{
		public static Event current = new Event();
		public KeyCode keyCode;
		public EventType type;
	}

	public static class Input
	{
		/// <summary>
		/// An axis name that is not set gives 0 in this stub, unlike Unity, which throws.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			float value;
			Engine.axes.TryGetValue(axisName, out value);
			return value;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return key == Engine.key;
		}
	}

	public static class GUI
	{
		public static void Box(Rect position, string text)
		{
			Engine.Show("box", text);
		}

		public static bool Button(Rect position, string text)
		{
			Engine.Show("button", text);
			return Engine.Click(text);
		}

		public static void Label(Rect position, string text)
		{
			Engine.Show("label", text);
		}

		public static string TextField(Rect position, string text, int maxLength)
		{
			return Engine.Field(text, maxLength);
		}

		public static void DrawTexture(Rect position, Texture2D image)
		{
			Engine.Show("texture", image.name);
		}
	}

	public static class GUILayout
	{
		public static void BeginHorizontal()
		{
		}

		public static void EndHorizontal()
		{
		}

		public static void Label(string text)
		{
			Engine.Show("label", text);
		}

		public static string TextField(string text, int maxLength)
		{
			return Engine.Field(text, maxLength);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed sizes, where Unity reports the real window.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
		public static bool lockCursor;
		public static bool showCursor = true;
	}

	public static class Application
	{
		public static void Quit()
		{
			Engine.quit = true;
		}

		public static void LoadLevel(int index)
		{
			Engine.level = index;
		}

		public static void LoadLevel(string name)
		{
			Engine.level = Engine.names.IndexOf(name);
		}
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Kept in memory only, so values do not outlive the process as Unity's saved prefs do.
		/// </summary>
		private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

		public static string GetString(string key)
		{
			string value;
			return PlayerPrefs.values.TryGetValue(key, out value) ? value : string.Empty;
		}

		public static void SetString(string key, string value)
		{
			PlayerPrefs.values[key] = value;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine("[log] " + message);
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color)
		{
		}
	}

	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent(Type type)
		{
		}
	}
}
