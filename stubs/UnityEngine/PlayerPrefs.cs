// Stand-in for UnityEngine.PlayerPrefs: kept in a JSON file in the folder named by UNITY_PLAYERPREFS_DIR (a temp folder when unset).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string tempFolder, loadedFrom;
		static Dictionary<string, string> data = new Dictionary<string, string>();

		internal static string Folder
		{
			get
			{
				string d = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS_DIR");
				if (string.IsNullOrEmpty(d)) d = tempFolder ??= Directory.CreateTempSubdirectory("playerprefs").FullName;
				Directory.CreateDirectory(d);
				return d;
			}
		}
		static string FilePath { get { return Path.Combine(Folder, "playerprefs.json"); } }
		static Dictionary<string, string> Data
		{
			get
			{
				string f = FilePath;
				if (f != loadedFrom)
				{
					loadedFrom = f;
					data = File.Exists(f) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(f)) : new Dictionary<string, string>();
				}
				return data;
			}
		}
		/// <summary>
		/// Each set writes the whole file at once, unlike Unity, which keeps changes in memory
		/// until Save or quit.
		/// </summary>
		static void Set(string key, string value) { Data[key] = value; Save(); }
		static string Get(string key, char type) { return Data.TryGetValue(key, out string v) && v[0] == type ? v.Substring(2) : null; }

		/// <summary>
		/// This stub has no float setter or getter, unlike Unity's PlayerPrefs.
		/// </summary>
		public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s:" + value); }
		public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
		public static bool HasKey(string key) { return Data.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data)); }
	}
}
