// Stand-in for the prefab assets that Resources.Load finds under Prefabs/: each is built from a short
// description as an asset (outside the scene), wired like a scene object.
using System;
using System.Collections.Generic;
using System.Reflection;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// Builds the prefab for a Resources path, or null. A GUI prefab X is an object X carrying the script X (or the
/// one SCRIPTS names) with a WindowBg child that holds its content; what wiring can't know is set here.
/// </summary>
public static class Prefabs
{
	const string GUI = "Prefabs/GUI/";

	/// <summary>
	/// GUI prefabs whose script has another name; null: no script.
	/// </summary>
	static readonly Dictionary<string, Type> SCRIPTS = new Dictionary<string, Type>
	{
		{ "CMBTutorial", typeof(CustomMessageBox) },
		{ "IAPSkillPanel", typeof(GoldSkillPanel) },
		{ "StatsPanel", typeof(MissionStatsPanel) },
		{ "MetaHeroGridPanel", typeof(HeroGridPanel) },
		{ "AchievementsPanel", typeof(AchievementsPanel) },
		{ "RewardPanel", null },
	};

	static readonly string[] MARKERS = { "MiniBossMarker", "BossMarker", "SuperBossMarker" };

	static UIAtlas atlas;

	public static GameObject Load(string path)
	{
		if (path.StartsWith(GUI))
			return Panel(path.Substring(GUI.Length));
		if (path.StartsWith(Constants.BG_PREFAB_DIR))
			return Background(path.Substring(Constants.BG_PREFAB_DIR.Length));
		if (path == "Prefabs/Audio/BGMManager")
			return Asset("BGMManager", typeof(AudioSource), typeof(BGMManager));
		if (path == "Prefabs/Audio/SFXManager")
			return Asset("SFXManager", typeof(AudioSource), typeof(SFXManager));
		return null;
	}

	static GameObject Asset(string name, params Type[] components)
	{
		GameObject go = Runtime.MakeAsset(new GameObject(name));
		foreach (Type type in components)
			go.AddComponent(type);
		return go;
	}

	static GameObject Panel(string name)
	{
		if (Array.IndexOf(MARKERS, name) >= 0)
			return Asset(name, typeof(UISprite));
		Type script;
		if (!SCRIPTS.TryGetValue(name, out script))
		{
			script = Type.GetType(name);
			if (script == null || !typeof(MonoBehaviour).IsAssignableFrom(script))
				return null;
		}
		GameObject root = Asset(name);
		FieldInfo bgField = script == null ? null : script.GetField("windowBG");
		Type bgType = bgField != null && typeof(UIWidget).IsAssignableFrom(bgField.FieldType) ? bgField.FieldType : typeof(UIWidget);
		Transform window = Wiring.Make("WindowBg", root.transform, bgType).transform;
		if (script != null)
		{
			Component c = root.AddComponent(script);
			if (bgField != null)
				bgField.SetValue(c, bgField.FieldType == typeof(GameObject) ? (object)window.gameObject : window.GetComponent(bgType));
			Describe(c, root.transform);
		}
		else if (name == "RewardPanel")
		{
			// EnemyManager.DisplayRewards: the text, the OK button and a grid with one hero row to copy.
			Wiring.Child<UILabel>("RewardLabel", window);
			Button("ConfirmButton", window);
			Wiring.Child<HeroRewardEntry>("HeroRewardEntry", Wiring.Child<UIGrid>("Grid", window).transform);
		}
		Wiring.Wire(root);
		if (script == typeof(ItemPanel))
		{
			// Each action pane holds its own labels and buttons (expandButton in expandPane...).
			foreach (string pane in new[] { "expand", "con", "art", "equip" })
			{
				Transform paneTransform = root.transform.Find(pane + "Pane");
				foreach (Transform child in Children(root.transform))
				{
					if (child.name.StartsWith(pane) && child != paneTransform)
						child.SetParent(paneTransform, false);
				}
			}
		}
		foreach (Transform child in Children(root.transform))
		{
			if (child != window)
				child.SetParent(window, false);
		}
		Buttons(root);
		if (atlas == null)
			atlas = Asset("Atlas", typeof(UIAtlas)).GetComponent<UIAtlas>();
		foreach (UISprite sprite in root.GetComponentsInChildren<UISprite>(true))
			sprite.atlas = atlas;
		return root;
	}

	static List<Transform> Children(Transform parent)
	{
		List<Transform> children = new List<Transform>();
		foreach (Transform child in parent)
			children.Add(child);
		return children;
	}

