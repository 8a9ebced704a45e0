// Stand-in for UnityEngine.PlayerPrefs: typed keys kept in playerprefs.json under Application.persistentDataPath,
// read on first use (again when that folder changes) and written on every change and on Save.
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			WriteIndented = true,
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
			NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
		};
		static Store store;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Store Prefs()
		{
			string path = FilePath;
			if (store == null || path != loadedFrom)
			{
				store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path), options) : new Store();
				loadedFrom = path;
			}
			return store;
		}

		static void Write()
		{
			File.WriteAllText(loadedFrom, JsonSerializer.Serialize(store, options));
		}

		/// <summary>
		/// Writes the file at once on every change, whereas Unity keeps changes in memory until
		/// Save or the application quits.
		/// </summary>
		static void Set<T>(Dictionary<string, T> into, string key, T value)
		{
			Store s = Prefs();
			s.ints.Remove(key);
			s.floats.Remove(key);
			s.strings.Remove(key);
			into[key] = value;
			Write();
		}

		public static int GetInt(string key, int defaultValue = 0) { return Prefs().ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Prefs().floats.TryGetValue(key, out float v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Prefs().strings.TryGetValue(key, out string v) ? v : defaultValue; }

		public static void SetInt(string key, int value) { Set(Prefs().ints, key, value); }
		public static void SetFloat(string key, float value) { Set(Prefs().floats, key, value); }
		public static void SetString(string key, string value) { Set(Prefs().strings, key, value ?? ""); }

		public static void DeleteKey(string key)
		{
			Store s = Prefs();
			if (s.ints.Remove(key) | s.floats.Remove(key) | s.strings.Remove(key)) Write();
		}

		public static void Save() { Prefs(); Write(); }
	}
}
