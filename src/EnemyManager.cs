using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs a mission's encounters: builds each one from the current stage while the party travels,
/// starts the fight when the monsters have slid in, collects an encounter's rewards once it is
/// cleared, and shows what the mission gave at its end.
/// </summary>
public class EnemyManager
{
	/// <summary>
	/// Group hp at encounter level 1; it grows by the same amount each level.
	/// </summary>
	private const float ENEMY_HP_PER_LEVEL = 20f;
	/// <summary>
	/// Boost exp an enemy carries for each point of its max hp.
	/// </summary>
	private const float BOOST_PER_HP = 0.5f;
	private const string REWARD_PANEL_PREFAB = "Prefabs/GUI/RewardPanel";
	private const string PLAYER_LEVEL_PANEL_PREFAB = "Prefabs/GUI/PlayerLevelPanel";

	// Built at travel start, handed to GameManager.currentEncounter by StartCombat, so the party
	// has no target while it travels.
	private EnemyGroup nextEncounter;
	// Set once the mission's last encounter is cleared.
	public bool missionCleared;
	// The reward panel's text while the panel is open.
	private UILabel rewardLabel;

	/// <summary>
	/// Moves the mission on to its next encounter, builds it and slides it in over travelTime;
	/// the last encounter of a stage is its boss.
	/// </summary>
	public void StartTravel(float travelTime)
	{
		GameManager gm = GameManager.Instance;
		Mission mission = gm.currentMission;

		GameManager.battleMode = false;
		missionCleared = false;
		mission.UpdateStage(mission.overallCounter + 1, false);
		nextEncounter = CreateEncounter(mission);

		gm.viewManager.ClearMonsters();
		gm.viewManager.SetupMonsters(nextEncounter);
		gm.viewManager.monsterView.StartMove(travelTime);
		gm.viewManager.locationBar.UpdateProgress(mission, travelTime);

		SetPartyAnimation("walk");

		if(mission.IsLastEnemy())
		{
			NGUITools.SetActiveSelf(gm.viewManager.warningPane.gameObject, true);
			gm.viewManager.warningPane.Begin();
		}

		CustomLogger.LogBattle("Travel to encounter " + mission.overallCounter + " of " + mission.GetEncounterTotal() + ": " + nextEncounter.enemies.Count + " enemies, hp " + nextEncounter.GetCollectiveMaxHp());
	}

	/// <summary>
	/// Called when the monsters have slid in: the fight begins, every hero gets its first attack
	/// and every enemy its own attack command.
	/// </summary>
	public void StartCombat()
	{
		GameManager gm = GameManager.Instance;

		// Nothing to fight once the mission has ended or the fight has begun.
		if(nextEncounter == null)
			return;

		gm.currentEncounter = nextEncounter;
		nextEncounter = null;
		GameManager.battleMode = true;
		gm.currentEncounter.PrepareCombat();

		if(gm.currentMission.IsLastEnemy())
		{
			gm.viewManager.warningPane.ShutDown();
		}

		SetPartyAnimation("idle");

		foreach(PartyMember member in gm.partyManager.members)
		{
			gm.partyManager.PrepareForCombat(member);
		}

		foreach(Enemy enemy in gm.currentEncounter.enemies)
		{
			EnemyAttackCommand command = new EnemyAttackCommand();
			command.enemy = enemy;
			command.timer = new CountdownTimer(Random.Range(Constants.MIN_ENEMY_ATTACK_TIME, Constants.MAX_ENEMY_ATTACK_TIME), false);
			command.reset = true;
			gm.AddPendingCommand(command);
		}
	}

	/// <summary>
	/// Runs after a cleared encounter: its gold and kills are counted once, then the party travels
	/// on, or the mission ends after its last encounter.
	/// </summary>
	public void CheckCurrentEncounter()
	{
		GameManager gm = GameManager.Instance;
		PlayerManager pm = gm.playerManager;
		Mission mission = gm.currentMission;
		EnemyGroup encounter = gm.currentEncounter;

		GameManager.battleMode = false;

		// The encounter is dropped before anything else, so a second call finds nothing to collect.
		if(encounter != null)
		{
			gm.ClearStage();
			encounter.GetRewards();

			// Every kill of an encounter that dropped nothing counts as a miss in a row.
			if(!encounter.hasLoot)
			{
				gm.partyManager.lootMissCount += encounter.enemies.Count;
			}

			foreach(Enemy enemy in encounter.enemies)
			{
				if(enemy.hpPercentage > 1)
					pm.missionBossKill++;
				else
					pm.missionMonsterKill++;
				AchievementManager.Instance.AddCount(enemy.hpPercentage > 1 ? "Boss Hunter" : "Monster Slayer", 1);
			}
			gm.viewManager.UpdateMissionStats();
		}

		if(mission.overallCounter >= mission.GetEncounterTotal())
		{
			missionCleared = true;
			gm.EndMission();
		}
		else
		{
			StartTravel(Constants.TRAVEL_TIME);
		}
	}

