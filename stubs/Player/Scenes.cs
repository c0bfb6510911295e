// Stand-in for the game's two Unity scenes: the title and "TestSceneLandscape", built from short descriptions
// when Application.LoadLevel asks for them.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds a scene by name.
/// </summary>
public static class Scenes
{
	public const string TITLE = "Title";
	public const string MAIN = "TestSceneLandscape";

	/// The map's pins, one a mission of InputFiles/Missions.
	static readonly string[] PINS = { "Beginnings: Tutorial", "Whispering Woods", "Sunken Crypt" };

	public static void Build(string name)
	{
		Console.WriteLine("[Scene] " + name);
		if (name == TITLE)
			BuildTitle();
		else if (name == MAIN)
			BuildMain();
	}

	static void BuildTitle()
	{
		GameObject camera = Wiring.Make("Main Camera", null, typeof(Camera));
		camera.tag = "MainCamera";
		GameObject title = Wiring.Make("TitleScene", null);
		title.SetActive(false);
		title.AddComponent<TitleScene>();
		Wiring.Wire(title);
		title.SetActive(true);
	}

	/// <summary>
	/// GameManager first (its Start runs before ViewManager's), then the UI root with ViewManager and the
	/// battlefield; everything is wired while inactive, then switched on.
	/// </summary>
	static void BuildMain()
	{
		Wiring.Make("Main Camera", null, typeof(Camera));
		Prefabs.Pools(null);
		GameObject game = Wiring.Make("GameManager", null);
		GameObject uiRoot = Wiring.Make("UI Root", null);
		game.SetActive(false);
		uiRoot.SetActive(false);
		GameManager gm = game.AddComponent<GameManager>();
		// The landscape scene, as its name says: panels dock in the left, mid and right panes.
		gm.lansdscape = true;
		Wiring.Make("Camera", uiRoot.transform, typeof(Camera), typeof(UICamera));
		Wiring.Make("SpineUICamera", uiRoot.transform, typeof(Camera));
		Transform bars = Wiring.Make("Lifebars", uiRoot.transform).transform;

		ViewManager view = Wiring.Child<ViewManager>("ViewManager", uiRoot.transform);
		view.uiRoot = uiRoot;
		gm.viewManager = view;
		view.monsterView = Wiring.Child<MonsterView>("MonsterView", uiRoot.transform);
		view.monsterView.monsters = Slots<MonsterSprite>("Monster", Constants.MAX_ENEMY_NUM, view.monsterView.transform, bars);
		view.partyView = Wiring.Child<PartyView>("PartyView", uiRoot.transform);
		view.partyView.members = Slots<HeroSprite>("Hero", Constants.MEMBER_COUNT, view.partyView.transform, bars);
		view.partyView.playerSprite = Slots<HeroSprite>("Player", 1, view.partyView.transform, bars)[0];
		view.partyView.skillButtons = new List<UIButton>();
		view.partyView.partyButtons = new List<GameObject>();
		for (int i = 0; i < Constants.MEMBER_COUNT; i++)
		{
			UIButton skill = Wiring.Child<UIButton>("SkillButton" + i, view.partyView.transform);
			Wiring.Child<UILabel>("Label", skill.transform);
			view.partyView.skillButtons.Add(skill);
			view.partyView.partyButtons.Add(Wiring.Make("PartyButton" + i, view.partyView.transform));
		}
		view.scrollableMap = Wiring.Child<ScrollableMap>("Map", uiRoot.transform);
		view.scrollableMap.missionPanel = Wiring.Child<MissionsPanel>("MissionsPanel", uiRoot.transform);
		view.scrollableMap.missionPanel.missionButtons = new List<MissionButton> { Wiring.Child<MissionButton>("MissionButton", view.scrollableMap.missionPanel.transform) };
		foreach (string mission in PINS)
			Wiring.Child<MapPin>(mission, view.scrollableMap.transform).missionId = mission;
		EnergyBar energyBar = Wiring.Child<EnergyBar>("EnergyBar", uiRoot.transform);
		energyBar.tooltipPrefab = Resources.Load("Prefabs/GUI/Tooltip") as GameObject;
		// The energy label stays on the map, where the ViewManager object is off.
		view.energyText = Wiring.Child<UILabel>("energyText", energyBar.transform);
		view.energyIcon = Wiring.Child<UISprite>("energyIcon", energyBar.transform);
		MissionButton card = view.scrollableMap.missionPanel.missionButtons[0];
		card.tooltipPrefab = Resources.Load("Prefabs/GUI/Tooltip") as GameObject;
		// The reward icon to copy, the begin button's label, the page buttons.
		card.rewardsGrid = Wiring.Child<UIGrid>("rewardsGrid", card.transform);
		card.rewardEntries = new List<GameObject> { Wiring.Make("Reward", card.rewardsGrid.transform) };
		Wiring.Child<UISprite>("Chance", card.rewardEntries[0].transform);
		card.button = Wiring.Child<UIButton>("button", card.transform);
		Wiring.Child<UILabel>("Label", card.button.transform);
		view.scrollableMap.missionPanel.prevButton = Wiring.Make("prevButton", view.scrollableMap.missionPanel.transform, typeof(UIButton));
		view.scrollableMap.missionPanel.nextButton = Wiring.Make("nextButton", view.scrollableMap.missionPanel.transform, typeof(UIButton));
		// The panes that landscape panels dock in.
		view.leftPane = Wiring.Child<UIWidget>("LeftPane", uiRoot.transform);
		view.midPane = Wiring.Child<UIWidget>("MidPane", uiRoot.transform);
		view.rightPane = Wiring.Child<UIWidget>("RightPane", uiRoot.transform);
		view.rightPopupPanel = Wiring.Make("RightPopupPanel", uiRoot.transform, typeof(UIWidget), typeof(PopupPanel)).GetComponent<PopupPanel>();
		view.warningPane = Wiring.Make("WarningPane", uiRoot.transform, typeof(UIWidget), typeof(LoopingBanner)).GetComponent<LoopingBanner>();
		view.warningPane.banner = Wiring.Child<UISprite>("Banner", view.warningPane.transform);
		view.warningPane.labelSpawnTime = 1.5f;
		view.warningPane.labelSlideTime = 3f;
		// The bottom bar in the two groups that ViewManager switches: the map's and the battle's.
		view.missionButtons = Wiring.Make("MissionButtons", uiRoot.transform);
		view.battleButtons = Wiring.Make("BattleButtons", uiRoot.transform);
		view.levelUpButton = BottomButton("Boost", view.battleButtons);
		view.summonButton2 = BottomButton("Call", view.battleButtons);
		view.blessingButton = BottomButton("Pray", view.battleButtons);
		view.statButton1 = BottomButton("Stats", view.battleButtons);
		view.summonButton = BottomButton("Summon", view.missionButtons);
		view.partyButton = BottomButton("Party", view.missionButtons);
		view.artifactButton = BottomButton("Items", view.missionButtons);
		// Achievements pair with the map group, as ShowAchievementsPanel dims its labels; options is reached everywhere.
		view.achieveButton = Wiring.Make("achieveButton", view.missionButtons.transform);
		view.optionButton = Wiring.Make("optionButton", uiRoot.transform);

		Wiring.Wire(game);
		Wiring.Wire(uiRoot);
		view.scrollableMap.missionPanel.gameObject.SetActive(false);
		game.SetActive(true);
		uiRoot.SetActive(true);
		// A slot that its view hid before it ever showed keeps its bar hidden, as the scene holds it.
		foreach (HeroSprite hero in view.partyView.members)
			hero.lifebar.gameObject.SetActive(hero.gameObject.activeInHierarchy);
		view.partyView.playerSprite.lifebar.gameObject.SetActive(view.partyView.playerSprite.gameObject.activeInHierarchy);
		foreach (MonsterSprite monster in view.monsterView.monsters)
			monster.lifebar.gameObject.SetActive(monster.gameObject.activeInHierarchy);
	}

