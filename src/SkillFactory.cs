using UnityEngine;
using CsvHandler;
using System.Globalization;
using System.Collections.Generic;

/// <summary>
/// Reads the Skills table (name, spriteName, effect, value, duration, cooldown) and hands out a new
/// PlayerSkill for a name, so no two heroes share skill state.
/// </summary>
public class SkillFactory : Singleton<SkillFactory>
{
	private Dictionary<string, PlayerSkill> skills;

	public void Init()
	{
		skills = new Dictionary<string, PlayerSkill>();
		TextAsset skillResource = Resources.Load("InputFiles/Skills") as TextAsset;
		CsvAssetReader reader = new CsvAssetReader(skillResource.text);
		CsvRow row = new CsvRow();

		bool isHeader = true;
		int rowIndex = 0;
		while (reader.ReadRow(row))
		{
			string fileRowIndexInfo = "InputFiles/Skills: Row " + rowIndex;
			rowIndex++;

			if (isHeader)
			{
				isHeader = false;
				continue;
			}
			if (row.Count == 0 || string.IsNullOrEmpty(row[0].Trim()))
			{
				continue;
			}
			PlayerSkill skill = new PlayerSkill();
			skill.name = reader.ReadColWithCheck(row[0], "name", fileRowIndexInfo);
			skill.spriteName = reader.ReadColWithCheck(row[1], "spriteName", fileRowIndexInfo);
			skill.effect = reader.ReadColWithCheck(row[2], "effect", fileRowIndexInfo);
			skill.value = float.Parse(reader.ReadColWithCheck(row[3], "value", fileRowIndexInfo), CultureInfo.InvariantCulture);
			skill.duration = float.Parse(reader.ReadColWithCheck(row[4], "duration", fileRowIndexInfo), CultureInfo.InvariantCulture);
			skill.cooldown = float.Parse(reader.ReadColWithCheck(row[5], "cooldown", fileRowIndexInfo), CultureInfo.InvariantCulture);
			skills[skill.name] = skill;
		}
		if (skills.Count == 0)
		{
			Debug.LogError("No data read for SkillFactory.Init! Please check the file 'InputFiles/Skills'.");
		}
	}

	/// <summary>
	/// A new skill built from the table row; null, with an error logged, for an unknown name.
	/// </summary>
	public PlayerSkill GetActiveSkill(string name)
	{
		PlayerSkill original;
		if (!skills.TryGetValue(name, out original))
		{
			Debug.LogError("Skill with the name \"" + name + "\" not found.");
			return null;
		}
		PlayerSkill skill = new PlayerSkill();
		skill.name = original.name;
		skill.spriteName = original.spriteName;
		skill.effect = original.effect;
		skill.value = original.value;
		skill.duration = original.duration;
		skill.cooldown = original.cooldown;
		return skill;
	}
}
