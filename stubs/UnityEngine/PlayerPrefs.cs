// Stand-in for Unity's PlayerPrefs: typed values kept as JSON in PlayerPrefs.txt in Application.persistentDataPath,
// read on first use and written on every change, so a second start sees the first one's values.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Small saved settings by key; each value is stored with a type mark (s, i) before it.
	/// </summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> values;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		static string Get(string key, char type)
		{
			string v;
			return Values.TryGetValue(key, out v) && v[0] == type ? v.Substring(1) : null;
		}

		static void Set(string key, char type, string value)
		{
			Values[key] = type + value;
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}

		public static string GetString(string key)
		{
			return Get(key, 's') ?? "";
		}

		public static void SetString(string key, string value)
		{
			Set(key, 's', value);
		}

		public static int GetInt(string key, int defaultValue)
		{
			string v = Get(key, 'i');
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}

		public static void SetInt(string key, int value)
		{
			Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}
	}
}
