// Stand-in for UnityEngine.Resources and TextAsset: text assets are the files under the repo's Resources/
// folder; prefabs and other assets are what the host registered (StandIn.Prefab, StandIn.Register); any other
// asset is a blank placeholder named after its path (an empty GameObject for a prefab).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
		internal static TextAsset FromFile(string file)
		{
			return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
		}
	}

	public static class Resources
	{
		const int PlaceholderSheetSize = 64;
		static readonly Dictionary<(string, Type), Object> placeholders = new Dictionary<(string, Type), Object>();
		static string folder;

		// The repo's Resources folder: GAME_RESOURCES if set, else the first Resources/ folder above the program.
		static string Folder()
		{
			if (folder != null) return folder;
			folder = Environment.GetEnvironmentVariable("GAME_RESOURCES");
			for (var d = new DirectoryInfo(AppContext.BaseDirectory); folder == null && d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "Resources"))) folder = Path.Combine(d.FullName, "Resources");
			return folder ??= "Resources";
		}

		static string TextFile(string path)
		{
			string dir = Path.Combine(Folder(), Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string n = Path.GetFileName(path);
			return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => Path.GetFileNameWithoutExtension(f) == n ? 0 : 1)
				.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), n, StringComparison.OrdinalIgnoreCase));
		}

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path) { return Load(path, null); }
		public static Object Load(string path, Type type)
		{
			Object registered = StandIn.Asset(path);
			if (registered != null && (type == null || type.IsInstanceOfType(registered))) return registered;
			if (registered is GameObject prefab && typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
			if (type == null || type == typeof(TextAsset) || type == typeof(Object))
			{
				string file = TextFile(path);
				if (file != null) return TextAsset.FromFile(file);
				if (type == typeof(TextAsset)) return null;
			}
			return Placeholder(path, type == null || type == typeof(Object) ? typeof(GameObject) : type);
		}

		static Object Placeholder(string path, Type type)
		{
			if (placeholders.TryGetValue((path, type), out Object o)) return o;
			string n = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(GameObject)) o = StandIn.Prefab(path, null);
			else if (typeof(Component).IsAssignableFrom(type)) o = StandIn.Prefab(path, go => go.AddComponent(type)).GetComponent(type);
			else { o = (Object)Activator.CreateInstance(type, true); o.name = n; }
			return placeholders[(path, type)] = o;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(TextAsset))
			{
				string dir = Path.Combine(Folder(), path);
				if (!Directory.Exists(dir)) return new T[0];
				return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => f).Select(f => (T)(Object)TextAsset.FromFile(f)).ToArray();
			}
			// A sprite sheet or folder of art that is not here: blank placeholders named as Unity names slices.
			string n = path.Substring(path.LastIndexOf('/') + 1);
			return Enumerable.Range(0, PlaceholderSheetSize).Select(i => Load<T>(path + "/" + n + "_" + i)).ToArray();
		}

		public static Object[] FindObjectsOfTypeAll(Type type) { return Object.FindObjectsOfType(type); }
	}
}