	/// <summary>
	/// Lists, templates, prefab references and the parts found by name, per script.
	/// </summary>
	static void Describe(Component script, Transform root)
	{
		switch (script)
		{
			case HeroGridPanel p:
				p.grid = Wiring.Child<UIGrid>("grid", root);
				p.gridButtons = new List<GameObject> { Cell(p.grid.transform, "Icon", "Highlight") };
				break;
			case ItemPopupPanel p:
				p.grid = Wiring.Child<UIGrid>("grid", root);
				p.gridButtons = new List<GameObject> { Cell(p.grid.transform, "Highlight") };
				p.tooltipPrefab = Resources.Load(GUI + "Tooltip") as GameObject;
				break;
			case ItemPanel p:
				p.grid = Wiring.Child<UIGrid>("grid", root);
				p.gridButtons = new List<GameObject> { Cell(p.grid.transform, "BG") };
				Wiring.Child<UILabel>("Count", p.gridButtons[0].transform);
				p.expandButton = CostButton("expandButton", root);
				p.conBreakButton = CostButton("conBreakButton", root);
				p.artUpgradeButton = CostButton("artUpgradeButton", root);
				p.artBreakButton = CostButton("artBreakButton", root);
				break;
			case RaidPanel p:
				p.grid = Wiring.Child<UIGrid>("grid", root);
				p.gridButtons = new List<GameObject> { Cell(p.grid.transform, "HeroIcon", "SelectDarken", "SelectMark") };
				break;
			case LevelUpPanel p:
				p.heroGrid = Wiring.Child<UIGrid>("heroGrid", root);
				p.entries = new List<HeroEntry> { Wiring.Child<HeroEntry>("HeroEntry", p.heroGrid.transform) };
				break;
			case ArtifactsPanel p:
				p.grid = Wiring.Child<UIGrid>("grid", root);
				p.entries = new List<ArtifactEntry> { Wiring.Child<ArtifactEntry>("ArtifactEntry", p.grid.transform) };
				break;
			case SummonPanel p:
				p.grid = Wiring.Child<UIGrid>("grid", root);
				p.summonButtons = new List<GameObject> { Button("SummonButton", p.grid.transform) };
				break;
			case BuyGoldPanel p:
				p.buyButtons = new List<GameObject>();
				p.countLabels = new List<UILabel>();
				p.goldLabels = new List<UILabel>();
				for (int i = 0; i < 4; i++)
				{
					GameObject buy = Button("BuyButton" + i, root);
					p.buyButtons.Add(buy);
					p.countLabels.Add(Wiring.Child<UILabel>("Count", buy.transform));
					p.goldLabels.Add(Wiring.Child<UILabel>("Gold", buy.transform));
				}
				break;
			case HeroProfilePanel p:
				p.equipButtons = new List<UIButton>();
				for (int i = 0; i < 3; i++)
				{
					UIButton equip = Wiring.Child<UIButton>("EquipButton" + i, root);
					Wiring.Make("Notif", equip.transform, typeof(UISprite));
					Wiring.Make("Plus", equip.transform, typeof(UISprite));
					p.equipButtons.Add(equip);
				}
				p.itemPopupPrefab = Resources.Load(GUI + "ItemPopupPanel") as GameObject;
				break;
			case CrystalPanel p:
				p.crystalPrefab = Asset("Crystal", typeof(CrystalMembers));
				Wiring.Wire(p.crystalPrefab);
				break;
			case AchievementsPanel p:
				p.grid = Wiring.Child<UIGrid>("grid", root);
				p.entry = Wiring.Make("Entry", p.grid.transform);
				Wiring.Child<UILabel>("Label", p.entry.transform);
				Button("ClaimButton", p.entry.transform);
				break;
			case OptionsPanel p:
				// Made here so that wiring doesn't hand it a grid of the scene.
				p.buttonGrid = Wiring.Child<UIGrid>("buttonGrid", root);
				break;
		}
	}

	/// <summary>
	/// A grid cell to copy: sprites found by name, an icon added by the code.
	/// </summary>
	static GameObject Cell(Transform grid, params string[] sprites)
	{
		GameObject cell = Wiring.Make("Cell", grid);
		foreach (string sprite in sprites)
			Wiring.Make(sprite, cell.transform, typeof(UISprite));
		return cell;
	}

	static GameObject Button(string name, Transform parent)
	{
		GameObject button = Wiring.Make(name, parent, typeof(UIButton));
		Wiring.Child<UILabel>("Label", button.transform);
		return button;
	}

	static GameObject CostButton(string name, Transform parent)
	{
		GameObject button = Button(name, parent);
		Wiring.Child<UILabel>("CostLabel", button.transform);
		return button;
	}

	/// <summary>
	/// Every GameObject field named ...Button is a button with a label, as the code reads them.
	/// </summary>
	static void Buttons(GameObject root)
	{
		foreach (MonoBehaviour script in root.GetComponentsInChildren<MonoBehaviour>(true))
		{
			foreach (FieldInfo field in script.GetType().GetFields())
			{
				GameObject button = field.FieldType == typeof(GameObject) && field.Name.EndsWith("Button") ? (GameObject)field.GetValue(script) : null;
				if (button == null || button.GetComponent<UIButton>() != null)
					continue;
				button.AddComponent<UIButton>();
				if (button.GetComponentInChildren<UILabel>(true) == null)
					Wiring.Child<UILabel>("Label", button.transform);
			}
		}
	}

