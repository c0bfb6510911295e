/*
 * Plays new games through GameWorld to check the heroes. It covers calling a bench hero into a
 * fight for boost, raising a hero and removing it, equipping items from the profile, levelling up
 * and evolving, summoning at the crystal with 25 taps, active skills with their cooldown, and the
 * item popup's paging. Hero looks a name up in the party first and then on the bench. Fights tells
 * whether a party attack command for the hero is queued or pending, which shows whether the hero
 * is in the battle loop.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class HeroTests
{
	static PartyManager Party { get { return GameWorld.Game.partyManager; } }
	static PlayerManager Player { get { return GameWorld.Game.playerManager; } }

	static PartyMember Hero(string name)
	{
		return Party.members.Concat(Party.memberBench).First(m => m.name == name);
	}

	static bool Fights(PartyMember hero)
	{
		return GameWorld.Game.queuedCommands.Concat(GameWorld.Game.pendingCommands)
			.Any(c => c is PartyAttackCommand && ((PartyAttackCommand)c).partyMember == hero);
	}

	[Fact]
	public void CallBringsABenchHeroIntoTheBattle()
	{
		GameWorld.Start();
		// The first travel takes about 30 s, so by 32 s the fight is on and the kills have paid
		// for the 10-boost call.
		GameWorld.Run("wait 32", "click Call", "wait 1");
		Assert.True(GameManager.battleMode);
		PartyMember mirel = Hero("Mirel");
		Assert.Contains("RightPopupPanel/WindowBg/heroName: Mirel", GameWorld.Run("show"));
		float boost = Player.boostExp;
		Assert.True(boost >= 10);

		GameWorld.Run("click addButton");
		Assert.Equal(boost - 10, Player.boostExp, 2);
		Assert.Contains(mirel, Party.members);
		GameWorld.Run("wait 2");
		string screen = GameWorld.Run("show");
		// A viewReference of 1 puts Mirel in the second slot: its skill button shows, and that
		// party button no longer takes clicks.
		Assert.Equal(1, mirel.viewReference);
		Assert.Contains("PartyView/SkillButton1/Label: Mirel's Keen Eye", screen);
		Assert.DoesNotContain("PartyView/PartyButton1 [click]", screen);
		Assert.True(Fights(mirel));
		// A call does not count as a summon, so the summon counter stays at zero.
		Assert.Equal(0, HeroGridPanel.summonCount);
	}

	[Fact]
	public void BoostRaisesAHeroAndRemoveBenchesItWithARefund()
	{
		GameWorld.Start();
		GameWorld.Run("wait 1");
		// 15 boost covers the first boost step, whose price the entry shows as 10.
		Player.AddBoost(15);
		GameWorld.Run("click Boost", "wait 1");
		PartyMember aldren = Hero("Aldren");
		float boost = Player.boostExp, dps = aldren.dps;
		Assert.Contains("RightPopupPanel/WindowBg/heroGrid/HeroEntry/boost: 10", GameWorld.Run("show"));

		GameWorld.Run("click boostButton");
		Assert.Equal(2, aldren.boost);
		Assert.Equal(boost - 10, Player.boostExp, 2);
		// Boost 2 doubles the hero's dps, and the next step's price doubles to 20.
		Assert.Equal(2 * dps, aldren.dps, 2);
		Assert.Contains("HeroEntry/boost: 20", GameWorld.Run("show"));

		GameWorld.Run("click removeButton");
		Assert.Contains(aldren, Party.memberBench);
		Assert.Equal(HeroPlacement.BENCH, aldren.placement);
		Assert.Equal(1, aldren.boost);
		// Removing the hero benches it at boost 1 and hands back the 10 spent, so boostExp is
		// restored and the empty slot's button takes clicks again.
		Assert.Equal(boost, Player.boostExp, 2);
		Assert.Contains("PartyView/PartyButton0 [click]", GameWorld.Run("show"));

		// In landscape the panel has no close button: Boost again slides the popup out.
		GameWorld.Run("click Boost", "wait 1");
		Assert.False(GameWorld.Game.viewManager.rightPopupPanel.open);
	}

	[Fact]
	public void ProfileEquipsFittingItemsThatOutlastALevelUpAndEvolves()
	{
		GameWorld.StartOnMap();
		Player.AddItem(Singleton<ItemFactory>.Instance.GetItem("Bronze Sword"));
		GameWorld.Run("click Party", "wait 1", "click addButton", "wait 1");
		PartyMember mirel = Hero("Mirel");
		string screen = GameWorld.Run("show");
		Assert.Contains("HeroProfilePanel(Clone)/WindowBg/nameValue: Mirel", screen);
		Assert.Contains("HeroProfilePanel(Clone)/WindowBg/damageValue: 7", screen);

		GameWorld.Run("click EquipButton0", "wait 1", "click useButton", "wait 1");
		screen = GameWorld.Run("show");
		Assert.Equal("Bronze Sword", mirel.equipments[0].name);
		Assert.DoesNotContain(Player.items, i => i.name == "Bronze Sword");
		Assert.Contains("HeroProfilePanel(Clone)/WindowBg/damageValue: 10", screen);
		Assert.DoesNotContain("EquipButton0 [click]", screen);
		Assert.DoesNotContain("ItemPopupPanel", screen);

		mirel.LevelUp();
		// Worked example: the level-up scales the base 7 by 1 + LEVELUP_PERCENTAGE, and the
		// sword's 3 (damage going from 7 to 10) is added on top, unscaled.
		Assert.Equal(7 * (1 + Constants.LEVELUP_PERCENTAGE) + 3, mirel.dps, 3);

		// The next hero's empty weapon slot takes a touch again.
		GameWorld.Run("click nextButton", "wait 1");
		screen = GameWorld.Run("show");
		Assert.DoesNotContain("nameValue: Mirel", screen);
		Assert.Contains("EquipButton0 [click]", screen);

		// Three items equipped: Evolve turns the hero into its evolution at the crystal.
		Player.AddItem(Singleton<ItemFactory>.Instance.GetItem("Leather Armor"));
		Player.AddItem(Singleton<ItemFactory>.Instance.GetItem("Copper Charm"));
		GameWorld.Run("click prevButton", "wait 1", "click EquipButton1", "wait 1", "click useButton", "wait 1");
		Assert.Contains("evolveButton takes no touch", GameWorld.Run("click evolveButton"));
		GameWorld.Run("click EquipButton2", "wait 1", "click useButton", "wait 1", "click evolveButton", "wait 1");
		for (int i = 0; i < 25; i++)
			GameWorld.Run("tap");
		GameWorld.Run("wait 8");
		// After the 25 taps and 8 s, Mirel is off the bench and the profile shows its evolution's
		// name.
		Assert.DoesNotContain(mirel, Party.memberBench);
		Assert.Contains("HeroProfilePanel(Clone)/WindowBg/nameValue: " + mirel.evolution, GameWorld.Run("show"));
	}

	static PartyMember SummonAtTheCrystal(string group, int seed)
	{
		GameWorld.Run("click Summon", "wait 1", "click " + group, "wait 1");
		Assert.Contains("CrystalPanel(Clone)", GameWorld.Run("show"));
		// Seeding just before the taps makes the pick repeatable: the same seed draws the same
		// hero.
		Random.InitState(seed);
		for (int i = 0; i < 25; i++)
			GameWorld.Run("tap");
		GameWorld.Run("wait 8");
		Assert.DoesNotContain("CrystalPanel", GameWorld.Run("show"));
		// A new hero joins the end of the bench; a duplicate adds none, so Last then returns the
		// earlier copy.
		return Party.memberBench.Last();
	}

	[Fact]
	public void TwentyFiveTapsOnTheCrystalSummonAHero()
	{
		GameWorld.StartOnMap();
		Player.AddResource("Gold", 1);
		int bench = Party.memberBench.Count;
		PartyMember hero = SummonAtTheCrystal("Minor Hero Summon", 3);

		Assert.Equal(bench + 1, Party.memberBench.Count);
		Assert.Contains(hero.name, Singleton<PartyFactory>.Instance.summonGroups["Minor Hero Summon"]);
		Assert.Equal(0, Player.GetResourceCount("Gold"));
		string screen = GameWorld.Run("show");
		Assert.Contains("HeroProfilePanel(Clone)/WindowBg/nameValue: " + hero.name, screen);

		GameWorld.Run("click confirmButton", "wait 1");
		Assert.Contains("SummonPanel(Clone)/RightPane/WindowBg/goldLabel: 0 Gold", GameWorld.Run("show"));
	}

	[Fact]
	public void SkillButtonRunsTheSkillForItsDurationThenCoolsDown()
	{
		GameWorld.Start();
		GameWorld.Run("wait 2");
		PlayerSkill guard = Hero("Aldren").activeSkill;
		Assert.Equal("Guard", guard.effect);
		Assert.Contains("PartyView/SkillButton0 [click]", GameWorld.Run("show"));

		GameWorld.Run("click SkillButton0");
		// Guard takes 0.3 off damage while it runs; 11 s later its timer is cleared, the reduction
		// is back to 0 and the cooldown has begun.
		Assert.Equal(0.3f, MathUtil.lessDamage, 3);
		Assert.DoesNotContain("SkillButton0 [click]", GameWorld.Run("show"));

		GameWorld.Run("wait 11");
		Assert.Null(guard.timer);
		Assert.Equal(0f, MathUtil.lessDamage, 3);
		Assert.NotNull(guard.cooldownTimer);
	}

	[Fact]
	public void CallIsRefusedWithoutBoostOrInAFullPartyAndCostsFollowLevelAndBoost()
	{
		GameWorld.Start();
		// One second in, with no boost yet, the call is refused and the party keeps its single
		// hero.
		Assert.Contains("addButton takes no touch", GameWorld.Run("wait 1", "click Call", "wait 1", "click addButton"));
		Assert.Single(Party.members);
		GameWorld.Run("click Call");

		// Three more bench heroes make enough to call four and fill a party of five.
		foreach (string name in new[] { "Novisse", "Wadjet", "Spring Sentry" })
			Party.AddMemberToBench(Singleton<PartyFactory>.Instance.GetPartyMember(name));
		PartyMember mirel = Hero("Mirel");
		mirel.LevelUp();
		// Mirel at level 2 costs 11 to call, where the level-1 calls above cost 10.
		Assert.Equal(11, MathUtil.GetHeroSummonCost(mirel));
		Player.AddBoost(1000);
		GameWorld.Run("click Call", "wait 1");
		for (int i = 0; i < 4; i++)
			GameWorld.Run("click addButton", "wait 2");
		Assert.Equal(5, Party.members.Count);
		// Each call cost its hero's price; the kills' runes brought boost meanwhile.
		Assert.Equal(1000 - Party.members.Skip(1).Sum(m => MathUtil.GetHeroSummonCost(m)) + Player.missionBoost, Player.boostExp, 2);
		// A full party of five refuses a sixth call, leaving one hero on the bench.
		Assert.Contains("addButton takes no touch", GameWorld.Run("click addButton"));
		Assert.Single(Party.memberBench);

		// Boost costs grow with boost; Remove at boost 1 gives back the call cost.
		float boost = Player.boostExp;
		mirel.IncreaseBoost();
		mirel.IncreaseBoost();
		// Worked example: Mirel's boost from 1 to 2 costs 10 and from 2 to 3 costs 20, 30 in all,
		// and the hero records those 30.
		Assert.Equal(boost - 10 - 20, Player.boostExp, 2);
		Assert.Equal(30, mirel.boostExp);
		PartyMember aldren = Hero("Aldren");
		aldren.LevelUp();
		GameWorld.Run("click Boost");
		boost = Player.boostExp;
		GameWorld.Run("click removeButton");
		Assert.DoesNotContain(aldren, Party.members);
		// Aldren, raised to level 2 and still at boost 1, brings back 11, the same as Mirel's
		// level-2 call price.
		Assert.Equal(boost + 11, Player.boostExp, 2);
	}

	[Fact]
	public void ADuplicateSummonGivesExpAndTooLittleGoldSummonsNothing()
	{
		GameWorld.StartOnMap();
		GameWorld.Run("click Summon", "wait 1", "click Minor Hero Summon", "wait 1");
		string screen = GameWorld.Run("show");
		Assert.Contains("messageLabel: You do not have enough gold.", screen);
		// Without gold the summon stops at a message, and no crystal opens.
		Assert.DoesNotContain("CrystalPanel", screen);

		Player.AddResource("Gold", 2);
		PartyMember hero = SummonAtTheCrystal("Minor Hero Summon", 5);
		int bench = Party.memberBench.Count;
		GameWorld.Run("click confirmButton", "wait 1");
		// Seed 5 again draws the same hero, so no second copy joins, and 3 s later the duplicate
		// has raised that hero to level 2.
		Assert.Same(hero, SummonAtTheCrystal("Minor Hero Summon", 5));
		Assert.Equal(bench, Party.memberBench.Count);
		Assert.Equal(0, Player.GetResourceCount("Gold"));
		GameWorld.Run("wait 3");
		Assert.Equal(2, hero.level);
		Assert.Contains("HeroProfilePanel(Clone)/WindowBg/levelValue: Level 2", GameWorld.Run("show"));
	}

	[Fact]
	public void ItemPopupListsOnlyFittingEquipmentOnPagesOfNine()
	{
		GameWorld.StartOnMap();
		for (int i = 0; i < 10; i++)
			Player.AddItem(Singleton<ItemFactory>.Instance.GetItem("Bronze Sword"));
		List<string> errors = new List<string>();
		System.Action<string> log = line => { if (line.StartsWith("[Error]")) errors.Add(line); };
		Debug.onLog += log;
		GameWorld.Run("click Party", "wait 1", "click addButton", "wait 1", "click EquipButton1", "wait 1");
		// No armor in the inventory fits slot 1, so its popup shows the empty message and Use
		// refuses.
		Assert.False(Player.CanEquip("Armor", 1));
		Assert.Contains("ItemPopupPanel(Clone)/WindowBg/emptyLabel: You have no equipment that fits this slot.", GameWorld.Run("show"));
		Assert.Contains("useButton takes no touch", GameWorld.Run("click useButton", "click ItemPopupPanel(Clone)/WindowBg/closeButton", "wait 1", "click EquipButton0", "wait 1"));

		const string popup = "click ItemPopupPanel(Clone)/WindowBg/";
		// The last cell of the first page selected, then the one cell of the next page takes the selection.
		GameWorld.Run(popup + "grid/Cell(Clone)#8", popup + "nextButton", "wait 1", popup + "grid/Cell", popup + "useButton", "wait 1");
		Debug.onLog -= log;
		Assert.Empty(errors);
		// Equipping one sword off the second page leaves nine, and no error is logged along the
		// way.
		Assert.Equal(9, Player.items.Count(i => i.name == "Bronze Sword"));
	}
}
