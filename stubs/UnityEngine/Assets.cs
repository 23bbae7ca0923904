// Stand-ins for Unity's assets: Resources reads the Resources folder that ships with the game
// (text assets are read from their files; art, sound and prefabs are blank placeholders named
// after their path), PlayerPrefs is kept in a file, and sound plays silently.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = texture.name }; }
	}

	public class Texture2D : Object
	{
		public int width;
		public int height;
	}

	/// <summary>A text file of the Resources folder.</summary>
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float time;
		public float pitch = 1f;
		public bool loop;
		public float volume = 1f;
		public float spatialBlend;
		public float spread;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		bool playing;
		float started;

		/// <summary>From Play until the clip's length has passed (for ever when it loops), or Stop.</summary>
		public bool isPlaying { get { return playing && (loop || Time.time - started < clip.length); } }

		public void Play()
		{
			playing = clip != null;
			started = Time.time;
		}

		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	/// <summary>The look of the old immediate-mode GUI; blank here.</summary>
	public class GUISkin : Object { }

	public static class Resources
	{
		/// <summary>The setting UNITY_RESOURCES names the folder; by default the Resources folder beside the program.</summary>
		static string Root
		{
			get { return Environment.GetEnvironmentVariable("UNITY_RESOURCES") ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		/// <summary>The components on the root of each prefab, by path, which the host gives; other prefabs are empty objects.</summary>
		public static readonly Dictionary<string, Type[]> prefabs = new Dictionary<string, Type[]>();

		/// <summary>A text asset is read from its file, whatever its extension; null when there is none.</summary>
		static Object Placeholder(Type type, string path)
		{
			string name = Path.GetFileName(path);
			if (type == typeof(TextAsset))
			{
				string dir = Path.GetDirectoryName(Path.Combine(Root, path));
				string file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault() : null;
				return file == null ? null : new TextAsset { name = name, text = File.ReadAllText(file) };
			}
			if (type == typeof(GameObject) || type == typeof(Object))
				return new GameObject(name, false, prefabs.TryGetValue(path, out Type[] components) ? components : new Type[0]);
			Object asset = (Object)Activator.CreateInstance(type);
			asset.name = name;
			return asset;
		}

		public static T Load<T>(string path) where T : Object { return (T)Placeholder(typeof(T), path); }
		/// <summary>What the folder holds: a sound under Sounds, else a prefab.</summary>
		public static Object Load(string path) { return Placeholder(path.StartsWith("Sounds/") ? typeof(AudioClip) : typeof(GameObject), path); }
		public static Object Load(string path, Type systemTypeInstance) { return Placeholder(systemTypeInstance, path); }

		/// <summary>A sprite placeholder for each file in the folder.</summary>
		public static Object[] LoadAll(string path)
		{
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir))
				return new Object[0];
			return Directory.GetFiles(dir).OrderBy(f => f).Select(f => Placeholder(typeof(Sprite), Path.GetFileNameWithoutExtension(f))).ToArray();
		}
	}

	/// <summary>Kept in PlayerPrefs.json in Application.persistentDataPath, written on Save.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string[]> values;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		static Dictionary<string, string[]> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) : new Dictionary<string, string[]>();
				return values;
			}
		}

		internal static void Reload() { values = null; }

		static string Get(string key, string type)
		{
			return Values.TryGetValue(key, out string[] v) && v[0] == type ? v[1] : null;
		}

		public static int GetInt(string key, int defaultValue) { string v = Get(key, "int"); return v == null ? defaultValue : int.Parse(v); }
		public static void SetInt(string key, int value) { Values[key] = new[] { "int", value.ToString() }; }
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue) { return Get(key, "string") ?? defaultValue; }
		public static void SetString(string key, string value) { Values[key] = new[] { "string", value }; }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}
}
