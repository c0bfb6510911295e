/*
 * Tests the systems around battles: prayer blessings and their effects, gold packs bought through
 * the store, achievements and their claims, the stats panel, the options panel's sound, save and
 * quit, tutorial prompts and the player level-up panel. Pm reads the player manager anew on each
 * access, so it follows the game that each GameWorld.Start replaces. Bless, which SaveTests also
 * calls, forces a given blessing by reseeding Unity's random generator and praying again until
 * that blessing comes up.
 */
using UnityEngine;
using Xunit;

public class MetaTests
{
	static PlayerManager Pm
	{
		get { return GameWorld.Game.playerManager; }
	}

	/// <summary>
	/// Prays (as the pray button does) until the blessing is the one named.
	/// </summary>
	internal static void Bless(string name)
	{
		// Seeds 0, 1, 2 and so on make each roll repeatable. Revert undoes the previous blessing
		// before the next roll, so effects do not pile up. If the named blessing is already
		// active, the loop does not run at all.
		for (int seed = 0; Pm.iapSkill == null || Pm.iapSkill.name != name; seed++)
		{
			if (Pm.iapSkill != null)
				Pm.iapSkill.Revert();
			UnityEngine.Random.InitState(seed);
			Pm.GetIAPSkill();
		}
	}

	[Fact]
	public void PrayBuysABlessingForTwentyGold()
	{
		GameWorld.Start();
		// A new game has no gold, so the prayer is refused and no blessing is set.
		GameWorld.Run("wait 2", "click Pray", "click prayButton");
		Assert.Contains("RightPopupPanel/WindowBg/messageLabel: You do not have enough gold.", GameWorld.Run("show"));
		Assert.Null(Pm.iapSkill);

		GameWorld.Run("click confirmButton");
		Pm.AddResource("Gold", 25);
		// The prayer costs 20, so 25 leaves 5. Once blessed, the screen shows the blessing's name
		// and the pray button can no longer be clicked.
		GameWorld.Run("click prayButton", "wait 1");
		Assert.Equal(5, Pm.GetResourceCount("Gold"));
		string screen = GameWorld.Run("show");
		Assert.Contains("PartyView/iapSkillLabel: " + StringsFactory.Instance.GetString(Pm.iapSkill.name + "_NAME") + " 1", screen);
		Assert.DoesNotContain("prayButton [click]", screen);
	}

	[Fact]
	public void BlessingsTripleGainsOrHalveMonstersUntilTheyRunOut()
	{
		GameWorld.Start();
		GameWorld.Run("wait 2");
		Bless("IAP_SKILL_3XGOLD");
		// Starting from zero gold, the 10 credited under the triple-gold blessing arrive as 30.
		Pm.AddResource("Gold", 10);
		Assert.Equal(30, Pm.GetResourceCount("Gold"));
		// Pushing the timer on by 119 s and waiting 1.1 s runs the blessing out; after that its
		// label is gone and gold is credited as given.
		Pm.iapSkill.timer.AddTime(119);
		GameWorld.Run("wait 1.1");
		Assert.Null(Pm.iapSkill);
		Assert.DoesNotContain("iapSkillLabel", GameWorld.Run("show"));
		float gold = Pm.GetResourceCount("Gold");
		Pm.AddResource("Gold", 10);
		Assert.Equal(gold + 10, Pm.GetResourceCount("Gold"));

		Bless("IAP_SKILL_3XBOOST");
		float boost = Pm.boostExp;
		GameWorld.Game.viewManager.partyView.RefreshExp(10);
		// Under the triple boost, 10 refreshed exp adds 30 to boostExp, compared to 3 decimal
		// places because the values are floats.
		Assert.Equal(boost + 30, Pm.boostExp, 3);

		// The tutorial cleared: the reward panel tells its 10 gold tripled, and as 10 again once the
		// blessing runs out while it is open, which OK credits.
		Bless("IAP_SKILL_3XGOLD");
		gold = Pm.GetResourceCount("Gold");
		Mission mission = GameWorld.Game.currentMission;
		// Forcing the counter to the total clears the tutorial mission and opens its reward panel
		// while the blessing is still active.
		mission.overallCounter = mission.GetEncounterTotal();
		GameWorld.Game.enemyManager.CheckCurrentEncounter();
		Assert.Contains(" / Gold: 30", GameWorld.Run("wait 0.1", "show"));
		Pm.iapSkill.timer.AddTime(119);
		// The open panel recomputes its gold once the blessing ends, and OK then credits the
		// untripled 10.
		Assert.Contains(" / Gold: 10", GameWorld.Run("wait 1.1", "show"));
		GameWorld.Run("click ConfirmButton");
		Assert.Equal(gold + 10, Pm.GetResourceCount("Gold"));

		GameWorld.Start();
		// Five seconds into a fresh game, a battle is running with an enemy to read.
		GameWorld.Run("wait 5");
		Assert.True(GameManager.battleMode);
		float hp = GameWorld.Game.currentEncounter.enemies[0].hp;
		Bless("IAP_SKILL_MONSTER_DEDUCT");
		GameWorld.Run("wait 0.04");
		// One short frame after the monster blessing, the first enemy has at most half its
		// previous hp; the 0.01 allows for float rounding.
		Assert.InRange(GameWorld.Game.currentEncounter.enemies[0].hp, 0, hp / 2 + 0.01f);
	}

