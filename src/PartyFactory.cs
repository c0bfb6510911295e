/*
 * Loads hero templates from the PartyMembers CSV resource, caches one skeleton asset per animation
 * name and hands out fresh hero copies. Init must run before any lookup, since it builds the
 * summon groups and fills members and skeletons. GetRandomPartyMember and SummonByGroup only pick
 * a name and pass it to GetPartyMember, so callers always get a copy rather than a stored
 * template.
 */
using UnityEngine;
using CsvHandler;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;

public class PartyFactory : Singleton<PartyFactory>
{

	public List<PartyMember> members;
	public Dictionary<string, SkeletonDataAsset> skeletons;
	public Dictionary<string,List<string>> summonGroups;

	public void Init()
	{
		InitSummonGroup();
		
		skeletons = new Dictionary<string, SkeletonDataAsset>();
		members = new List<PartyMember>();
		TextAsset partyMemberResource = Resources.Load("InputFiles/PartyMembers") as TextAsset;
		CsvAssetReader reader = new CsvAssetReader(partyMemberResource.text);
		CsvRow row = new CsvRow();

		bool isHeader = true;
		bool isWithValue = false;

		int rowIndex = 0;
		while (reader.ReadRow(row))
		{
			// The label uses the index before it is incremented, so the header counts as Row 0 and
			// the first data row as Row 1.
			string fileRowIndexInfo = "InputFiles/PartyMembers: Row " + rowIndex;
			rowIndex++;

			if (isHeader)
			{
				// don't read the header row, which is just a column description
				isHeader = false;
				continue;
			}
			if (row.Count == 0 || string.IsNullOrEmpty(row[0].Trim()))
			{
				// empty row
				continue;
			}
			// Columns 0 to 13 are fixed in this order, and numbers are parsed with the invariant
			// culture so a decimal point reads the same on any device locale.
			PartyMember member = new PartyMember(reader.ReadColWithCheck(row[0], "name", fileRowIndexInfo));
			member.description = reader.ReadColWithCheck(row[1], "description", fileRowIndexInfo);
			member.spineAnim = reader.ReadColWithCheck(row[2], "spineAnim", fileRowIndexInfo);
			member.icon = reader.ReadColWithCheck(row[3], "icon", fileRowIndexInfo);
			member.skin = reader.ReadColWithCheck(row[4], "skin", fileRowIndexInfo);
			member.activeSkill = SkillFactory.Instance.GetActiveSkill(reader.ReadColWithCheck(row[5], "skill", fileRowIndexInfo));
			member.level = int.Parse(reader.ReadColWithCheck(row[6], "level", fileRowIndexInfo));
            member.maxLevel = int.Parse(reader.ReadColWithCheck(row[7], "maxLevel", fileRowIndexInfo));
			member.baseBoostExp = float.Parse(reader.ReadColWithCheck(row[8], "baseBoost", fileRowIndexInfo), CultureInfo.InvariantCulture);
			member.baseHp = float.Parse(reader.ReadColWithCheck(row[9], "baseHp", fileRowIndexInfo), CultureInfo.InvariantCulture);
			member.baseDps = float.Parse(reader.ReadColWithCheck(row[10], "baseDps", fileRowIndexInfo), CultureInfo.InvariantCulture);
			member.baseTapDamage = float.Parse(reader.ReadColWithCheck(row[11], "baseTapDamage", fileRowIndexInfo), CultureInfo.InvariantCulture);
			member.attackSpeed = float.Parse(reader.ReadColWithCheck(row[12], "attackSpeed", fileRowIndexInfo), CultureInfo.InvariantCulture);
            member.evolution = row[13].Trim();

			// Everything after column 13 is read as type and tier pairs; a row of 18 columns
			// yields two slots, from columns 14-15 and 16-17.
			for(int i = 14; i < row.Count; i+=2)
			{
				string type = reader.ReadColWithCheck(row[i], "equipType", fileRowIndexInfo);
				float tier = float.Parse(reader.ReadColWithCheck(row[i + 1], "equipTier", fileRowIndexInfo), CultureInfo.InvariantCulture);
				member.equipmentSlots.Add(new KeyValuePair<string, float>(type, tier));
			}

			// Several heroes can share one animation name; its skeleton is loaded for the first of
			// them and reused for the rest.
			if(!skeletons.ContainsKey(member.spineAnim))
				skeletons.Add(member.spineAnim, Resources.Load("SkeletonData/" + member.spineAnim) as SkeletonDataAsset);

			members.Add(member);
			// Set once any data row is read, so the error below fires only when the file holds
			// just a header and blank rows.
			isWithValue = true;
		}
		if (!isWithValue)
		{
			Debug.LogError("No data read for PartyFactory.Init! Please check the file 'InputFiles/PartyMembers'.");
		}
	}

