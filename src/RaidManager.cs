using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Keeps the running raids and ticks their missions' raidTimer (real time); a finished raid keeps
/// hasRaid with no timer until EndRaid collects it.
/// </summary>
public class RaidManager : Singleton<RaidManager>
{
	public List<Raid> raids;

	public void Init()
	{
		raids = new List<Raid>();
	}

	void Update()
	{
		foreach (Raid raid in raids)
		{
			if (raid.mission.raidTimer != null)
			{
				raid.mission.raidTimer.Update();
				if (raid.mission.raidTimer.HasElapsed())
				{
					raid.mission.raidTimer = null;
				}
			}
		}
	}

	/// <summary>
	/// Sends the heroes and spends the mission's energy; a raid restored from a save spends nothing
	/// and counts timeElapsed as already passed.
	/// </summary>
	public void AddRaid(MissionData mission, List<PartyMember> members, bool fromSave = false, float timeElapsed = 0)
	{
		foreach (PartyMember member in members)
		{
			member.placement = HeroPlacement.RAID;
		}
		mission.hasRaid = true;
		mission.raidTimer = new CountdownTimer(Raid.GetRaidTime(mission, members), true);
		if (timeElapsed > 0)
		{
			mission.raidTimer.AddTime(timeElapsed);
		}
		if (!fromSave)
		{
			GameManager.Instance.playerManager.UseResource("Energy", mission.energyReq);
		}
		raids.Add(new Raid(mission, members));
	}

	/// <summary>
	/// Collects a finished raid: the mission's resources and one loot picked by its chances, then the
	/// heroes go back to the bench and a message lists what was gained.
	/// </summary>
	public void EndRaid(string id)
	{
		Raid raid = raids.Find(x => x.mission.id == id);
		MissionData mission = raid.mission;
		PlayerManager pm = GameManager.Instance.playerManager;
		raids.Remove(raid);
		mission.hasRaid = false;
		mission.raidTimer = null;

		foreach (PartyMember member in raid.members)
		{
			member.placement = HeroPlacement.BENCH;
		}

		string message = Singleton<StringsFactory>.Instance.GetString("MSG_RAID_COMPLETE");
		foreach (KeyValuePair<string, float> resource in mission.resources)
		{
			pm.AddResource(resource.Key, resource.Value);
			message += "\n" + Singleton<StringsFactory>.Instance.GetString(resource.Key + "_NAME") + " x " + resource.Value * pm.GetResourceMultiplier(resource.Key);
		}

		float total = 0;
		foreach (float chance in mission.lootChances)
		{
			total += chance;
		}
		float roll = Random.Range(0f, total);
		for (int i = 0; i < mission.loots.Count; i++)
		{
			roll -= mission.lootChances[i];
			if (roll <= 0)
			{
				for (int n = 0; n < mission.lootNums[i]; n++)
				{
					InventoryItem item = Singleton<ItemFactory>.Instance.GetItem(mission.loots[i]);
					pm.AddItem(item);
					message += "\n" + item.name;
				}
				break;
			}
		}

		Hashtable param = new Hashtable();
		param.Add("message", message);
		PromptManager.ShowMessageBox(param);
	}
}
