// Stand-in for the Unity engine: time, input, screen, logging, player prefs, application, resources and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static float now;
		internal static int frames;

		public static float deltaTime { get { return Engine.frameStep; } }
		public static float time { get { return now; } }
		/// <summary>
		/// Returns the simulated clock, unlike Unity, where this is wall-clock time unaffected by
		/// time scale.
		/// </summary>
		public static float realtimeSinceStartup { get { return now; } }
		public static int frameCount { get { return frames; } }
	}

	public static class Input
	{
		internal static HashSet<string> pressed = new HashSet<string>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();

		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0; }
		public static bool GetButtonDown(string buttonName) { return pressed.Contains(buttonName); }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1920 by 1080 whatever the window, unlike Unity, which reports the real screen
		/// size.
		/// </summary>
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		/// <summary>
		/// Draws nothing here, while Unity draws the ray in the scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static string GetString(string key, string defaultValue = "") { return prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		/// <summary>
		/// Writes nothing to disk here, so prefs last only as long as the process, unlike Unity.
		/// </summary>
		public static void Save() { }
	}

	public static class Application
	{
		internal static string levelName = "";
		internal static int level;

		public static string loadedLevelName { get { return levelName; } }
		public static int loadedLevel { get { return level; } }

		public static void LoadLevel(string name) { Engine.QueueLoad(Engine.SceneIndex(name), name, false); }
		public static void LoadLevel(int index) { Engine.QueueLoad(index, "#" + index, false); }
		public static void LoadLevelAdditive(string name) { Engine.QueueLoad(Engine.SceneIndex(name), name, true); }
		public static void Quit() { Engine.quit = true; }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			if (cache.TryGetValue(path, out Object o))
				return o;
			string file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (File.Exists(file + ".json"))
				o = Engine.LoadPrefab(File.ReadAllText(file + ".json"));
			else if (File.Exists(file + ".txt"))
				o = new TextAsset { name = System.IO.Path.GetFileName(path), text = File.ReadAllText(file + ".txt") };
			if (o != null)
				cache[path] = o;
			return o;
		}
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float until;
		internal int frame;
		internal bool done;

		internal bool Ready()
		{
			if (wait is Coroutine c)
				return c.done;
			return Time.frameCount >= frame && (!(wait is WaitForSeconds) || Time.time >= until - 1e-4f);
		}

		// Runs until the next yield that waits; nested enumerators run inline.
		internal void Run()
		{
			while (stack.Count > 0)
			{
				bool more;
				try
				{
					more = stack.Peek().MoveNext();
				}
				catch (Exception e)
				{
					Engine.Report(e);
					stack.Clear();
					break;
				}
				if (!more)
				{
					stack.Pop();
					continue;
				}
				object y = stack.Peek().Current;
				if (y is IEnumerator e2)
				{
					stack.Push(e2);
					continue;
				}
				wait = y;
				if (y is WaitForSeconds w)
					until = Time.time + w.seconds;
				frame = Time.frameCount + 1;
				return;
			}
			done = true;
		}
	}
}