	[Fact]
	public void BuyingGoldStaysUnpaidUnlessTheStorePays()
	{
		GameWorld.StartOnMap();
		GameWorld.Run("click Summon", "click buyGoldButton");
		// The Summon panel's buy-gold button opens the pack panel, whose fourth button is labeled
		// 1000.
		Assert.Contains("BuyGoldPanel(Clone)/RightPane/WindowBg/BuyButton3/Label: 1000", GameWorld.Run("show"));

		// Without the store paying, the purchase credits nothing and leads back to the Summon
		// panel.
		GameWorld.Run("click BuyButton0");
		Assert.Equal(0, Pm.GetResourceCount("Gold"));
		Assert.Contains("SummonPanel(Clone)", GameWorld.Run("show"));

		// A pack gives its count, also under a gold blessing.
		Bless("IAP_SKILL_3XGOLD");
		// Only the next purchase is paid: the pack credits GOLD_COUNT4 untripled, although the
		// triple-gold blessing is active.
		InAppBilling.PayNextPurchaseForTest();
		GameWorld.Run("click buyGoldButton", "click BuyButton3");
		Assert.Equal(Constants.GOLD_COUNT4, Pm.GetResourceCount("Gold"));

		GameWorld.Run("click buyGoldButton", "click BuyButton1");
		// This purchase is not paid, so gold stays at GOLD_COUNT4.
		Assert.Equal(Constants.GOLD_COUNT4, Pm.GetResourceCount("Gold"));
	}

	[Fact]
	public void AchievementsCountKillsAndBoostsAndAReachedTierIsClaimed()
	{
		// Achievements are read from their file before the game starts. The kills of ten seconds
		// of battle then show up as the Monster Slayer progress.
		AchievementManager.Instance.ParseFile();
		GameWorld.Start();
		GameWorld.Run("wait 10");
		Assert.True(Pm.missionMonsterKill > 0);
		Assert.Equal(Pm.missionMonsterKill, AchievementManager.Instance.achievements["Monster Slayer"].progress);

		// 10000 boost exp is enough to pay for the ten boosts that follow.
		Pm.boostExp = 10000;
		GameWorld.Run("click Boost");
		for (int i = 0; i < 10; i++)
			GameWorld.Run("click boostButton");
		// Achievements are offered on the map only.
		Assert.DoesNotContain("achieveButton", GameWorld.Run("show"));
		GameWorld.QuitToMap();
		GameWorld.Run("click achieveButton");
		string screen = GameWorld.Run("show");
		// Ten boosts reach the Hero Booster tier of 10, which can be claimed for 50 boost exp;
		// Boss Hunter has no reached tier, so it has no claim button.
		Assert.Contains("grid/Hero Booster/Label: Hero Booster: 10 / 10", screen);
		Assert.Contains("grid/Hero Booster/ClaimButton/Label: +50 Boost Exp", screen);
		Assert.DoesNotContain("Boss Hunter/ClaimButton", screen);

		float boost = Pm.boostExp;
		GameWorld.Run("click Hero Booster/ClaimButton");
		Assert.Equal(boost + 50, Pm.boostExp);
		screen = GameWorld.Run("show");
		// After the claim, the label counts toward the next tier, 50, and the claim button goes
		// away until that tier is reached.
		Assert.Contains("grid/Hero Booster/Label: Hero Booster: 10 / 50", screen);
		Assert.DoesNotContain("Hero Booster/ClaimButton", screen);
	}

