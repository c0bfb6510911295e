/*
 * Drives the game through GameWorld's text commands to check three start-up paths: a title tap
 * leading into the tutorial mission and its first battle, table numbers reading correctly under a
 * comma-decimal culture, and the tutorial moving from tap-heal through boost to calling a hero.
 * Each test calls GameWorld.Start first, advances time with "wait" commands, then checks the
 * "show" screen dump or game state.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void TitleTapReachesTheTutorialBattle()
	{
		GameWorld.Start(title: true);
		// Before the tap the screen has no UI Root entries, so the title is still showing.
		Assert.DoesNotContain("UI Root", GameWorld.Run("show"));
		GameWorld.Run("wait 7", "tap", "wait 1");

		string screen = GameWorld.Run("show");
		Assert.Equal("Beginnings: Tutorial", GameWorld.Game.currentMission.name);
		Assert.Contains("UI Root/PartyView/SkillButton0/Label", screen);
		Assert.Contains("UI Root/BattleButtons/Boost [click]", screen);
		Assert.DoesNotContain("MissionButtons", screen);
		Assert.Single(GameWorld.Game.partyManager.members);

		// After 35 more seconds the first battle must have started and have enemies.
		GameWorld.Run("wait 35");
		Assert.True(GameManager.battleMode);
		Assert.NotEmpty(GameWorld.Game.currentEncounter.enemies);
	}

	[Fact]
	public void TablesReadTheSameWhereADecimalIsAComma()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// German culture writes 1.8 as "1,8", so these checks fail if table parsing follows the
		// current culture.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			GameWorld.Start();
			GameWorld.Run("wait 1");
			PartyManager party = GameWorld.Game.partyManager;
			Assert.Equal(1.8f, party.memberBench.Find(m => m.name == "Mirel").attackSpeed);
			Assert.Equal(0.3f, party.members[0].activeSkill.value);
			Assert.Equal(900f, EnemyFactory.Instance.GetMissionData("Whispering Woods").cooldownTime);
			// Camp's list volume 0.8 at the medium level 0.7.
			Assert.Equal(0.56f, BGMManager.Instance.GetComponent<AudioSource>().volume, 3);
		}
		finally
		{
			// Restores the previous culture so that later tests do not run under de-DE.
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void TutorialGoesFromTapHealThroughBoostToCallingAHero()
	{
		GameWorld.Start();
		GameWorld.Run("wait 1");
		Assert.Equal(TutorialKey.TAP_HEAL, TutorialHandler.Instance.currentKey);
		GameWorld.Game.playerManager.AddBoost(10);
		Assert.Contains("messageLabel: You have gathered boost exp.", GameWorld.Run("wait 0.1", "show"));

		// The Boost panel slides the right popup in, which moves the tutorial on.
		GameWorld.Run("click Boost", "wait 0.5");
		Assert.Equal(TutorialKey.BOOST_HERO, TutorialHandler.Instance.currentKey);
		GameWorld.Run("click Call", "wait 0.5");
		Assert.Contains("messageLabel: Pick a hero on the bench", GameWorld.Run("show"));
		// Tutorial progress is saved under this PlayerPrefs key as the enum's integer value.
		Assert.Equal((int)TutorialKey.CALL_HERO, UnityEngine.PlayerPrefs.GetInt("IncRpg_tutorial", 0));
	}
}
