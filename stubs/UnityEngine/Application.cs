// Stand-in for the Unity engine's Application, Time, Debug and PlayerPrefs. Scene loads go to the
// host (EngineHost.SceneLoader); PlayerPrefs live in the file EngineHost.PlayerPrefsPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		LinuxPlayer,
		IPhonePlayer
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		/// <summary>Saves the PlayerPrefs and sets EngineHost.QuitRequested; the host ends.</summary>
		public static void Quit()
		{
			PlayerPrefs.Save();
			EngineHost.QuitRequested = true;
		}

		/// <summary>At the end of the frame, the scene's objects are destroyed and the host builds the scene.</summary>
		public static void LoadLevel(string name)
		{
			EngineHost.smPendingLevel = name;
		}
	}

	public static class Time
	{
		internal static float smDeltaTime;

		/// <summary>Seconds of game time in this frame: the frame's length times timeScale.</summary>
		public static float deltaTime { get { return smDeltaTime; } }

		public static float timeScale = 1f;
	}

	public static class Debug
	{
		/// <summary>Written to the standard error stream, so the host's own output stays plain.</summary>
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
		}
	}

	public static class PlayerPrefs
	{
		/// <summary>The stored values, loaded from the file on first use.</summary>
		sealed class Store
		{
			public Dictionary<string, int> Int { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Float { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> String { get; set; } = new Dictionary<string, string>();
		}

		static Store smStore;

		internal static void Forget()
		{
			smStore = null;
		}

		static Store Values
		{
			get
			{
				if (smStore == null)
				{
					string path = EngineHost.PlayerPrefsPath;
					smStore = path != null && File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
				}
				return smStore;
			}
		}

		static void Remove(string key)
		{
			Values.Int.Remove(key);
			Values.Float.Remove(key);
			Values.String.Remove(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.Int.TryGetValue(key, out int v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Remove(key);
			Values.Int[key] = value;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return Values.Float.TryGetValue(key, out float v) ? v : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Remove(key);
			Values.Float[key] = value;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.String.TryGetValue(key, out string v) ? v : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Remove(key);
			Values.String[key] = value;
		}

		/// <summary>Writes every value to EngineHost.PlayerPrefsPath (with none set, they stay in memory).</summary>
		public static void Save()
		{
			string path = EngineHost.PlayerPrefsPath;
			if (path != null)
			{
				string dir = Path.GetDirectoryName(Path.GetFullPath(path));
				Directory.CreateDirectory(dir);
				File.WriteAllText(path, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
			}
		}
	}
}