	/// <summary>
	/// Shows the mission's gold, boost and loot, and gives each hero in the party and the player the
	/// exp of the encounters cleared, one level gain each; the confirm button closes it and runs
	/// postRoutine, after the player's level-up panel if the player went up.
	/// </summary>
	public void DisplayRewards(VoidDelegate postRoutine)
	{
		GameManager gm = GameManager.Instance;
		PlayerManager pm = gm.playerManager;
		Mission mission = gm.currentMission;
		StringsFactory strings = Singleton<StringsFactory>.Instance;

		GameObject panel = gm.viewManager.AddPanel(Resources.Load(REWARD_PANEL_PREFAB) as GameObject, false, false);
		rewardLabel = panel.transform.Find("WindowBg/RewardLabel").GetComponent<UILabel>();
		RefreshRewards();

		float exp = GetHeroExp(mission);
		HeroRewardEntry template = panel.GetComponentInChildren<HeroRewardEntry>();
		List<PartyMember> members = gm.partyManager.members;
		for(int i = 0; i < members.Count; i++)
		{
			HeroRewardEntry entry = template;
			if(i > 0)
			{
				entry = NGUITools.AddChild(template.transform.parent.gameObject, template.gameObject).GetComponent<HeroRewardEntry>();
			}
			members[i].AddExp(exp);
			entry.Init(members[i]);
			entry.Animate(exp, null);
		}
		NGUITools.SetActiveSelf(template.gameObject, members.Count > 0);
		panel.GetComponentInChildren<UIGrid>().Reposition();
		bool levelUp = pm.AddExp(exp);
		// The mission is over, so monsters still sliding in start no fight.
		nextEncounter = null;

		GameObject confirmButton = panel.transform.Find("WindowBg/ConfirmButton").gameObject;
		confirmButton.GetComponentInChildren<UILabel>().text = strings.GetString("UI_OK");
		UIEventListener listener = UIEventListener.Get(confirmButton);
		if(listener)
		{
			listener.onClick = delegate(GameObject go)
			{
				gm.viewManager.RemovePanel(panel);
				if(levelUp)
				{
					GameObject levelPanel = gm.viewManager.AddPanel(Resources.Load(PLAYER_LEVEL_PANEL_PREFAB) as GameObject, false, false);
					levelPanel.GetComponent<PlayerLevelPanel>().Init(postRoutine);
				}
				else
				{
					postRoutine();
				}
			};
		}
	}

	/// <summary>
	/// Writes the mission's gold, boost and loot, and the resources it credits when cleared, on the
	/// open reward panel; the runes of the last kills land after it opens and redraw it.
	/// </summary>
	public void RefreshRewards()
	{
		if(rewardLabel == null || GameManager.Instance.currentMission == null)
			return;

		PlayerManager pm = GameManager.Instance.playerManager;
		StringsFactory strings = Singleton<StringsFactory>.Instance;
		string text = strings.GetString("UI_GOLD") + ": " + MathUtil.GetNumericString(pm.missionGold) + "\n";
		text += strings.GetString("UI_BOOST") + ": " + MathUtil.GetNumericString(pm.missionBoost) + "\n";
		text += strings.GetString("UI_LOOT") + ": " + GameManager.Instance.partyManager.loots.Count;
		if(missionCleared)
		{
			foreach(KeyValuePair<string, float> resource in GameManager.Instance.currentMission.resources)
			{
				text += "\n" + strings.GetString(resource.Key + "_NAME") + ": " + MathUtil.GetNumericString(resource.Value * pm.GetResourceMultiplier(resource.Key));
			}
		}
		rewardLabel.text = text;
	}