	[Fact]
	public void StatsPanelShowsTheMissionsTotals()
	{
		GameWorld.Start();
		// A tap hits for the player's level's tap damage and the party's.
		GameWorld.Run("wait 5");
		Pm.level = 3;
		GameWorld.Run("tap", "tap", "wait 0.3");
		// At level 3, a tap's floating number is MathUtil.GetPlayerTap(3) plus the first member's
		// tapDamage. The two taps show as tapValue 2 in the stats panel.
		Assert.Contains("TextPromptFader001: " + (MathUtil.GetPlayerTap(3) + GameWorld.Game.partyManager.members[0].tapDamage), GameWorld.Run("show"));
		GameWorld.Run("click Stats");
		string screen = GameWorld.Run("show");
		Assert.Contains("RightPopupPanel/WindowBg/missionLabel: Beginnings: Tutorial", screen);
		Assert.Contains("tapValue: 2", screen);
		Assert.Contains("damageValue: " + MathUtil.GetNumericString(Pm.missionDamage), screen);

		GameWorld.Run("wait 5");
		Assert.True(Pm.missionMonsterKill > 0);
		screen = GameWorld.Run("show");
		Assert.Contains("mKillValue: " + Pm.missionMonsterKill, screen);
		Assert.Contains("boostExpValue: " + MathUtil.GetNumericString(Pm.missionBoost), screen);
	}

	[Fact]
	public void OptionsTurnSoundOffAndOn()
	{
		GameWorld.Start();
		GameWorld.Run("wait 2", "click optionButton", "click soundButton");
		// Turning sound off sets both managers to OFF and silences both AudioSources; turning it
		// on again restores MED at Constants.VOLUME_MED.
		Assert.Equal(VolumeLevel.OFF, SFXManager.Instance.Volume);
		Assert.Equal(VolumeLevel.OFF, BGMManager.Instance.Volume);
		// What both audio sources play at.
		Assert.Equal(0f, BGMManager.Instance.GetComponent<AudioSource>().volume);
		Assert.Equal(0f, SFXManager.Instance.GetComponent<AudioSource>().volume);
		Assert.Contains("soundButton/Label: Sound Off", GameWorld.Run("show"));

		GameWorld.Run("click soundButton");
		Assert.Equal(VolumeLevel.MED, SFXManager.Instance.Volume);
		Assert.Equal(VolumeLevel.MED, BGMManager.Instance.Volume);
		Assert.Equal(Constants.VOLUME_MED, BGMManager.Instance.GetComponent<AudioSource>().volume);
		Assert.Equal(Constants.VOLUME_MED, SFXManager.Instance.GetComponent<AudioSource>().volume);
		Assert.Contains("soundButton/Label: Sound On", GameWorld.Run("show"));

		GameWorld.Run("click closeButton");
		Assert.DoesNotContain("OptionsPanel", GameWorld.Run("show"));
		// Closing the panel also clears GUI_INPUT_MODE.
		Assert.False(ViewManager.GUI_INPUT_MODE);
	}

