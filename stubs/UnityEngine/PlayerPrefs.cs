// Stand-in for Unity's PlayerPrefs: kept in a plain text file (UnityHost.PlayerPrefsPath), read on first
// use and written by Save (and on quit). One entry a line: "<type> <key>\t<value>", type i, f or s;
// in keys and strings \ \t \n are written as \\ \t \n.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> s_values;

		static Dictionary<string, object> values {
			get {
				if (s_values == null) {
					s_values = new Dictionary<string, object>();
					if (File.Exists(UnityHost.PlayerPrefsPath))
						foreach (string line in File.ReadAllLines(UnityHost.PlayerPrefsPath)) {
							int tab = line.IndexOf('\t');
							if (line.Length < 3 || tab < 0)
								continue;
							string key = unescape(line.Substring(2, tab - 2)), v = line.Substring(tab + 1);
							if (line[0] == 'i')
								s_values[key] = int.Parse(v, CultureInfo.InvariantCulture);
							else if (line[0] == 'f')
								s_values[key] = float.Parse(v, CultureInfo.InvariantCulture);
							else
								s_values[key] = unescape(v);
						}
				}
				return s_values;
			}
		}

		static string escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

		static string unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] == '\\' && i + 1 < s.Length) {
					char c = s[++i];
					b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c);
				} else
					b.Append(s[i]);
			}
			return b.ToString();
		}

		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key)
		{
			object v;
			return values.TryGetValue(key, out v) && v is float ? (float)v : 0f;
		}

		public static string GetString(string key)
		{
			object v;
			return values.TryGetValue(key, out v) && v is string ? (string)v : "";
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }

		public static void Save()
		{
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, object> e in values) {
				string type = e.Value is int ? "i" : e.Value is float ? "f" : "s";
				string v = e.Value is float ? ((float)e.Value).ToString("R", CultureInfo.InvariantCulture)
					: e.Value is int ? ((int)e.Value).ToString(CultureInfo.InvariantCulture) : escape((string)e.Value);
				b.Append(type).Append(' ').Append(escape(e.Key)).Append('\t').Append(v).Append('\n');
			}
			File.WriteAllText(UnityHost.PlayerPrefsPath, b.ToString());
		}
	}
}