	/// <summary>
	/// A button of the bottom bar, with its label and the notice mark that UpdateButtonNotifs shows.
	/// </summary>
	static GameObject BottomButton(string name, GameObject group)
	{
		GameObject button = Wiring.Make(name, group.transform, typeof(UIButton));
		Wiring.Child<UILabel>("Label", button.transform);
		Wiring.Make("Notif", button.transform);
		return button;
	}

	/// <summary>
	/// Battlefield slots: a sprite with its skeleton and collider, its life bar under the UI root (awake before
	/// the slot, which fills it when switched on).
	/// </summary>
	static List<T> Slots<T>(string name, int count, Transform parent, Transform bars) where T : MonoBehaviour
	{
		List<T> slots = new List<T>();
		for (int i = 0; i < count; i++)
		{
			GameObject slot = Wiring.Make(name + i, parent, typeof(SkeletonAnimation), typeof(BoundingBoxFollower), typeof(T));
			GameObject bar = Wiring.Make(name + i + "Life", bars, typeof(UISprite), typeof(UISlider), typeof(CustomProgressBar));
			Wiring.Child<UISprite>("Foreground", bar.transform);
			typeof(T).GetField("lifebar").SetValue(slot.GetComponent<T>(), bar.GetComponent<CustomProgressBar>());
			slots.Add(slot.GetComponent<T>());
		}
		return slots;
	}
}
