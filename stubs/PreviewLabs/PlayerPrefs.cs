// Stand-in for the PreviewLabs.PlayerPrefs script: a key-value store kept in a file under Application.persistentDataPath.

using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace PreviewLabs
{
	/// <summary>
	/// Keeps int, long, float, string and bool values by key. The file PlayerPrefs.txt under
	/// Application.persistentDataPath is read on first use and written only by Flush, one
	/// "key:type:value" line per key with '\', ':' and line breaks escaped. When
	/// persistentDataPath changes (a restart with another folder) the store is read again from
	/// the new folder, dropping anything not flushed.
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

			string path = FilePath();
			if (!File.Exists(path))
				return;

			foreach (string line in File.ReadAllLines(path))
			{
				string[] part = line.Split(':');
				if (part.Length != 3)
					continue;

				string key = Unescape(part[0]);
				string v = Unescape(part[2]);
				switch (part[1])
				{
					case "int": values[key] = int.Parse(v, CultureInfo.InvariantCulture); break;
					case "long": values[key] = long.Parse(v, CultureInfo.InvariantCulture); break;
					case "float": values[key] = float.Parse(v, CultureInfo.InvariantCulture); break;
					case "bool": values[key] = bool.Parse(v); break;
					case "string": values[key] = v; break;
				}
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
				string type;
				string v;
				if (kv.Value is int)
				{
					type = "int";
					v = ((int)kv.Value).ToString(CultureInfo.InvariantCulture);
				}
				else if (kv.Value is long)
				{
					type = "long";
					v = ((long)kv.Value).ToString(CultureInfo.InvariantCulture);
				}
				else if (kv.Value is float)
				{
					type = "float";
					v = ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture);
				}
				else if (kv.Value is bool)
				{
					type = "bool";
					v = kv.Value.ToString();
				}
				else
				{
					type = "string";
					v = (string)kv.Value;
				}
				sb.Append(Escape(kv.Key)).Append(':').Append(type).Append(':').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(FilePath(), sb.ToString());
		}

		public static bool HasKey(string key)
		{
			Load();
			return values.ContainsKey(key);
		}

		/// <summary>
		/// The int stored under key, or 0 when there is none or it is another type.
		/// </summary>
		public static int GetInt(string key)
		{
			Load();
			object v;
			if (values.TryGetValue(key, out v) && v is int)
				return (int)v;
			return 0;
		}

		public static long GetLong(string key)
		{
			Load();
			object v;
			if (values.TryGetValue(key, out v) && v is long)
				return (long)v;
			return 0;
		}

		public static float GetFloat(string key)
		{
			Load();
			object v;
			if (values.TryGetValue(key, out v) && v is float)
				return (float)v;
			return 0f;
		}

		public static bool GetBool(string key)
		{
			Load();
			object v;
			if (values.TryGetValue(key, out v) && v is bool)
				return (bool)v;
			return false;
		}

		/// <summary>
		/// The string stored under key, or default_value when there is none or it is another type.
		/// </summary>
		public static string GetString(string key, string default_value)
		{
			Load();
			object v;
			if (values.TryGetValue(key, out v) && v is string)
				return (string)v;
			return default_value;
		}

		public static void SetInt(string key, int v)
		{
			Load();
			values[key] = v;
		}

		public static void SetLong(string key, long v)
		{
			Load();
			values[key] = v;
		}

		public static void SetFloat(string key, float v)
		{
			Load();
			values[key] = v;
		}

		public static void SetBool(string key, bool v)
		{
			Load();
			values[key] = v;
		}

		public static void SetString(string key, string v)
		{
			Load();
			values[key] = v;
		}

		/// <summary>
		/// '\' becomes "\\", ':' becomes "\c", line breaks become "\n" and "\r", so a line holds
		/// exactly two bare colons.
		/// </summary>
		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace(":", "\\c").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; ++i)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					++i;
					switch (s[i])
					{
						case 'c': sb.Append(':'); break;
						case 'n': sb.Append('\n'); break;
						case 'r': sb.Append('\r'); break;
						default: sb.Append(s[i]); break;
					}
				}
				else
				{
					sb.Append(s[i]);
				}
			}
			return sb.ToString();
		}
	}
}
