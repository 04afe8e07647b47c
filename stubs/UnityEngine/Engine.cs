// Stand-in for the Unity engine (not Unity itself): the player loop at a fixed 60 frames a second of
// game time, scene loading, time, player prefs and the log. Engine is the host's side of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> roots = new();
		static readonly HashSet<MonoBehaviour> started = new();
		static readonly List<(Object target, float time)> destroys = new();
		static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new();
		static Action[] scenes;
		static (int index, AsyncOperation operation)? loading;
		static double fixedTime;
		internal static float time;
		/// <summary>Set by Application.Quit: the run ends.</summary>
		public static bool quit;

		/// <summary>Starts a new run with the build's scenes (index to the code that sets the scene up) at scene 0.</summary>
		public static void Start(params Action[] buildScenes)
		{
			Debug.log?.Dispose();
			Debug.log = new StreamWriter("Player.log") { AutoFlush = true };
			scenes = buildScenes;
			PlayerPrefs.values.Clear();
			(Time.timeScale, fixedTime, time, quit) = (1, 0, 0, false);
			Load(0, null);
			EndFrame();
		}

		/// <summary>Keeps an object out of the scene as a prefab: no Find and no loop sees it, only its clones.</summary>
		public static void Prefab(GameObject prefab) => roots.Remove(prefab);

		/// <summary>The scene's objects in hierarchy order.</summary>
		public static IEnumerable<GameObject> Objects() => roots.ToList().SelectMany(r => r.transform.Tree()).Select(t => t.gameObject);

		public static void Frame()
		{
			Time.deltaTime = Time.timeScale / 60f;
			fixedTime += Time.deltaTime;
			while (Time.timeScale > 0 && fixedTime >= Time.fixedDeltaTime - 1e-6)
			{
				fixedTime -= Time.fixedDeltaTime;
				var frameDelta = Time.deltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Send("FixedUpdate");
				Physics.Step();
				Time.deltaTime = frameDelta;
			}
			Send("Update");
			foreach (var c in coroutines.ToList())
				if (!c.owner || !(c.routine.Current is AsyncOperation { isDone: false } || Step(c.routine)))
					coroutines.Remove(c);
			Send("LateUpdate");
			time += Time.deltaTime;
			EndFrame();
		}

		static void EndFrame()
		{
			foreach (var d in destroys.Where(d => d.time <= time).ToList())
			{
				destroys.Remove(d);
				Remove(d.target);
			}
			if (loading is not (int index, var operation))
				return;
			loading = null;
			foreach (var root in roots.ToList())
				Remove(root);
			coroutines.Clear();
			started.Clear();
			Application.loadedLevel = index;
			scenes[index]();
			if (operation != null)
				operation.isDone = true;
		}

		internal static void Load(int index, AsyncOperation operation) => loading = (index, operation);
		internal static void Destroy(Object target, float delay) => destroys.Add((target, time + delay));

		static void Remove(Object target)
		{
			if (target is GameObject g && !g.destroyed)
			{
				foreach (var child in g.transform.children.ToList())
					Remove(child.gameObject);
				g.components.ForEach(c => c.destroyed = true);
				g.destroyed = true;
				if (g.transform.parent)
					g.transform.parent.children.Remove(g.transform);
				else
					roots.Remove(g);
			}
			else if (target is Component c)
			{
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
		}

		static List<MonoBehaviour> Running() => Objects().Where(g => g.activeInHierarchy)
			.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

		static void Send(string message)
		{
			Running().ForEach(Wake);
			foreach (var b in Running())
				if (b.enabled && b.gameObject.activeInHierarchy)
				{
					Wake(b);
					Call(b, message);
				}
		}

		/// <summary>Sends a physics message to the enabled scripts of an active object.</summary>
		internal static void Send(GameObject target, string message, object argument)
		{
			foreach (var b in target.components.OfType<MonoBehaviour>().Where(b => b.enabled && target.activeInHierarchy).ToList())
			{
				Wake(b);
				Call(b, message, argument);
			}
		}

		static void Wake(MonoBehaviour b)
		{
			if (started.Add(b))
				Call(b, "Start");
		}

		static void Call(MonoBehaviour b, string message, params object[] arguments)
		{
			var key = (b.GetType(), message);
			if (!messages.TryGetValue(key, out var method))
				messages[key] = method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			Guard(() => method?.Invoke(b, method.GetParameters().Length == 0 ? null : arguments));
		}

		/// <summary>Logs a script's exception, as Unity does, and goes on.</summary>
		internal static void Guard(Action action)
		{
			try { action(); }
			catch (Exception e) { Debug.Log((e as TargetInvocationException)?.InnerException ?? e); }
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (Step(routine))
				coroutines.Add((owner, routine));
		}

		static bool Step(IEnumerator routine)
		{
			var more = false;
			Guard(() => more = routine.MoveNext());
			return more;
		}
	}

	public static class Time
	{
		/// <summary>Scaled; fixedDeltaTime inside FixedUpdate.</summary>
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		/// <summary>Kept across scene loads.</summary>
		public static float timeScale = 1;
	}

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		/// <summary>At the end of the frame the scene's objects are destroyed and the scene is set up.</summary>
		public static void LoadLevel(int index) => Engine.Load(index, null);

		public static AsyncOperation LoadLevelAsync(int index)
		{
			var operation = new AsyncOperation();
			Engine.Load(index, operation);
			return operation;
		}

		public static void Quit() => Engine.quit = true;
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, int> values = new();
		public static int GetInt(string key) => values.GetValueOrDefault(key);
		public static void SetInt(string key, int value) => values[key] = value;
	}

	/// <summary>Logs to Player.log in the working folder; there is no renderer, so nothing is drawn.</summary>
	public static class Debug
	{
		internal static StreamWriter log;
		public static void Log(object message) => log?.WriteLine(message);
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 direction, Color color) { }
	}

	public static class Gizmos
	{
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