	/// <summary>
	/// The level gains of the encounters cleared, e.g. three cleared encounters of a stage with
	/// gain 1.2 give 3.6.
	/// </summary>
	private float GetHeroExp(Mission mission)
	{
		int cleared = missionCleared ? mission.overallCounter : mission.overallCounter - 1;
		float exp = 0;
		int counter = 0;
		for(int i = 0; i < mission.encounterCounts.Count; i++)
		{
			for(int j = 0; j < mission.encounterCounts[i] && counter < cleared; j++)
			{
				exp += mission.levelGains[i];
				counter++;
			}
		}
		return exp;
	}

	/// <summary>
	/// Level of the current encounter: the mission's tier plus the level gains of the encounters
	/// before it, slowed by MathUtil.encounterLevelCoef.
	/// </summary>
	private float GetEncounterLevel(Mission mission)
	{
		float level = mission.tier;
		int counter = 1;
		for(int i = 0; i < mission.encounterCounts.Count; i++)
		{
			for(int j = 0; j < mission.encounterCounts[i] && counter < mission.overallCounter; j++)
			{
				level += mission.levelGains[i] * (1 - MathUtil.encounterLevelCoef);
				counter++;
			}
		}
		return level;
	}

	/// <summary>
	/// A boss from the stage's boss list on its last encounter, else one to MAX_ENEMY_NUM normal
	/// enemies. The group's hp comes from the encounter level, scaled within MIN/MAX_ENEMYGROUP_HP
	/// and shared by hpPercentage, less the artifacts' hp reduction share; a boss also takes the
	/// stage's boss multiplier.
	/// </summary>
	private EnemyGroup CreateEncounter(Mission mission)
	{
		Stage stage = mission.stages[mission.currentStage];
		EnemyGroup group = new EnemyGroup();
		group.name = stage.name;

		bool boss = mission.IsLastEnemy() && stage.bossEnemies.Count > 0;
		if(boss)
		{
			group.enemies.Add(PickEnemy(stage.bossEnemies, stage.bossChances, stage.maxBossProb));
		}
		else
		{
			int maxCount = Mathf.Min(Constants.MAX_ENEMY_NUM, GameManager.Instance.viewManager.monsterView.monsters.Count);
			int count = Random.Range(1, maxCount + 1);
			for(int i = 0; i < count; i++)
			{
				group.enemies.Add(PickEnemy(stage.normalEnemies, stage.normalChances, stage.maxNormalProb));
			}
		}

		float groupHp = ENEMY_HP_PER_LEVEL * GetEncounterLevel(mission) * Random.Range(Constants.MIN_ENEMYGROUP_HP, Constants.MAX_ENEMYGROUP_HP);
		float reduction = MathUtil.enemyHpReduction;
		if(boss)
		{
			groupHp *= mission.GetBossMultiplier();
			reduction += MathUtil.bossHpReduction;
		}

		foreach(Enemy enemy in group.enemies)
		{
			enemy.maxHp = Mathf.Max(1f, groupHp * enemy.hpPercentage / group.enemies.Count * (1 - reduction));
			enemy.hp = enemy.maxHp;
			enemy.boostExp = enemy.maxHp * BOOST_PER_HP;
			group.acquiredBoost += enemy.boostExp;
		}

		return group;
	}

	/// <summary>
	/// Picks a random enemy of the list and keeps it with a chance of its chance over maxProb, up to
	/// MAX_RANDOM_RETRY tries; after that the likeliest one, last in the sorted list, is taken.
	/// </summary>
	private Enemy PickEnemy(List<Enemy> enemies, List<int> chances, int maxProb)
	{
		Enemy picked = enemies[enemies.Count - 1];
		for(int i = 0; i < Constants.MAX_RANDOM_RETRY; i++)
		{
			int index = Random.Range(0, enemies.Count);
			if(Random.Range(0, maxProb) < chances[index])
			{
				picked = enemies[index];
				break;
			}
		}

		Enemy enemy = Singleton<EnemyFactory>.Instance.GetEnemy(picked.name);
		enemy.hpPercentage = picked.hpPercentage;
		return enemy;
	}

	/// <summary>
	/// Sets the loop of every living hero on the field, "walk" while travelling and "idle" in battle.
	/// </summary>
	private void SetPartyAnimation(string animation)
	{
		GameManager gm = GameManager.Instance;
		foreach(PartyMember member in gm.partyManager.members)
		{
			if(!member.dead && member.viewReference != -1)
			{
				gm.viewManager.partyView.members[member.viewReference].spineAnim.state.SetAnimation(0, animation, true);
			}
		}
	}
}
