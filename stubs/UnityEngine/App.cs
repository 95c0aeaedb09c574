// Stand-in for Unity's Time, Application, AsyncOperation, PlayerPrefs, Resources, Debug and Random (UnityEngine): simulated time, scene changes through the Engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>Simulated: the host steps frames (Engine.Step) and nothing waits for the clock.</summary>
	public static class Time
	{
		public static float deltaTime;
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
	}

	public static class Application
	{
		public static string loadedLevelName { get { return Engine.loadedScene; } }

		/// <summary>The scene changes at the end of the frame; an unknown name logs an error and nothing changes.</summary>
		public static void LoadLevel(string name)
		{
			if (!Engine.sceneBuilders.ContainsKey(name ?? ""))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Engine.pendingLoad = name;
		}

		/// <summary>Progress rises over three frames (0.3, 0.6, 0.9), then the scene loads and isDone is true.
		/// An unknown name logs an error and gives null.</summary>
		public static AsyncOperation LoadLevelAsync(string name)
		{
			if (!Engine.sceneBuilders.ContainsKey(name ?? ""))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			op.sceneName = name;
			Engine.pendingAsync = op;
			return op;
		}

		public static void Quit()
		{
			Engine.quit = true;
		}
	}

	public class AsyncOperation
	{
		internal string sceneName;
		internal int frames;

		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
	}

	/// <summary>Saved values, kept in the file at FilePath (host-facing; null keeps them in memory only).
	/// Every Set and DeleteAll writes the file at once. Unset keys read as 0.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string filePath;

		/// <summary>Host-facing: setting it loads the values stored in that file (none if it does not exist).</summary>
		public static string FilePath
		{
			get { return filePath; }
			set
			{
				filePath = value;
				values.Clear();
				if (filePath == null || !File.Exists(filePath))
					return;
				foreach (string line in File.ReadAllLines(filePath))
				{
					// line: kind TAB key TAB value, kind "i" (int) or "f" (float)
					string[] parts = line.Split('\t');
					if (parts.Length != 3)
						continue;
					if (parts[0] == "i")
						values[parts[1]] = int.Parse(parts[2], CultureInfo.InvariantCulture);
					else if (parts[0] == "f")
						values[parts[1]] = float.Parse(parts[2], CultureInfo.InvariantCulture);
				}
			}
		}

		public static int GetInt(string key)
		{
			object v;
			return values.TryGetValue(key, out v) && v is int ? (int)v : 0;
		}

		public static float GetFloat(string key)
		{
			object v;
			return values.TryGetValue(key, out v) && v is float ? (float)v : 0;
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
			Save();
		}

		public static void SetFloat(string key, float value)
		{
			values[key] = value;
			Save();
		}

		public static void DeleteAll()
		{
			values.Clear();
			Save();
		}

		static void Save()
		{
			if (filePath == null)
				return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in values)
			{
				if (kv.Value is int)
					sb.Append("i\t").Append(kv.Key).Append('\t').Append(((int)kv.Value).ToString(CultureInfo.InvariantCulture)).Append('\n');
				else
					sb.Append("f\t").Append(kv.Key).Append('\t').Append(((float)kv.Value).ToString("R", CultureInfo.InvariantCulture)).Append('\n');
			}
			File.WriteAllText(filePath, sb.ToString());
		}
	}

	public static class Resources
	{
		/// <summary>The prefab the host registered under that path (an object outside the scene, for Instantiate), else null.</summary>
		public static Object Load(string path)
		{
			if (path == null || !Engine.prefabBuilders.ContainsKey(path))
				return null;
			GameObject prefab;
			if (!Engine.prefabObjects.TryGetValue(path, out prefab))
			{
				prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1), path);
				Engine.prefabObjects[path] = prefab;
			}
			return prefab;
		}
	}

	/// <summary>Log lines go to the file at LogFile (host-facing; null drops them), never to the screen.</summary>
	public static class Debug
	{
		static string logFile;
		static StreamWriter writer;

		public static string LogFile
		{
			get { return logFile; }
			set
			{
				if (writer != null)
					writer.Dispose();
				writer = null;
				logFile = value;
				if (logFile != null)
				{
					FileStream fs = new FileStream(logFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
					writer = new StreamWriter(fs);
					writer.AutoFlush = true;
				}
			}
		}

		public static void Log(object message)
		{
			if (writer != null)
				writer.WriteLine(message == null ? "Null" : message.ToString());
		}

		public static void LogError(object message)
		{
			Log("Error: " + message);
		}
	}

	public static class Random
	{
		static System.Random generator = new System.Random();

		/// <summary>Host-facing: fixes the sequence.</summary>
		public static void InitState(int seed)
		{
			generator = new System.Random(seed);
		}

		/// <summary>An int in [min, max); min when max &lt;= min.</summary>
		public static int Range(int min, int max)
		{
			return max <= min ? min : generator.Next(min, max);
		}
	}
}
