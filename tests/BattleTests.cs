using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
	static GameManager Game
	{
		get { return GameWorld.Game; }
	}

	static PartyMember Hero
	{
		get { return Game.partyManager.members[0]; }
	}

	/// <summary>
	/// Waits until the monsters have slid in and the fight is on (the tutorial's first travel takes 30 s).
	/// </summary>
	static void UntilBattle(int encounter = 0)
	{
		for (int i = 0; i < 120 && !(GameManager.battleMode && Game.currentEncounter != null && Game.currentMission.overallCounter >= encounter); i++)
			GameWorld.Run("wait 1");
		Assert.True(GameManager.battleMode);
	}

	[Fact]
	public void TutorialPlaysToItsRewardsAndTheMap()
	{
		GameWorld.Start();
		Assert.Contains("UI Root/Lifebars/Monster0Life: 100%", GameWorld.Run("wait 2", "show"));
		UntilBattle();

		UntilBattle(3);
		Enemy boss = Assert.Single(Game.currentEncounter.enemies);
		Assert.True(boss.hpPercentage > 1);
		Assert.Contains("Large Goblin Chief", GameWorld.Run("show"));
		Assert.True(Game.playerManager.boostExp > 0);
		Assert.True(Game.playerManager.missionMonsterKill > 0);

		// Felled while the hero holds back, the boss's runes land after the panel opens, which tells the
		// mission's whole boost.
		Hero.attackTimer = null;
		float boost = Game.playerManager.boostExp;
		boss.ApplyDamage(boss.hp);
		GameWorld.Run("wait 3");
		// Every rune adds its share, the last to land too: the boss's whole boost.
		Assert.Equal(boost + boss.boostExp, Game.playerManager.boostExp, 2);
		Assert.Contains("RewardPanel(Clone)/WindowBg/RewardLabel: Gold: 1 / Boost: " + MathUtil.GetNumericString(Game.playerManager.missionBoost) + " / ", GameWorld.Run("show"));
		Assert.Equal(1, Game.playerManager.missionBossKill);

		// A quit at the reward panel ends nothing more.
		Assert.DoesNotContain("RewardPanel(Clone)#2", GameWorld.Run("click optionButton", "click quitButton", "wait 1", "show"));
		GameWorld.Run("click ConfirmButton", "wait 1");
		Assert.Null(Game.currentMission);
		Assert.Equal(11f, Game.playerManager.GetResourceCount("Gold"));
		Assert.Equal(3f, Game.partyManager.memberBench.Find(x => x.name == "Aldren").levelExp);
		string map = GameWorld.Run("show");
		Assert.Contains("UI Root/Map/Beginnings: Tutorial [click]", map);
		Assert.DoesNotContain("RewardPanel", map);
	}

	[Fact]
	public void QuitBeforeTheBossIsCountedGivesNoCompletion()
	{
		GameWorld.Start();
		UntilBattle(3);
		// Quit while the party settles after the boss falls, before the encounter is counted: the
		// mission ends there, with one panel, and travels and fights no more.
		Hero.attackTimer = null;
		Game.currentEncounter.enemies[0].ApplyDamage(Game.currentEncounter.enemies[0].hp);
		string panel = GameWorld.Run("wait 0.1", "click optionButton", "click quitButton", "wait 2", "show");
		Assert.DoesNotContain("RewardPanel(Clone)#2", panel);
		Assert.DoesNotContain("Monster0Life", panel);
		Assert.Contains("RewardLabel: Gold: 0 / Boost: ", panel);
		Assert.DoesNotContain("Gold: 10", panel);
		GameWorld.Run("click ConfirmButton", "wait 1");
		Assert.Equal(0, Game.playerManager.GetResourceCount("Gold"));
		Assert.True(EnemyFactory.Instance.GetMissionData("Whispering Woods").locked);
		Assert.False(EnemyFactory.Instance.GetMissionData("Beginnings: Tutorial").canRaid);
	}

	[Fact]
	public void TapHitsTheCurrentMonsterForWhatTheTapLabelTells()
	{
		// The player's level's 1, the hero's 1 and the gauntlet's 2 once upgraded on the map.
		GameWorld.StartOnMap();
		Game.playerManager.AddItem(ItemFactory.Instance.GetItem("Crystal Gauntlet"));
		Game.playerManager.AddResource("Gold", 1);
		GameWorld.Run("click Items", "click Cell(Clone)", "click artUpgradeButton", "click closeButton");
		GameWorld.Run("click Beginnings: Tutorial", "wait 0.1", "click button", "wait 1");
		Game.playerManager.AddBoost(10);
		GameWorld.Run("click Call", "wait 1", "click addButton", "wait 2");
		UntilBattle();
		// The hero holds back, so only the tap hits.
		Hero.attackTimer = null;
		Enemy enemy = Game.currentEncounter.GetNextEnemy();
		enemy.maxHp = enemy.hp = 100;
		Assert.Contains("PartyView/tapLabel: 4", GameWorld.Run("show"));

		GameWorld.Run("tap", "wait 1");
		Assert.Equal(1, Game.playerManager.missionTap);
		Assert.InRange(100 - enemy.hp, 4, 4 * (Constants.PLAYER_MAX_CRIT + Game.playerManager.critBuff));
	}

	[Fact]
	public void FallenHeroComesBackAfterItsDeathTime()
	{
		GameWorld.Start();
		UntilBattle();
		Hero.ApplyDamage(Hero.maxHp);
		Assert.True(Hero.dead);
		Assert.Contains("Hero0/deathTimeLabel", GameWorld.Run("wait 1", "show"));

		GameWorld.Run("wait 47");
		Assert.True(Hero.dead);
		GameWorld.Run("wait 3");
		Assert.False(Hero.dead);
		Assert.InRange(Hero.hp, Hero.maxHp * Constants.REVIVE_PERCENTAGE, Hero.maxHp);
		Assert.DoesNotContain("deathTimeLabel", GameWorld.Run("show"));
	}

	/// <summary>
	/// Leaves the hero at almost no hp until a monster's hit fells it.
	/// </summary>
	static void Wipe()
	{
		Hero.hp = 0.01f;
		GameWorld.Run("wait 6");
		Assert.True(Hero.dead);
	}

	[Fact]
	public void WipedPartyGetsOneResurrectPanelUntilAHeroIsBack()
	{
		GameWorld.Start();
		UntilBattle();
		Game.currentEncounter.enemies.ForEach(e => e.maxHp = e.hp = 1000);
		Wipe();
		Assert.Contains("ResurrectPanel(Clone)/WindowBg/messageLabel: Your whole party has fallen.", GameWorld.Run("show"));
		// A wipe seen again while the panel is open opens no second one.
		Game.partyManager.CheckAlive();
		Assert.DoesNotContain("ResurrectPanel(Clone)#2", GameWorld.Run("wait 0.1", "show"));

		GameWorld.Run("click resurrectButton", "wait 1");
		Assert.False(Hero.dead);
		Assert.DoesNotContain("ResurrectPanel", GameWorld.Run("show"));

		// A hero back by its death timer closes it too.
		Wipe();
		GameWorld.Run("wait 50");
		Assert.False(Hero.dead);
		Assert.DoesNotContain("ResurrectPanel", GameWorld.Run("show"));
	}

	[Fact]
	public void SpeedButtonsChangeTheTimeScale()
	{
		GameWorld.Start();
		GameWorld.Run("wait 2", "click speed2Button", "wait 2");
		// The travel ramp holds the speed until it ends.
		Assert.NotEqual(2f, Time.timeScale);
		UntilBattle();
		GameWorld.Run("wait 2", "click speed2Button", "wait 2");
		Assert.Equal(2f, Time.timeScale);
		GameWorld.Run("click speed4Button", "wait 2");
		Assert.Equal(4f, Time.timeScale);
		GameWorld.Run("click speed1Button", "wait 2");
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void AQuitDuringTheTravelsSpeedUpEndsIt()
	{
		// Quit in the speed-up's first half: at the reward panel the player moves at its own speed again.
		GameWorld.Start();
		GameWorld.Run("wait 1", "click optionButton", "click quitButton", "wait 0.1");
		Assert.Equal(1f, Game.viewManager.partyView.playerSprite.spineAnim.state.TimeScale);
		GameWorld.Run("wait 3", "click ConfirmButton", "wait 1");

		// Quit in its second half: the slow-down stops with the mission.
		GameWorld.Run("click Beginnings: Tutorial", "wait 0.1", "click button", "wait 1.8");
		Assert.True(Time.timeScale > 2);
		GameWorld.Run("click optionButton", "click quitButton", "wait 0.1");
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void HitsFollowDpsCritsAndDamageReduction()
	{
		GameWorld.Start();
		UntilBattle();
		Enemy enemy = Game.currentEncounter.GetNextEnemy();
		enemy.maxHp = enemy.hp = 1000;
		Game.currentEncounter.enemies.Where(e => e != enemy).ToList().ForEach(e => e.ApplyDamage(e.hp));
		Hero.critChance = 1;
		Game.playerManager.critBuff = 10;
		Hero.hp = 50;
		Hero.StopRegen();
		MathUtil.lessDamage = 0.5f;
		try
		{
			GameWorld.Run("wait 4.5");
		}
		finally
		{
			MathUtil.lessDamage = 0;
		}
		// Each swing is dps times attack speed (10), crit by 2 to 3 plus the buff.
		float dealt = 1000 - enemy.hp;
		int swings = (int)System.Math.Round(dealt / 125);
		Assert.True(swings >= 1);
		Assert.InRange(dealt, 120 * swings, 130 * swings);
		// Each enemy hit takes 60 to 80 % of the hero's dps (5), halved by the reduction.
		float taken = 50 - Hero.hp;
		int hits = (int)System.Math.Round(taken / 1.75f);
		Assert.True(hits >= 1);
		Assert.InRange(taken, 1.5f * hits, 2f * hits);
	}

	[Fact]
	public void EncountersTakeTheirHpFromLevelBossMultiplierAndReduction()
	{
		GameWorld.Start();
		MathUtil.enemyHpReduction = 0.5f;
		UntilBattle();
		// Level 1 (the tier): 20 hp a level, 0.9 to 1 of it, shared by hpPercentage (0.8 to 1), halved.
		EnemyGroup first = Game.currentEncounter;
		Assert.InRange(first.enemies.Count, 1, Constants.MAX_ENEMY_NUM);
		Assert.InRange(first.GetCollectiveMaxHp(), 20 * 0.9f * 0.8f * 0.5f, 20 * 0.5f);
		Assert.All(first.enemies, e => Assert.True(e.hpPercentage <= 1 && e.hp == e.maxHp));

		UntilBattle(3);
		// Level 3 after two gains of 1; the boss takes the stage's mini boss 1.9 and its own 1.5.
		Enemy boss = Assert.Single(Game.currentEncounter.enemies);
		Assert.InRange(boss.maxHp, 60 * 0.9f * 1.9f * 1.5f * 0.5f, 60 * 1.9f * 1.5f * 0.5f + 0.01f);
		Assert.Equal(boss.maxHp / 2, boss.boostExp, 3);
	}

	[Fact]
	public void KilledEnemyRollsLootOnceAndStopsAttacking()
	{
		GameWorld.Start();
		UntilBattle();
		Enemy enemy = Game.currentEncounter.GetNextEnemy();
		Game.partyManager.lootMissCount = 99;
		enemy.ApplyDamage(enemy.hp);
		Assert.True(enemy.dead);
		Assert.Single(Game.partyManager.loots);
		Assert.Equal(0, Game.partyManager.lootMissCount);

		Game.partyManager.lootMissCount = 99;
		enemy.ApplyDamage(10);
		Assert.Single(Game.partyManager.loots);
		Assert.Contains("lootLabel: x1", GameWorld.Run("show"));

		GameWorld.Run("wait 5");
		Assert.DoesNotContain(Game.queuedCommands.Concat(Game.pendingCommands), c => c is EnemyAttackCommand && ((EnemyAttackCommand)c).enemy == enemy);
	}
}
