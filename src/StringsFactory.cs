using System.Collections.Generic;
using UnityEngine;
using CsvHandler;

/// <summary>
/// The game's texts by key, read from the InputFiles/Strings table (key, text; header row first). A
/// text may hold {0}, {1}... for the arguments given with the key.
/// </summary>
public class StringsFactory : Singleton<StringsFactory>
{
	private Dictionary<string, string> strings;

	private void Load()
	{
		strings = new Dictionary<string, string>();
		TextAsset csvAsset = Resources.Load("InputFiles/Strings") as TextAsset;
		CsvAssetReader reader = new CsvAssetReader(csvAsset.text);
		CsvRow row = new CsvRow();
		bool header = true;
		while(reader.ReadRow(row))
		{
			if(header)
			{
				header = false;
				continue;
			}
			if(row.Count < 2 || string.IsNullOrEmpty(row[0].Trim()))
				continue;

			strings[row[0].Trim()] = row[1];
		}
	}

	/// <summary>
	/// The text for key, or an empty string when the table has none.
	/// </summary>
	public string GetString(string key, string[] args = null)
	{
		if(strings == null)
			Load();

		string text;
		if(key == null || !strings.TryGetValue(key, out text))
			return string.Empty;

		if(args != null)
			text = string.Format(text, args);
		return text;
	}
}