	[Fact]
	public void OptionsSaveAsksForASignInAndQuitEndsTheMission()
	{
		GameWorld.Start();
		GameWorld.Run("wait 2", "click optionButton", "click saveButton");
		// Save opens the Facebook connect panel, and cancel returns to the options panel.
		Assert.Contains("FbConnectPanel(Clone)/WindowBg/connectButton/Label: Connect", GameWorld.Run("show"));
		GameWorld.Run("click cancelButton");
		string screen = GameWorld.Run("show");
		Assert.DoesNotContain("FbConnectPanel", screen);
		Assert.Contains("OptionsPanel(Clone)/WindowBg/saveButton", screen);
		// Connecting without a Facebook sign-in closes the panel, and neither the save manager nor
		// Facebook is logged in.
		GameWorld.Run("click saveButton", "click connectButton", "wait 1");
		Assert.False(SaveManager.Instance.login);
		Assert.False(FacebookHelper.Instance.IsLoggedIn());
		Assert.DoesNotContain("FbConnectPanel", GameWorld.Run("show"));

		GameWorld.Run("click optionButton", "click quitButton");
		// Quit shows the reward panel; only its ConfirmButton ends the mission.
		Assert.Contains("RewardPanel(Clone)/WindowBg/ConfirmButton", GameWorld.Run("show"));
		GameWorld.Run("click ConfirmButton", "wait 1");
		Assert.Null(GameWorld.Game.currentMission);
		Assert.False(ViewManager.GUI_INPUT_MODE);
	}

	[Fact]
	public void TutorialPromptsShowInOrderOnceEachAndGo()
	{
		// Start returns the save directory that is restarted at the end of the test.
		string save = GameWorld.Start();
		GameWorld.Run("wait 2");
		Assert.Contains("CMBTutorial(Clone)/WindowBg/messageLabel: " + StringsFactory.Instance.GetString("TUTORIAL_TAP_HEAL"), GameWorld.Run("show"));
		// Enough boost exp moves the prompt from tap-heal on to boost, and only one prompt shows
		// at a time.
		Pm.boostExp = 100;
		GameWorld.Run("wait 1");
		string screen = GameWorld.Run("show");
		Assert.Contains("messageLabel: " + StringsFactory.Instance.GetString("TUTORIAL_BOOST"), screen);
		Assert.DoesNotContain(StringsFactory.Instance.GetString("TUTORIAL_TAP_HEAL"), screen);

		// The Boost panel's toggle brings up the boost-hero prompt, and boosting clears it.
		GameWorld.Run("click Boost", "click toggleButton", "wait 1");
		Assert.Contains("messageLabel: " + StringsFactory.Instance.GetString("TUTORIAL_BOOST_HERO"), GameWorld.Run("show"));
		GameWorld.Run("click boostButton");
		Assert.DoesNotContain("CMBTutorial", GameWorld.Run("show"));

		GameWorld.Start(saveDir: save);
		GameWorld.Run("wait 2");
		// The restart keeps the tutorial key at BOOST_HERO, so the prompt already dismissed is not
		// shown again.
		Assert.Equal(TutorialKey.BOOST_HERO, TutorialHandler.Instance.currentKey);
		Assert.DoesNotContain("CMBTutorial", GameWorld.Run("show"));
	}

	[Fact]
	public void PlayerLevelUpShowsItsPanel()
	{
		GameWorld.Start();
		GameWorld.Run("wait 10");
		// One exp short of the level 1 requirement: the quit mission's rewards still push the
		// player to level 2, and maxHp follows MathUtil.GetPlayerHp(2).
		Pm.levelExp = MathUtil.GetPlayerExpReq(1) - 1;
		GameWorld.Run("click optionButton", "click quitButton", "click ConfirmButton");
		Assert.Equal(2, Pm.level);
		Assert.Equal(MathUtil.GetPlayerHp(2), Pm.maxHp);
		string screen = GameWorld.Run("show");
		Assert.Contains("PlayerLevelPanel(Clone)/WindowBg/levelValue: 1 → 2", screen);
		// The panel lists each gain as old → new: energy cap 50 to 51 and tap damage 1 to 2.
		Assert.Contains("energyValue: 50 → 51", screen);
		Assert.Contains("tapValue: 1 → 2", screen);

		GameWorld.Run("click confirmButton", "wait 1");
		screen = GameWorld.Run("show");
		Assert.DoesNotContain("PlayerLevelPanel", screen);
		// A level up raises only the cap, so energy stays at 50 of 51.
		Assert.Contains("energyText: 50 / 51", screen);
		Assert.Null(GameWorld.Game.currentMission);

		// On the map, options are reached too, without the quit button.
		screen = GameWorld.Run("click optionButton", "show");
		Assert.Contains("OptionsPanel(Clone)/WindowBg/soundButton", screen);
		Assert.DoesNotContain("quitButton", screen);
	}
}