	public PartyMember GetPartyMember(string name)
	{
		try
		{
			// Single throws InvalidOperationException when no template, or more than one, has this
			// name; the catch logs it and the method returns null.
			PartyMember original = members.Single((x) => x.name == name);
			PartyMember member = new PartyMember(original.name);
			member.description = original.description;
			member.maxLevel = original.maxLevel;
			member.baseHp = original.baseHp;
			member.spineAnim = original.spineAnim;
			member.icon = original.icon;
			member.skin = original.skin;
			// The skill is fetched anew by name and pointed back at the copy, while the skills
			// list is assigned by reference and is the template's own list.
			member.activeSkill = SkillFactory.Instance.GetActiveSkill(original.activeSkill.name);
			member.activeSkill.member = member;
			member.skills = original.skills;
			member.level = original.level;
			member.baseBoostExp = original.baseBoostExp;
			member.baseDps = original.baseDps;
			member.baseTapDamage = original.baseTapDamage;
			member.attackSpeed = original.attackSpeed;
			// Level and base stats must be set before this call, since it derives dps, boost cost,
			// tap damage and maxHp from them; hp then starts full.
			member.ResolveStatUpgrade();
			member.hp = member.maxHp;
            member.evolution = original.evolution;

			for(int i = 0; i < original.equipmentSlots.Count; i++)
			{
				member.equipmentSlots.Add(original.equipmentSlots[i]);
			}
			
			return member;
		}
		catch(System.Exception e)
		{
			string errorMessage = string.Empty;
			if (e.GetBaseException() is System.InvalidOperationException)
			{
				errorMessage += "Hero with the name \"" + name + "\" not found.\n";
			}
			errorMessage += "Exception caught in GetPartyMember function under PartyFactory class.\n" + e.ToString();
			Debug.LogError(errorMessage);
		}
		return null;
	}

	public PartyMember GetRandomPartyMember(float summonCost)
	{
		List<PartyMember> selectedMembers = null;
		// The cost picks the level band: low cost draws from levels 1 to 2, mid cost from 3 to 5,
		// each template in the band equally likely.
		if(summonCost == Constants.LOW_SUMMON_COST)
		{
			selectedMembers = members.Where((x) => x.level >= 1 && x.level <= 2).ToList();
		}
		else if(summonCost == Constants.MID_SUMMON_COST)
		{
			selectedMembers = members.Where((x) => x.level >= 3 && x.level <= 5).ToList();
		}
		int random = Random.Range(0, selectedMembers.Count);
		
		return GetPartyMember(selectedMembers[random].name);
	}
	
	public SkeletonDataAsset GetSkeleton(string spineAnim)
	{
		if(skeletons.ContainsKey(spineAnim))
			return skeletons[spineAnim];
		
		return null;
	}

	public void InitSummonGroup()
	{
		summonGroups = new Dictionary<string, List<string>>();
		List<string> minorSummon = new List<string>();
		minorSummon.Add("Hopping Crow");
		minorSummon.Add("Novisse");
		minorSummon.Add("Wadjet");
		minorSummon.Add("Spring Sentry");
		summonGroups.Add("Minor Hero Summon",minorSummon);

		List<string> heroSummon = new List<string>();
		heroSummon.Add("Screaming Eagle");
		heroSummon.Add("Stone Raven");
		heroSummon.Add("Big Bear");
		heroSummon.Add("Ice Queen");
		heroSummon.Add("Ssweh the White");
		heroSummon.Add("Steropes");
		heroSummon.Add("Fall Sentry");
		summonGroups.Add("Hero Summon",heroSummon);
	}

	public PartyMember SummonByGroup(string groupName)
	{
		// Unity's integer Random.Range excludes its upper bound, so with four names the index is 0
		// to 3.
		int random = Random.Range(0, summonGroups[groupName].Count);
		return GetPartyMember(summonGroups[groupName][random]);

	}
}
