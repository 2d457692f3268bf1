// Stand-in for the Unity player that runs the game, not part of Unity's API: scenes, the frame loop
// with its script messages, input from typed lines, and a screen of text.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class Engine
	{
		internal const float frameSeconds = 0.02f;
		internal static readonly List<Transform> roots = new List<Transform>();
		internal static readonly List<string> names = new List<string>();
		private static readonly List<Action> builders = new List<Action>();
		internal static readonly List<GameObject> doomed = new List<GameObject>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static KeyCode key;
		internal static int level = -1;
		internal static bool quit;
		private static string click;
		private static string typed;
		private static readonly List<string> screen = new List<string>();
		private static string shown;
		private static Stopwatch clock;
		private static long next;

		public static void Register(string name, Action build)
		{
			Engine.names.Add(name);
			Engine.builders.Add(build);
		}

		// Builds scene 'index' in place of the current one.
		public static void Load(int index)
		{
			Engine.roots.Clear();
			Engine.level = -1;
			Engine.quit = false;
			Engine.typed = null;
			Engine.axes.Clear();
			Engine.builders[index]();
			Console.WriteLine("[scene] " + Engine.names[index]);
		}

		// Keeps a template out of the scene, as Unity keeps a prefab among the assets.
		public static GameObject Prefab(GameObject template)
		{
			Engine.roots.Remove(template.transform);
			return template;
		}

		// Runs the frames at 50 a second, applying one typed line a frame, until the game quits.
		public static void Run(TextReader input)
		{
			ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
			Thread reader = new Thread(() =>
			{
				for (string line = input.ReadLine(); line != null; line = input.ReadLine())
				{
					lines.Enqueue(line);
				}
				lines.Enqueue("quit");
			});
			reader.IsBackground = true;
			reader.Start();
			Engine.clock = Stopwatch.StartNew();
			while (Engine.quit == false)
			{
				string line;
				try
				{
					Engine.Play(lines.TryDequeue(out line) ? line : string.Empty);
				}
				catch (Exception ex)
				{
					Console.WriteLine("[input] " + ex.Message);
				}
			}
		}

		// Applies one input line, then runs its frames: one, or as many as a 'wait' takes.
		public static void Play(string line)
		{
			string[] words = line.Trim().Split(' ');
			string rest = line.Trim().Substring(words[0].Length).Trim();
			int frames = 1;
			switch (words[0])
			{
				case "click":
					Engine.click = rest;
					break;
				case "type":
					Engine.typed = rest;
					break;
				case "key":
					Engine.key = Enum.Parse<KeyCode>(rest);
					break;
				case "mouse":
					Engine.axes["Mouse X"] = float.Parse(words[1]);
					Engine.axes["Mouse Y"] = float.Parse(words[2]);
					break;
				case "move":
					Engine.axes["Horizontal"] = float.Parse(words[1]);
					Engine.axes["Vertical"] = float.Parse(words[2]);
					break;
				case "wait":
					frames = (int)(float.Parse(rest) / Engine.frameSeconds);
					break;
				case "scene":
					Engine.PrintScene();
					break;
				case "quit":
					Engine.quit = true;
					break;
			}
			for (int n = 0; n < frames; n++)
			{
				Engine.Frame();
				if (Engine.quit == true)
				{
					break;
				}
			}
		}

		private static void Frame()
		{
			List<MonoBehaviour> scripts = new List<MonoBehaviour>();
			foreach (GameObject obj in Engine.Active())
			{
				foreach (Component component in obj.components)
				{
					if (component is MonoBehaviour)
					{
						scripts.Add((MonoBehaviour)component);
					}
				}
			}
			foreach (MonoBehaviour script in scripts)
			{
				// Awake and OnEnable run here, at the start of the first frame that finds the
				// script on an active object, whereas Unity runs Awake when the scene loads or the
				// object is instantiated.
				if (script.awoken == false)
				{
					script.awoken = true;
					Engine.Send(script, "Awake");
					if (script.enabled == true)
					{
						Engine.Send(script, "OnEnable");
					}
				}
			}
			// FixedUpdate runs exactly once per frame here; Unity runs it zero or more times per
			// frame to keep its own fixed time step.
			Engine.Call(scripts, "FixedUpdate");
			Engine.Call(scripts, "Update");
			Event.current.keyCode = Engine.key;
			Event.current.type = Engine.key == KeyCode.None ? EventType.Repaint : EventType.KeyDown;
			// OnGUI gets one call per frame with a single KeyDown or Repaint event; Unity calls
			// OnGUI several times a frame, once per event such as Layout and Repaint.
			Engine.Call(scripts, "OnGUI");
			if (Engine.quit == true)
			{
				foreach (MonoBehaviour script in scripts)
				{
					Engine.Send(script, "OnApplicationQuit");
				}
				Engine.roots.Clear();
			}
			foreach (GameObject obj in Engine.doomed)
			{
				(obj.transform.parent == null ? Engine.roots : obj.transform.parent.children).Remove(obj.transform);
				Engine.Doom(obj.transform);
			}
			Engine.doomed.Clear();
			string text = string.Join(Environment.NewLine, Engine.screen);
			if (text != Engine.shown)
			{
				Console.WriteLine("----" + Environment.NewLine + text);
				Engine.shown = text;
			}
			Engine.screen.Clear();
			Engine.click = null;
			Engine.key = KeyCode.None;
			Engine.axes.Remove("Mouse X");
			Engine.axes.Remove("Mouse Y");
			if (Engine.level >= 0)
			{
				Engine.Load(Engine.level);
			}
			if (Engine.clock != null)
			{
				Engine.next += 20;
				Thread.Sleep((int)Math.Max(0, Engine.next - Engine.clock.ElapsedMilliseconds));
			}
		}

		private static void Call(List<MonoBehaviour> scripts, string message)
		{
			foreach (MonoBehaviour script in scripts)
			{
				if (script.enabled == true && Engine.IsActive(script.gameObject))
				{
					if (script.started == false)
					{
						script.started = true;
						Engine.Send(script, "Start");
					}
					Engine.Send(script, message);
				}
			}
		}

		// Calls a script's message by name; what it throws is logged, as Unity logs it.
		internal static void Send(Component script, string message, params object[] args)
		{
			MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				if (method != null)
				{
					method.Invoke(script, args);
				}
			}
			catch (TargetInvocationException ex)
			{
				Console.WriteLine("[exception] " + ex.InnerException);
			}
		}

		private static bool IsActive(GameObject obj)
		{
			return obj.active == true && obj.destroyed == false && (obj.transform.parent == null || Engine.IsActive(obj.transform.parent.gameObject));
		}

		internal static List<GameObject> Active()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (Transform root in Engine.roots.ToArray())
			{
				Engine.Walk(root, list);
			}
			return list;
		}

		private static void Walk(Transform node, List<GameObject> list)
		{
			if (node.gameObject.active == true)
			{
				list.Add(node.gameObject);
				foreach (Transform child in node.children)
				{
					Engine.Walk(child, list);
				}
			}
		}

		private static void Doom(Transform node)
		{
			node.gameObject.destroyed = true;
			node.gameObject.components.ForEach(component => component.destroyed = true);
			node.children.ForEach(Engine.Doom);
		}

		// Copies a template's hierarchy; references inside it are pointed at their copies.
		internal static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(original.name);
			copy.layer = original.layer;
			copy.active = original.active;
			copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localEulerAngles = original.transform.localEulerAngles;
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach (Component component in original.components)
			{
				if ((component is Transform) == false)
				{
					Component clone = (Component)component.Clone();
					copy.components.Add(clone);
					map[component] = clone;
				}
			}
			foreach (Transform child in original.transform.children)
			{
				Engine.Copy(child.gameObject, copy.transform, map);
			}
			if (parent == null)
			{
				foreach (Object clone in map.Values)
				{
					for (Type type = clone.GetType(); type != typeof(Object) && (clone is Transform) == false; type = type.BaseType)
					{
						foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						{
							Object value = field.GetValue(clone) as Object;
							if (value != null && map.ContainsKey(value))
							{
								field.SetValue(clone, map[value]);
							}
						}
					}
				}
			}
			return copy;
		}

		internal static void Show(string control, string text)
		{
			Engine.screen.Add("[" + control + "] " + string.Join(" ", text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)));
		}

		internal static bool Click(string text)
		{
			if (Engine.click != text)
			{
				return false;
			}
			Engine.click = null;
			return true;
		}

		internal static string Field(string text, int maxLength)
		{
			if (Engine.typed != null)
			{
				text = Engine.typed.Length > maxLength ? Engine.typed.Substring(0, maxLength) : Engine.typed;
				Engine.typed = null;
			}
			Engine.Show("field", text);
			return text;
		}

		// Lists the active objects with their distance and bearing from the main camera.
		private static void PrintScene()
		{
			Camera camera = Camera.main;
			Vector3 eye = camera ? camera.transform.position : Vector3.zero;
			float yaw = camera ? camera.transform.angles.y : 0f;
			foreach (GameObject obj in Engine.Active())
			{
				Vector3 v = obj.transform.position - eye;
				double bearing = Math.IEEERemainder(Math.Atan2(v.x, v.z) * 180.0 / Math.PI - yaw, 360.0);
				string line = "[object] " + obj.name + " layer " + obj.layer + ", " + v.magnitude.ToString("0.0") + " m at " + bearing.ToString("0") + " deg:";
				foreach (Component component in obj.components)
				{
					if (component is Behaviour)
					{
						line += " " + component.GetType().Name + (((Behaviour)component).enabled ? " on" : " off");
					}
					else if (component is Transform == false)
					{
						line += " " + component.GetType().Name + (component is Light ? " " + ((Light)component).shadows : string.Empty);
					}
				}
				Console.WriteLine(line);
			}
		}
	}
}
