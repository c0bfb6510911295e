/*
 * Plays games through GameWorld to check the inventory. It covers loot carried from a mission into
 * the inventory, expansion paid in gold, and using and breaking consumables and equipment with the
 * selection kept in place. It also checks that artifacts feed game statics and revert, and that
 * stackable items stack while indexes stay in order. Gain takes an item from ItemFactory into the
 * inventory and returns it, so a test keeps the object to level, revert or remove. Selected reads
 * a grid cell's background tint, which the panel uses to mark the chosen cell.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ItemTests
{
	static PlayerManager Pm
	{
		get { return GameWorld.Game.playerManager; }
	}

	static void NewGame()
	{
		GameWorld.Start();
		GameWorld.Run("wait 1");
	}

	static InventoryItem Gain(string id)
	{
		InventoryItem item = ItemFactory.Instance.GetItem(id);
		Pm.AddItem(item);
		return item;
	}

	/// <summary>
	/// Takes back what the game's artifacts added to the statics, which outlive a game in this process.
	/// </summary>
	static void RevertArtifacts()
	{
		// Each artifact is reverted before the list is emptied, so no bonus stays behind without
		// its artifact.
		foreach (Artifact artifact in Pm.artifacts)
			artifact.Revert();
		Pm.artifacts.Clear();
	}

	static bool Selected(ItemPanel panel, int slot)
	{
		// A cell counts as selected only when its BG sprite has exactly this tint.
		return panel.gridButtons[slot].transform.Find("BG").GetComponent<UISprite>().color == new Color(0, 1, 0.94f, 1);
	}

	[Fact]
	public void LootFoundInAMissionEndsInTheInventory()
	{
		GameWorld.Start();
		GameWorld.Run("wait 31", "click speed4Button");
		// Each round taps once and waits 0.3 s, for up to 600 rounds, until a hero reward entry
		// exists.
		for (int i = 0; i < 600 && UnityEngine.Object.FindObjectOfType<HeroRewardEntry>() == null; i++)
		{
			// After this many kills in a row with no drop, the next kill drops loot.
			GameWorld.Game.partyManager.lootMissCount = 1000;
			GameWorld.Run("tap", "wait 0.3");
		}
		Assert.NotEmpty(GameWorld.Game.partyManager.loots);
		// A loot key can appear more than once, so a count per key is built to compare with the
		// inventory.
		Dictionary<string, int> expected = new Dictionary<string, int>();
		foreach (KeyValuePair<string, LootData> loot in GameWorld.Game.partyManager.loots)
			expected[loot.Key] = (expected.ContainsKey(loot.Key) ? expected[loot.Key] : 0) + 1;

		GameWorld.Run("click ConfirmButton", "wait 1", "click Items");
		foreach (KeyValuePair<string, int> loot in expected)
			Assert.Equal(loot.Value, Pm.GetItemCount(loot.Key));
		Assert.Contains("itemCountLabel: " + Pm.items.Count + " / 8", GameWorld.Run("show"));
		// Confirming moves the loot into the inventory and empties the party's loot list.
		Assert.Empty(GameWorld.Game.partyManager.loots);
	}

	[Fact]
	public void ExpandCostsGoldAndTooLittleGoldShowsTheMessage()
	{
		GameWorld.StartOnMap();
		GameWorld.Run("click Items", "click expandButton");
		Assert.Contains("You do not have enough gold.", GameWorld.Run("show"));
		Assert.Equal(Constants.DEFAULT_INV_CAPACITY, Pm.invSlot);

		GameWorld.Run("click OK", "wait 1");
		// 3 gold pays for the first expansion exactly; the next one's cost shows as 6.
		Pm.AddResource("Gold", 3);
		GameWorld.Run("click Items", "click expandButton");
		string screen = GameWorld.Run("show");
		Assert.Equal(Constants.DEFAULT_INV_CAPACITY + InvExpansion.EXPAND_SLOTS, Pm.invSlot);
		Assert.Equal(0, Pm.GetResourceCount("Gold"));
		Assert.Contains("itemCountLabel: 1 / 12", screen);
		Assert.Contains("expandButton/CostLabel: 6", screen);
	}

	[Fact]
	public void UseAndBreakConsumablesAndEquipmentPastTheFirstPage()
	{
		GameWorld.StartOnMap();
		for (int i = 0; i < 15; i++)
			Gain("Bronze Sword");
		for (int i = 0; i < 3; i++)
			Gain("Energy Potion");
		Pm.UseResource("Energy", 20);

		// The potions follow the 15 swords, so the next page is opened to reach them.
		GameWorld.Run("click Items", "click nextButton", "click Cell", "click conUseButton");
		ItemPanel panel = UnityEngine.Object.FindObjectOfType<ItemPanel>();
		Assert.Equal(2, Pm.GetItemCount("Energy Potion"));
		Assert.True(Selected(panel, 0));

		GameWorld.Run("click conBreakButton");
		// Breaking a potion pays 1 gold and keeps the selection on the same cell, where a potion
		// remains.
		Assert.Equal(1, Pm.GetItemCount("Energy Potion"));
		Assert.Equal(1, Pm.GetResourceCount("Gold"));
		Assert.True(Selected(panel, 0));

		GameWorld.Run("click conUseButton");
		// The last potion refills energy to its maximum, and the stack is gone.
		Assert.Equal(Constants.MAX_ENERGY, Pm.GetResourceCount("Energy"));
		Assert.Equal(0, Pm.GetItemCount("Energy Potion"));
		// The last item gone, the one before it is selected, in its own cell.
		Assert.Contains("equipNameLabel: Bronze Sword", GameWorld.Run("show"));
		Assert.True(Selected(panel, 15));

		GameWorld.Run("click Cell(Clone)#3");
		Assert.Contains("equipNameLabel: Bronze Sword", GameWorld.Run("show"));
		GameWorld.Run("click equipBreakButton");
		Assert.Equal(14, Pm.GetItemCount("Bronze Sword"));
		// Breaking a sword from the middle of the list keeps the selection on cell 3.
		Assert.True(Selected(panel, 3));
	}

	[Fact]
	public void UpgradedArtifactRaisesHeroDamageAndBreakingRevertsIt()
	{
		GameWorld.StartOnMap();
		PartyMember hero = GameWorld.Game.partyManager.memberBench[0];
		float dps = hero.GetCurrentDPS();
		Gain("War Banner");
		Pm.AddResource("Gold", 1);
		GameWorld.Run("click Items", "click Cell(Clone)");
		string screen = GameWorld.Run("show");
		Assert.Contains("artNameLabel: War Banner", screen);
		Assert.Contains("artDescLabel: Heroes deal 2 more damage per second.", screen);
		// Worked example: the banner adds 2 dps at level 1 and costs 1 gold to upgrade; at level 2
		// it adds 4 and the next upgrade costs 2.
		Assert.Contains("artUpgradeButton/CostLabel: 1", screen);

		GameWorld.Run("click artUpgradeButton");
		screen = GameWorld.Run("show");
		Assert.Contains("artDescLabel: Heroes deal 4 more damage per second.", screen);
		Assert.Contains("artUpgradeButton/CostLabel: 2", screen);
		Assert.Equal(0, Pm.GetResourceCount("Gold"));
		Assert.Equal(dps + 4, hero.GetCurrentDPS(), 3);

		// Called into a mission, the hero shows the bonus and its first hit carries it, or 2 to 3 times that on a crit.
		GameWorld.Run("click closeButton", "click Beginnings: Tutorial", "wait 0.1", "click button", "wait 1");
		Pm.AddBoost(10);
		GameWorld.Run("click Call", "wait 1", "click addButton", "wait 2");
		Assert.Contains("PartyView/dpsLabel: " + (dps + 4), GameWorld.Run("show"));
		// Allows up to 40 s for the fight to begin, then up to 10 s for the first damage prompt.
		for (int i = 0; i < 400 && !GameManager.battleMode; i++)
			GameWorld.Run("wait 0.1");
		string prompt = null;
		for (int i = 0; i < 100 && prompt == null; i++)
			prompt = Array.Find(GameWorld.Run("wait 0.1", "show").Split('\n'), line => line.Contains("TextPromptFader"));
		// The number after ": " is parsed with the invariant culture, so a decimal point reads the
		// same on any machine's locale.
		float hit = float.Parse(prompt.Substring(prompt.IndexOf(": ") + 2), System.Globalization.CultureInfo.InvariantCulture);
		float damage = (dps + 4) * hero.attackSpeed;
		// For example, dps 10 at attack speed 1.5 hits for 15, or for 30 to 45 on a crit.
		Assert.True(Math.Abs(hit - damage) < 0.01f || (hit >= damage * 2 && hit <= damage * 3), prompt);

		GameWorld.Run("click optionButton", "click quitButton", "wait 3", "click ConfirmButton", "wait 1");
		float gold = Pm.GetResourceCount("Gold");
		GameWorld.Run("click Items", "click Cell(Clone)", "click artBreakButton");
		Assert.Equal(dps, hero.GetCurrentDPS(), 3);
		Assert.Empty(Pm.artifacts);
		// Breaking the upgraded banner takes its dps away, leaves no artifact and pays back 1
		// gold.
		Assert.Equal(gold + 1, Pm.GetResourceCount("Gold"));
	}

	[Fact]
	public void ArtifactsPanelListsArtifactsAndShowsOnesDetails()
	{
		GameWorld.StartOnMap();
		Gain("War Banner");
		Gain("Life Amulet");
		GameWorld.Run("click Items", "click Cell(Clone)", "click artIcon");
		string screen = GameWorld.Run("show");
		Assert.DoesNotContain("ItemPanel", screen);
		Assert.Contains("ArtifactsPanel(Clone)/RightPane/WindowBg/grid/ArtifactEntry/nameLabel: War Banner", screen);
		Assert.Contains("ArtifactEntry/levelLabel: Level 1", screen);
		Assert.Contains("ArtifactEntry(Clone)/nameLabel: Life Amulet", screen);

		GameWorld.Run("click ArtifactEntry(Clone)");
		screen = GameWorld.Run("show");
		Assert.Contains("ArtifactInfoPanel(Clone)/RightPane/WindowBg#2/nameLabel: Life Amulet", screen);
		Assert.Contains("ArtifactInfoPanel(Clone)/RightPane/WindowBg#2/descLabel: Heroes have 10 more hp.", screen);

		GameWorld.Run("click confirmButton");
		screen = GameWorld.Run("show");
		Assert.DoesNotContain("Artifact", screen);
		Assert.Contains("ItemPanel(Clone)", screen);
		RevertArtifacts();
	}

	[Fact]
	public void EachArtifactFeedsItsStatScalesWithLevelAndReverts()
	{
		NewGame();
		PartyMember hero = GameWorld.Game.partyManager.members[0];
		// Each entry scales its stat so that one artifact level reads as 1: War Banner adds 2 dps
		// a level, so dps is halved, and Iron Ward adds 0.05 reduction, so it is divided by 0.05.
		Dictionary<string, Func<float>> feeds = new Dictionary<string, Func<float>>
		{
			{ "Hourglass of Haste", () => MathUtil.speedReduction / 0.05f },
			{ "Troll Heart", () => MathUtil.addRegen },
			{ "Sage Tome", () => MathUtil.addBoost },
			{ "Giant Slayer Horn", () => MathUtil.bossHpReduction / 0.05f },
			{ "Assassin Fang", () => Pm.critBuff / 0.1f },
			{ "Wanderer Map", () => MathUtil.encounterLevelCoef / 0.1f },
			{ "Cursed Idol", () => MathUtil.enemyHpReduction / 0.05f },
			{ "Iron Ward", () => MathUtil.lessDamage / 0.05f },
			{ "War Banner", () => hero.GetCurrentDPS() / 2 },
			{ "Life Amulet", () => hero.maxHp / 10 },
			{ "Thrift Ring", () => MathUtil.boostReduction / 0.05f },
			{ "Golden Idol", () => Pm.GetResourceMultiplier("Gold") },
			{ "Traveler Pack", () => Pm.startingBoost / 10 },
			{ "Crystal Gauntlet", () => MathUtil.addTapDamage },
		};
		foreach (KeyValuePair<string, Func<float>> feed in feeds)
		{
			float before = feed.Value();
			Artifact artifact = (Artifact)Gain(feed.Key);
			Assert.Equal(before + 1, feed.Value(), 3);
			artifact.LevelUp();
			Assert.Equal(before + 2, feed.Value(), 3);
			// Each level-up raises the stat one step and sets the upgrade cost to the new level:
			// 2, then 3.
			Assert.Equal(2, artifact.cost);
			artifact.LevelUp();
			Assert.Equal(before + 3, feed.Value(), 3);
			Assert.Equal(3, artifact.cost);
			// Revert takes off all three levels before the item is removed by index, and the
			// artifact list ends empty.
			artifact.Revert();
			Pm.RemoveItem(artifact.index);
			Assert.Equal(before, feed.Value(), 3);
		}
		Assert.Empty(Pm.artifacts);

		// The chalice heals the player every 10 s of a mission, until it is broken.
		Artifact chalice = (Artifact)Gain("Spring Chalice");
		// 40 steps of 0.2 s give 8 s of game time in which to see a heal.
		Assert.True(HealSeen(40));
		chalice.Revert();
		Pm.RemoveItem(chalice.index);
		Assert.False(HealSeen(40));
	}

	/// <summary>
	/// True when within the steps the player, kept at 1 hp, heals by 5 or more in one step of 0.2 s.
	/// </summary>
	static bool HealSeen(int steps)
	{
		for (int i = 0; i < steps; i++)
		{
			// Hp is reset to 1 at each step, so only a heal within that step can lift it to 6 or
			// more.
			Pm.hp = 1;
			GameWorld.Run("wait 0.2");
			if (Pm.hp >= 6)
				return true;
		}
		return false;
	}

	[Fact]
	public void StackablesStackAndIndexesFollowTheList()
	{
		NewGame();
		for (int i = 0; i < 3; i++)
			Gain("Energy Potion");
		Gain("Bronze Sword");
		Gain("Bronze Sword");
		Assert.Equal(4, Pm.items.Count);
		// The three potions share one entry counted in itemStackCount; the two swords stay
		// separate.
		Assert.Equal(3, Pm.itemStackCount["Energy Potion"]);
		Assert.Equal(2, Pm.GetItemCount("Bronze Sword"));

		// Index 1 here is the potion stack; removing it takes one potion off, and the entry stays.
		Pm.RemoveItem(1);
		Assert.Equal(2, Pm.GetItemCount("Energy Potion"));
		Pm.ConsumeItem("Energy Potion", 2, true);
		Assert.Equal(0, Pm.GetItemCount("Energy Potion"));
		// Consuming the last two drops the stack's entry, and the items after it shift down so
		// each index matches its place in the list.
		Assert.Equal(3, Pm.items.Count);
		for (int i = 0; i < Pm.items.Count; i++)
			Assert.Equal(i, Pm.items[i].index);
		Gain("Energy Potion");
		Assert.Equal(1, Pm.itemStackCount["Energy Potion"]);
		// A new potion starts a fresh stack of 1 as a new entry at the end of the list, at index
		// 3.
		Assert.Equal(3, Pm.items[3].index);
	}
}
