/*
 * Loads the Sprites CSV once, when the singleton is built, and maps each row's trimmed first
 * column to its second; GetSprite returns null for null, empty or unknown names.
 */
using UnityEngine;
using System.Collections.Generic;

public class IconSpriteManager : Singleton<IconSpriteManager>
{
	TextAsset spriteCsv;
	Dictionary<string, string> spriteList;
	CsvHandler.CsvAssetReader csvReader;

	public IconSpriteManager()
	{
		spriteList = new Dictionary<string, string>();

		spriteCsv = Resources.Load<TextAsset>("InputFiles/Sprites");

		csvReader = new CsvHandler.CsvAssetReader(spriteCsv.text);
		ReadFile();	
	}

	void ReadFile()
	{
		CsvHandler.CsvRow row = new CsvHandler.CsvRow();
		while(csvReader.ReadRow(row))
		{
			if(row.Count == 0)
				continue;

			// Dictionary.Add throws on a repeated key, so each name may appear in only one row.
			spriteList.Add(row[0].Trim(), row[1].Trim());
		}
	}

	public string GetSprite(string name)
	{
		if(!string.IsNullOrEmpty(name) && spriteList.ContainsKey(name))
		{
			return spriteList[name];
		}

		return null;
	}
}
