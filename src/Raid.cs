using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Heroes sent on a mission without the player: they stay away (placement RAID) until the mission's
/// raidTimer has run out and the raid is collected through RaidManager.EndRaid.
/// </summary>
public class Raid
{
	/// <summary>
	/// Seconds one encounter of a tier 1 mission takes a level 1 hero.
	/// </summary>
	public const float ENCOUNTER_TIME = 60f;

	public MissionData mission;
	public List<PartyMember> members;

	public Raid(MissionData mission, List<PartyMember> members)
	{
		this.mission = mission;
		this.members = members;
	}

	/// <summary>
	/// The mission's encounters times its tier, shared by the heroes' levels: 11 encounters of tier 1
	/// with heroes of levels 1 and 2 take 11 * 60 / 3 = 220 seconds.
	/// </summary>
	public static float GetRaidTime(MissionData mission, List<PartyMember> members)
	{
		int encounters = 0;
		foreach (int count in mission.encounterCounts)
		{
			encounters += count;
		}
		int levels = 0;
		foreach (PartyMember member in members)
		{
			levels += member.level;
		}
		return ENCOUNTER_TIME * mission.tier * encounters / levels;
	}
}