	/// <summary>
	/// A stage background: two ground tiles scrolling left in turn, and a layer of decorations.
	/// </summary>
	static GameObject Background(string name)
	{
		GameObject root = Asset(name);
		GameObject prop = Asset(name + "Prop", typeof(tk2dSprite), typeof(Renderer), typeof(ParallaxEffect));
		prop.GetComponent<Renderer>().localBounds = new Bounds(Vector3.zero, new Vector3(2f, 2f, 0f));
		LayerHandler layer = Wiring.Child<LayerHandler>("Layer", root.transform);
		layer.layerObjects = new List<GameObject> { prop };
		layer.frequency = 3f;
		layer.moveSpeed = 2f;
		ParallaxEffect[] tiles = new ParallaxEffect[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject tile = Wiring.Make("Ground" + i, root.transform, typeof(tk2dSprite), typeof(Renderer));
			tile.transform.localPosition = new Vector3(20f * i, -3f, 0f);
			tile.GetComponent<Renderer>().localBounds = new Bounds(Vector3.zero, new Vector3(20f, 4f, 0f));
			tiles[i] = tile.AddComponent<ParallaxEffect>();
			tiles[i].moveSpeed = 2f;
			tiles[i].direction = MoveDirection.LEFT;
			tiles[i].playOnAwake = true;
		}
		tiles[0].refObject = tiles[1].GetComponent<tk2dSprite>();
		tiles[1].refObject = tiles[0].GetComponent<tk2dSprite>();
		root.AddComponent<BackgroundManager>().spineAnims = new List<SkeletonAnimation>();
		return root;
	}

	/// <summary>
	/// The scene's spawn pools with their prefabs: Effects, UI, and the stage backgrounds with their
	/// decorations.
	/// </summary>
	public static void Pools(Transform parent)
	{
		SpawnPool effects = Pool("Effects", parent);
		Effect(effects, "Rune", typeof(tk2dSprite));
		Effect(effects, "RuneParticles");
		Effect(effects, "Tap", typeof(SkeletonAnimation), typeof(Tap));
		Effect(effects, "Slash", typeof(tk2dSprite), typeof(Slash)).GetComponent<Slash>().targetScale = Vector3.one;
		Effect(effects, "Burst", typeof(tk2dSprite), typeof(Burst)).GetComponent<Burst>().targetScale = Vector3.one;
		Effect(effects, "Shine", typeof(tk2dSprite), typeof(Shine)).GetComponent<Shine>().targetScale = Vector3.one;
		Effect(effects, "Spark", typeof(tk2dSprite), typeof(Spark));
		Effect(effects, "AttackVfx", typeof(SkeletonAnimation), typeof(AttackVfx)).GetComponent<AttackVfx>().anim = "animation";
		Effect(effects, "GroupVfx", typeof(SkeletonAnimation), typeof(GroupVfx)).GetComponent<GroupVfx>().anim = "animation";
		foreach (string name in new[] { "GroundRingCall", "VFXBoost", "BuffVFXDefault" })
			Effect(effects, name, typeof(SkeletonAnimation), typeof(SpineAnimHandler));

		TextPromptFader fader = Effect(Pool("UI", parent), "TextPromptFader", typeof(UILabel), typeof(TextPromptFader)).GetComponent<TextPromptFader>();
		fader.label = fader.GetComponent<UILabel>();

		SpawnPool backgrounds = Pool("Background", parent);
		SpawnPool layerObjects = Pool("LayerObjects", parent);
		TextAsset stages = Resources.Load("InputFiles/Stages") as TextAsset;
		string[] rows = stages.text.Split('\n');
		for (int i = 1; i < rows.Length; i++)
		{
			string[] cells = rows[i].Trim().Split(',');
			if (cells.Length < 2 || cells[0] == "" || backgrounds.prefabs.ContainsKey(cells[1]))
				continue;
			GameObject background = Resources.Load(Constants.BG_PREFAB_DIR + cells[1]) as GameObject;
			backgrounds.CreatePrefabPool(new PrefabPool(background.transform));
			foreach (GameObject layerObject in background.GetComponentInChildren<LayerHandler>(true).layerObjects)
				layerObjects.CreatePrefabPool(new PrefabPool(layerObject.transform));
		}
	}

	static SpawnPool Pool(string name, Transform parent)
	{
		return Wiring.Child<SpawnPool>(name, parent);
	}

	static GameObject Effect(SpawnPool pool, string name, params Type[] components)
	{
		GameObject prefab = Asset(name, components);
		pool.CreatePrefabPool(new PrefabPool(prefab.transform));
		return prefab;
	}
}
