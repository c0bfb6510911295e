/*
 * Exercises the world map through the GameWorld driver, which takes commands such as "click",
 * "wait", "press", "release" and "show" and returns the printed screen lines that the asserts
 * search. Most tests start from FinishTutorial, which builds a new game and ends its first mission
 * by forcing the encounter counter to its total, so the map opens with the next mission unlocked.
 * The tests then cover opening a pin's card and beginning a mission, the refusals, cooldowns and
 * unlocks, energy recharge, and raids. RealTime moves the game's own real-time clock forward
 * instead of waiting, so energy, cooldown and raid timers can be jumped ahead in one step.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests
{
	/// <summary>
	/// A new game back on the map with the tutorial finished: its last encounter cleared, rewards confirmed.
	/// </summary>
	static PlayerManager FinishTutorial()
	{
		GameWorld.Start();
		GameWorld.Run("wait 2");
		FinishMission();
		return GameWorld.Game.playerManager;
	}

	static void FinishMission()
	{
		Mission mission = GameWorld.Game.currentMission;
		// With the counter equal to the total, CheckCurrentEncounter counts the mission as cleared
		// and opens the reward panel; clicking its ConfirmButton credits the rewards and returns
		// to the map.
		mission.overallCounter = mission.GetEncounterTotal();
		GameWorld.Game.enemyManager.CheckCurrentEncounter();
		GameWorld.Run("wait 1", "click ConfirmButton", "wait 1");
	}

	/// <summary>
	/// Seconds of the game's real-time clock pass (energy, cooldowns and raids run on it).
	/// </summary>
	static void RealTime(float seconds)
	{
		// Raising the clock does nothing by itself; the short wait runs frames so that the timers
		// read the new time.
		GameWorld.Game.realtimeSinceStartup += seconds;
		GameWorld.Run("wait 0.1");
	}

	[Fact]
	public void PinOpensTheCardAndBeginStartsTheMissionSpendingItsEnergy()
	{
		PlayerManager pm = FinishTutorial();
		// Right after the tutorial, energy is full at the level 1 cap of 50.
		Assert.Contains("UI Root/EnergyBar/energyText: 50 / 50", GameWorld.Run("show"));

		string card = GameWorld.Run("click Whispering Woods", "wait 0.1", "show");
		Assert.Contains("MissionButton/missionName: Whispering Woods", card);
		Assert.Contains("MissionButton/energy: 5", card);
		Assert.Contains("MissionButton/button [click]", card);

		// "button" is the card's begin button: the cost of 5 taken from 50 leaves 45, and the
		// battle screen replaces both the map and the card.
		string battle = GameWorld.Run("click button", "wait 1", "show");
		Assert.Equal("Whispering Woods", GameWorld.Game.currentMission.name);
		Assert.Equal(45, pm.GetResourceCount("Energy"));
		Assert.Contains("speed1Button", battle);
		Assert.DoesNotContain("UI Root/Map/", battle);
		Assert.DoesNotContain("MissionButton/", battle);
	}

	[Fact]
	public void BeginRefusesALockedMissionAFullInventoryAndTooLittleEnergy()
	{
		GameWorld.Start();
		// Options, quit and confirm abandon the tutorial mission without clearing it.
		GameWorld.Run("click optionButton", "wait 0.1", "click quitButton", "wait 1", "click ConfirmButton", "wait 1");
		// The tutorial was quit, not finished: the next mission stays locked.
		Assert.Equal("button takes no touch\n", GameWorld.Run("click Whispering Woods", "wait 0.1", "click button"));
		Assert.Null(GameWorld.Game.currentMission);
		GameWorld.Run("click closeButton", "wait 0.1");

		PlayerManager pm = GameWorld.Game.playerManager;
		// The loop ends with one item more than invSlot, which puts the inventory over its limit.
		while (pm.items.Count <= pm.invSlot)
			pm.AddItem(Singleton<ItemFactory>.Instance.GetItem("Iron Sword"));
		string box = GameWorld.Run("click Beginnings: Tutorial", "wait 0.1", "click button", "wait 0.1", "show");
		Assert.Contains("messageLabel: Your inventory is over its limit.", box);
		// The box's confirm leads to the ItemPanel, and no mission starts.
		Assert.Contains("ItemPanel", GameWorld.Run("click confirmButton", "wait 0.1", "show"));
		Assert.Null(GameWorld.Game.currentMission);

		// A new game with the tutorial cleared: 50 − 46 leaves 4 energy, one short of Whispering
		// Woods' cost of 5, and a refused begin takes nothing.
		pm = FinishTutorial();
		pm.UseResource("Energy", 46);
		box = GameWorld.Run("click Whispering Woods", "wait 0.1", "click button", "wait 0.1", "show");
		Assert.Contains("messageLabel: You do not have enough energy for this mission.", box);
		Assert.Null(GameWorld.Game.currentMission);
		Assert.Equal(4, pm.GetResourceCount("Energy"));
		string map = GameWorld.Run("click confirmButton", "wait 0.1", "show");
		Assert.Contains("UI Root/Map/Whispering Woods [click]", map);
		Assert.DoesNotContain("MissionButton/", map);
	}

	[Fact]
	public void AFinishedMissionCoolsDownAndOpensTheNextOne()
	{
		FinishTutorial();
		Assert.True(EnemyFactory.Instance.GetMissionData("Sunken Crypt").locked);
		// Whispering Woods is begun and then cleared, which starts its cooldown and unlocks Sunken
		// Crypt.
		GameWorld.Run("click Whispering Woods", "wait 0.1", "click button", "wait 1");
		FinishMission();

		string card = GameWorld.Run("click Whispering Woods", "wait 0.1", "show");
		// The prefix "14:5" allows for the seconds the waits have already taken off the fresh
		// cooldown. While it counts, the card has no clickable begin button.
		Assert.Contains("cooldownLabel: 14:5", card);
		Assert.DoesNotContain("MissionButton/button [click]", card);
		Assert.False(EnemyFactory.Instance.GetMissionData("Sunken Crypt").canRaid);
		Assert.True(EnemyFactory.Instance.GetMissionData("Whispering Woods").canRaid);

		// An idle mission's card shows its cooldown length as plain text rather than a countdown.
		card = GameWorld.Run("click closeButton", "wait 0.1", "click Sunken Crypt", "wait 0.1", "show");
		Assert.Contains("missionName: Sunken Crypt", card);
		Assert.Contains("MissionButton/button [click]", card);
		Assert.Contains("cooldownLabel: Cooldown: 1 hour", card);

		// A quit mission neither cools down nor unlocks.
		GameWorld.Run("click button", "wait 1", "click optionButton", "wait 0.1", "click quitButton", "wait 1", "click ConfirmButton", "wait 1");
		Assert.Null(EnemyFactory.Instance.GetMissionData("Sunken Crypt").cooldownTimer);
		Assert.False(EnemyFactory.Instance.GetMissionData("Sunken Crypt").canRaid);

		// 900 s is 15 minutes, the length of Whispering Woods' cooldown, so its card can begin
		// again.
		RealTime(900);
		card = GameWorld.Run("click Whispering Woods", "wait 0.1", "show");
		Assert.Contains("MissionButton/button [click]", card);
		Assert.Contains("cooldownLabel: Cooldown: 15 minutes", card);
	}

	[Fact]
	public void EnergyRechargesOnePerRechargeTimeUpToTheLevelCapAndTheBarTellsTheTimers()
	{
		PlayerManager pm = FinishTutorial();
		// A null energyTimer means energy is full and nothing is recharging.
		Assert.Null(pm.energyTimer);
		pm.UseResource("Energy", 2);
		// From 48, five seconds short of one recharge time gives nothing; the last 5 s add exactly
		// one point.
		RealTime(Constants.RECHARGE_TIME - 5);
		Assert.Equal(48, pm.GetResourceCount("Energy"));
		RealTime(5);
		Assert.Contains("energyText: 49 / 50", GameWorld.Run("show"));

		// Held, the bar shows the timers; released, the tooltip goes.
		string held = GameWorld.Run("press EnergyBar", "wait 0.1", "show");
		Assert.Contains("titleLabel: Energy", held);
		// This is the timer for the 50th point, restarted when the 49th arrived and read after the
		// short waits.
		Assert.Contains("textLabel: Next energy in 00:02:5", held);
		Assert.DoesNotContain("Tooltip", GameWorld.Run("release", "show"));

		RealTime(Constants.RECHARGE_TIME);
		Assert.Equal(50, pm.GetResourceCount("Energy"));
		// At the cap the timer is dropped again.
		Assert.Null(pm.energyTimer);
		// A level up raises the cap by one, which recharges, then stops; the full time counts up to it.
		pm.AddExp(MathUtil.GetPlayerExpReq(1));
		RealTime(1);
		// Level 2 raises the cap to 51, one point below it, so "full energy" equals one recharge
		// time minus the second just passed.
		Assert.Contains("Full energy in 00:02:5", GameWorld.Run("press EnergyBar", "wait 0.1", "show", "release"));
		RealTime(Constants.RECHARGE_TIME);
		RealTime(Constants.RECHARGE_TIME);
		// The second recharge time adds nothing: energy holds at the new cap.
		Assert.Equal(51, pm.GetResourceCount("Energy"));
		Assert.Contains("energyText: 51 / 51", GameWorld.Run("show"));
	}

	[Fact]
	public void ARaidIsSentFromTheCardAndCollectedFromThePin()
	{
		PlayerManager pm = FinishTutorial();
		pm.AddItem(ItemFactory.Instance.GetItem("Golden Idol"));
		float gold = pm.GetResourceCount("Gold");
		// The raid panel's begin button cannot be clicked until a hero is picked; the grid holds
		// one Cell per hero, three here.
		string panel = GameWorld.Run("click Beginnings: Tutorial", "wait 0.1", "click raidButton", "wait 0.1", "show");
		Assert.DoesNotContain("beginButton [click]", panel);
		Assert.Equal(3, panel.Split('\n').Count(x => x.Contains("RaidPanel(Clone)/LeftPane/WindowBg/grid/Cell")));

		// 3 encounters of tier 1: 180 s for a level 1 hero, shared by two.
		Assert.Contains("timeLabel: Time to complete: 03:00", GameWorld.Run("click Cell", "wait 0.1", "show"));
		// A second hero halves the 180 s to 90 s.
		Assert.Contains("timeLabel: Time to complete: 01:30", GameWorld.Run("click Cell(Clone)", "wait 0.1", "show"));
		GameWorld.Run("click beginButton", "wait 0.1");
		PartyManager party = GameWorld.Game.partyManager;
		// The two heroes picked are moved from the bench to RAID.
		Assert.Equal(2, party.memberBench.Count(x => x.placement == HeroPlacement.RAID));
		Assert.Contains(Player.Objects(), x => x.Key == "UI Root/Map/Beginnings: Tutorial/raidMarker(Clone)");

		// The card, last drawn for another mission, tells this one's cooldown.
		GameWorld.Run("click Whispering Woods", "wait 0.1", "click closeButton", "wait 0.1");
		string card = GameWorld.Run("click Beginnings: Tutorial", "wait 0.1", "show");
		// A 90 s raid minus the seconds already waited shows as 01:2x.
		Assert.Contains("raidTimer: Raid in progress: 01:2", card);
		// While a raid runs, the cooldown text is empty, and neither begin nor raid can be
		// clicked.
		Assert.Contains("cooldownLabel: Cooldown: \n", card);
		Assert.DoesNotContain("MissionButton/button [click]", card);
		Assert.DoesNotContain("raidButton [click]", card);
		GameWorld.Run("click closeButton", "wait 0.1");

		// The full 90 s finishes the raid, and the pin's marker switches to the completed one.
		RealTime(90);
		Assert.Contains(Player.Objects(), x => x.Key == "UI Root/Map/Beginnings: Tutorial/raidCompleteMarker(Clone)");
		string collected = GameWorld.Run("click Beginnings: Tutorial", "wait 0.1", "show");
		// The box tells the gold credited: the mission's 10 doubled by the Golden Idol.
		Assert.Contains("messageLabel: Raid complete! Tap to collect. / Gold x 20 / ", collected);
		Assert.DoesNotContain("MissionButton/", collected);
		// The pin is no longer selected, so the box's OK opens no card.
		Assert.DoesNotContain("MissionButton/", GameWorld.Run("click confirmButton", "wait 0.1", "show"));
		Assert.Equal(gold + 20, pm.GetResourceCount("Gold"));
		// After collection both raiders are back on the bench, the raid list is empty and the
		// mission's hasRaid is cleared.
		Assert.Equal(3, party.memberBench.Count(x => x.placement == HeroPlacement.BENCH));
		Assert.Empty(RaidManager.Instance.raids);
		Assert.False(EnemyFactory.Instance.GetMissionData("Beginnings: Tutorial").hasRaid);
	}
}
