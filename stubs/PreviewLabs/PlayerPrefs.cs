// Stand-in for the PreviewLabs.PlayerPrefs script: a key-value store kept in a file under Application.persistentDataPath.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace PreviewLabs
{
	/// <summary>
	/// Keeps int, long, float, string and bool values by key. The file PlayerPrefs.txt under
	/// Application.persistentDataPath is read on first use and written only by Flush, one
	/// "type key value" line per key (key and value URL-escaped). When persistentDataPath changes
	/// (a restart with another folder) the store is read again from the new folder, dropping
	/// anything not flushed.
	/// </summary>
	public static class PlayerPrefs
	{
		public const string FILE_NAME = "PlayerPrefs.txt";

		static Dictionary<string, object> values = new Dictionary<string, object>();
		static string loaded_path = null;

		static string FilePath()
		{
			return Path.Combine(UnityEngine.Application.persistentDataPath, FILE_NAME);
		}

		static void Load()
		{
			if (loaded_path == UnityEngine.Application.persistentDataPath)
				return;
			loaded_path = UnityEngine.Application.persistentDataPath;
			values.Clear();

			if (!File.Exists(FilePath()))
				return;
			foreach (string line in File.ReadAllLines(FilePath()))
			{
				string[] part = line.Split(' ');
				if (part.Length == 3)
					values[Uri.UnescapeDataString(part[1])] = Convert.ChangeType(Uri.UnescapeDataString(part[2]), Type.GetType(part[0]), CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// Writes every key to the file, replacing what it held.
		/// </summary>
		public static void Flush()
		{
			Load();
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in values)
			{
				string v = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(kv.Value.GetType().FullName).Append(' ').Append(Uri.EscapeDataString(kv.Key)).Append(' ').Append(Uri.EscapeDataString(v)).Append('\n');
			}
			File.WriteAllText(FilePath(), sb.ToString());
		}

		/// <summary>
		/// The value stored under key, or default_value when there is none or it is another type.
		/// </summary>
		static T Get<T>(string key, T default_value)
		{
			Load();
			object v;
			return values.TryGetValue(key, out v) && v is T ? (T)v : default_value;
		}

		static void Set(string key, object v)
		{
			Load();
			values[key] = v;
		}

		public static bool HasKey(string key)
		{
			Load();
			return values.ContainsKey(key);
		}

		public static int GetInt(string key) { return Get(key, 0); }
		public static long GetLong(string key) { return Get(key, 0L); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static bool GetBool(string key) { return Get(key, false); }
		public static string GetString(string key, string default_value) { return Get(key, default_value); }

		public static void SetInt(string key, int v) { Set(key, v); }
		public static void SetLong(string key, long v) { Set(key, v); }
		public static void SetFloat(string key, float v) { Set(key, v); }
		public static void SetBool(string key, bool v) { Set(key, v); }
		public static void SetString(string key, string v) { Set(key, v); }
	}
}
