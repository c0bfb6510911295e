using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runtime form of a MissionData, built by EnemyFactory.GetMission. The stages, encounterCounts,
/// levelGains and bossMultipliers lists are parallel. overallCounter is the number (from 1) of the
/// encounter being travelled to or fought over the whole mission, 0 before the first; currentStage
/// is the index of the stage that encounter belongs to. A stage's last encounter is its boss fight.
/// </summary>
public class Mission
{
	public string id;
	public string name;
	public string description;
	public float tier;
	public Dictionary<string, float> resources;
	public List<Stage> stages;
	public List<int> encounterCounts;
	public List<float> levelGains;
	public List<float> bossMultipliers;
	public List<string> loots;
	public List<float> lootNums;
	public List<float> lootChances;

	public int currentStage;
	public int overallCounter;
	// Set by GameManager.EndMission: the reward panel is up, and a save keeps the mission as ended.
	public bool ended;

	private GameObject background;
	private string backgroundName;

	public static float GetBossHpMultiplier(BossEncounter boss)
	{
		switch(boss)
		{
			case BossEncounter.MINI_BOSS:
			return Constants.HP_MINI_BOSS;

			case BossEncounter.NORMAL:
			return Constants.HP_NORMAL_BOSS;

			case BossEncounter.SUPER_BOSS:
			return Constants.HP_SUPER_BOSS;
		}
		return 1f;
	}

	/// <summary>
	/// The boss hp multiplier of the current stage.
	/// </summary>
	public float GetBossMultiplier()
	{
		return bossMultipliers[currentStage];
	}

	/// <summary>
	/// True when the current encounter is the last one of its stage.
	/// </summary>
	public bool IsLastEnemy()
	{
		return overallCounter == GetStageEnd(currentStage);
	}

	public int GetEncounterTotal()
	{
		return GetStageEnd(encounterCounts.Count - 1);
	}

	/// <summary>
	/// The overall number of the stage's last encounter, e.g. counts 3 and 2 give 3 and 5.
	/// </summary>
	private int GetStageEnd(int stage)
	{
		int end = 0;
		for(int i = 0; i <= stage; i++)
		{
			end += encounterCounts[i];
		}
		return end;
	}

	/// <summary>
	/// Turns the loot chances into running totals over their sum, so the last one is 1 and a roll r
	/// from 0 to 1 picks the first loot whose lootChances value is above r.
	/// </summary>
	public void SetupLootChances()
	{
		float total = 0;
		foreach(float chance in lootChances)
		{
			total += chance;
		}

		float sum = 0;
		for(int i = 0; i < lootChances.Count; i++)
		{
			sum += lootChances[i];
			lootChances[i] = sum / total;
		}
	}

	/// <summary>
	/// Moves to the given overall encounter and the stage that holds it; the stage's background is
	/// put up when the stage changes, or always when refreshBackground is set.
	/// </summary>
	public void UpdateStage(int encounter, bool refreshBackground)
	{
		overallCounter = encounter;
		currentStage = 0;
		while(currentStage < encounterCounts.Count - 1 && overallCounter > GetStageEnd(currentStage))
		{
			currentStage++;
		}

		if(refreshBackground || background == null || backgroundName != stages[currentStage].background)
		{
			DestroyBackground();
			backgroundName = stages[currentStage].background;
			GameObject prefab = Resources.Load(Constants.BG_PREFAB_DIR + backgroundName) as GameObject;
			background = GameObject.Instantiate(prefab) as GameObject;
			GameManager.Instance.bgManager = background.GetComponent<BackgroundManager>();
		}
	}

	public void DestroyBackground()
	{
		if(background != null)
		{
			GameObject.Destroy(background);
			background = null;
			GameManager.Instance.bgManager = null;
		}
	}

	/// <summary>
	/// Runs once the mission's rewards were shown: gives the loot found and, when the last encounter
	/// was cleared, the mission's resources, its cooldown and what it unlocks; then benches the party
	/// and goes back to the map.
	/// </summary>
	public void CompletionRoutine()
	{
		GameManager gm = GameManager.Instance;

		foreach(KeyValuePair<string, LootData> loot in gm.partyManager.loots)
		{
			for(int i = 0; i < loot.Value.count; i++)
			{
				gm.playerManager.AddItem(Singleton<ItemFactory>.Instance.GetItem(loot.Value.name));
			}
		}
		gm.partyManager.loots.Clear();

		if(gm.enemyManager.missionCleared)
		{
			foreach(KeyValuePair<string, float> resource in resources)
			{
				gm.playerManager.AddResource(resource.Key, resource.Value);
			}

			Singleton<EnemyFactory>.Instance.StartMissionCooldown(id);
			// A mission's missionKey names the mission that opens it.
			Singleton<EnemyFactory>.Instance.UnlockLevel(id);
			Singleton<EnemyFactory>.Instance.UnlockRaid(id);
		}

		gm.partyManager.ResetPartyMembers();
		gm.currentMission = null;
		gm.viewManager.ShowMissionView();
	}
}
