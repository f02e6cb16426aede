// Stand-in for the Unity engine's Resources and asset types: text files under
// EngineHost.ResourcesRoot, prefabs the host registered, and blank textures and sounds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public sealed class Texture2D : Texture
	{
	}

	public sealed class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> smCache = new Dictionary<string, Object>();

		static readonly string[] smAudioWords = { "sound", "audio", "music", "sfx" };

		/// <summary>
		/// A registered prefab, else a text file at the path (any extension) as a TextAsset, else null
		/// under Prefabs/, else a blank placeholder named after the last path part: an AudioClip when
		/// a part of the path names sound (sound, audio, music, sfx), otherwise a Texture2D.
		/// </summary>
		public static Object Load(string path)
		{
			Object found = LoadAsset(path);
			if (found != null || path.StartsWith("Prefabs/"))
			{
				return found;
			}
			bool audio = path.Split('/').Any(p => smAudioWords.Any(w => p.ToLowerInvariant().Contains(w)));
			return audio ? Blank<AudioClip>(path) : Blank<Texture2D>(path);
		}

		/// <summary>As Load(path), but of a type: AudioClip and texture types always give a placeholder.</summary>
		public static Object Load(string path, Type type)
		{
			Object found = LoadAsset(path);
			if (found != null && type.IsInstanceOfType(found))
			{
				return found;
			}
			if (type == typeof(AudioClip))
			{
				return Blank<AudioClip>(path);
			}
			if (typeof(Texture).IsAssignableFrom(type))
			{
				return Blank<Texture2D>(path);
			}
			return null;
		}

		/// <summary>The stand-in's placeholders are not held in memory, so there is nothing to free.</summary>
		public static void UnloadAsset(Object assetToUnload)
		{
		}

		static Object LoadAsset(string path)
		{
			if (EngineHost.smPrefabs.TryGetValue(path, out GameObject prefab) && prefab != null)
			{
				return prefab;
			}
			if (smCache.TryGetValue("text:" + path, out Object cached))
			{
				return cached;
			}
			string file = Path.Combine(EngineHost.ResourcesRoot, path);
			string dir = Path.GetDirectoryName(file);
			if (!Directory.Exists(dir))
			{
				return null;
			}
			string match = Directory.GetFiles(dir, Path.GetFileName(file) + ".*").OrderBy(f => f).FirstOrDefault();
			if (match == null)
			{
				return null;
			}
			TextAsset asset = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(match) };
			smCache["text:" + path] = asset;
			return asset;
		}

		static T Blank<T>(string path) where T : Object, new()
		{
			string key = typeof(T).Name + ":" + path;
			if (!smCache.TryGetValue(key, out Object blank))
			{
				blank = new T { name = path.Substring(path.LastIndexOf('/') + 1) };
				smCache[key] = blank;
			}
			return (T)blank;
		}
	}
}
