/*
 * Drives the game's screen layout by switching between the mission map and the battle screen,
 * opening and closing menu panels, and running battle feedback such as monster deaths, experience
 * runes, life bars and a timescale clock. Awake builds the popup table and wires the buttons, then
 * Start hides the clock and warning banner before Init restores or starts a mission. Panels opened
 * through AddPanel are tracked by the instance ID of their "WindowBg" child. In landscape, windows
 * may be moved into the left, mid or right panes, and the Empty*Pane methods move them back before
 * RemovePanels destroys them. Killing a monster runs a chain of tweens and coroutines that ends by
 * refreshing experience displays and the button notifications.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using PathologicalGames;
using Spine.Unity;

/// <summary>
/// Manages the main UI flow between different views like Mission/Battle,
/// battle action popups, and opening/closing of modal meta window panels.
/// </summary>
public class ViewManager : MonoBehaviour {
    /// <summary>
    /// Monster slots are addressed by the same index that SetupMonsters gave each enemy, and party
    /// slots by member order.
    /// </summary>
    public MonsterView monsterView;
    public PartyView partyView;
    public UIPanel mainPanel;

    public GameObject uiRoot;
    public GameObject levelUpButton;
    public GameObject summonButton2;
    public GameObject statButton1;
    public GameObject partyButton;
    public GameObject blessingButton;
    public GameObject summonButton;
    public GameObject artifactButton;
    public GameObject achieveButton;
    public GameObject optionButton;

    /// <summary>
    /// Layout panes that PlaceLeft, PlaceMid and PlaceRight reparent windows into, and that the
    /// Empty*Pane methods undo. During a mission, rightPopupPanel takes the place of rightPane.
    /// </summary>
    public UIWidget leftPane;
    public UIWidget rightPane;
    public UIWidget midPane;
    public PopupPanel rightPopupPanel;

    public GameObject missionButtons;
    public GameObject battleButtons;
    public ScrollableMap scrollableMap;
    public UISprite overlay;
    public LoopingBanner warningPane;
    public LocationBar locationBar;
    public TapArea tapArea;

    public Transform powerFX;
    public UISprite boostIcon;
    public GameObject wallpaper;

    public UILabel boostText;
    public UISprite energyIcon;
    public UILabel energyText;

    public SkeletonAnimation timescaleClock;
    public Camera mainCam;

    /// <summary>
    /// Global flag set by NotifyModal, true while a modal window has paused the game.
    /// </summary>
    public static bool GUI_INPUT_MODE = false;
    [HideInInspector]
    public MissionStatsPanel missionStats;


    /// <summary>
    /// Each button sets the game speed factor to 1, 2 or 4 through TimeManager.
    /// </summary>
    public GameObject speed1Button;
    public GameObject speed2Button;
    public GameObject speed4Button;

    /// <summary>
    /// Open popup roots, keyed by the instance ID of their "WindowBg" child rather than the root,
    /// so the Empty*Pane methods can recognise a window that was moved into a pane.
    /// </summary>
    Dictionary<int,GameObject> currentPopups;

    void Awake() {
    	// Created first because the other setup calls and any later AddPanel rely on the table
    	// existing.
    	currentPopups = new Dictionary<int, GameObject>();
    	HideMonsterView();

    	InitOptionButton();
    	InitBottomButtons();
    	InitSpeedButtons();
    }

    void Start() {
    	// The clock starts fully transparent, so the first ShowClock fades it in from alpha 0.
    	timescaleClock.Skeleton.SetColor(Color.clear);
    	NGUITools.SetActiveSelf(warningPane.gameObject, false);

    	Init();
    }

    /// <summary>
    /// LoadMission runs first because the branch depends on whether it set currentMission. With no
    /// mission, the camp view is shown and, when START_IN_MISSION names a mission and no save
    /// exists, that mission starts at once. With a restored mission, the party, mission stats and
    /// skill states are loaded.
    /// </summary>
    public void Init() {
    	// load any previous mission data
    	Singleton<SaveManager>.Instance.LoadMission();

    	if (GameManager.Instance.currentMission == null) {
    		ShowMissionView ();
    		if (!string.IsNullOrEmpty(Constants.START_IN_MISSION) && !Singleton<SaveManager>.Instance.HasSaveData()) // there was no save mission - begin new mission automatically
    		{
    			GameManager.Instance.currentMission = EnemyFactory.Instance.GetMission(Constants.START_IN_MISSION);
    			// The location bar is set up for the new mission before StartMission runs.
    			GameManager.Instance.viewManager.locationBar.Init(GameManager.Instance.currentMission);
    			GameManager.Instance.StartMission(false, 0);
    		}
    	}
    	else { // there was save data, so load all missio stats and party 
    		Singleton<SaveManager>.Instance.LoadPartyStats();
    		Singleton<SaveManager>.Instance.LoadMissionStats();
    		Singleton<SaveManager>.Instance.LoadSkillStatus();
    		Singleton<SaveManager>.Instance.LoadIAPSkillStatus();
    	}
    }

    public void ShowMissionsPanel()
    {
        // Input is re-enabled together with activating the map; HideMissionsPanel undoes both.
        scrollableMap.disableInput = false;
        NGUITools.SetActiveSelf(scrollableMap.gameObject, true);
    }

    public void HideMissionsPanel()
    {
        scrollableMap.disableInput = true;
        NGUITools.SetActiveSelf(scrollableMap.gameObject, false);
    }

        public void ShowBattleButtons() {
    	NGUITools.SetActiveSelf (missionButtons, false);
    	NGUITools.SetActiveSelf (battleButtons, true);
    }

    public void ShowMissionButtons() {
    	NGUITools.SetActiveSelf (missionButtons, true);
    	NGUITools.SetActiveSelf (battleButtons, false);
    }

    /// <summary>
    /// Each enemy is added at its list index, and that index is what UpdateMonsterLife and
    /// KillMonster later use.
    /// </summary>
    public void SetupMonsters(EnemyGroup encounter) {
    	ShowMonsterView();
    	for (int i=0; i < encounter.enemies.Count; i++) {
            monsterView.AddNormalMonster(i, encounter.enemies[i]);
    	}
    }

    public void ClearMonsters() {
    	monsterView.ClearMonsters ();
    	HideMonsterView ();
    }

    public void HideMonsterView() {
    	monsterView.Hide ();
    }

    public void ShowMonsterView() {
    	monsterView.Show ();
    }

    /// <summary>
    /// The monster bar always passes the "Damage" source and true to SetValue.
    /// </summary>
    public void UpdateMonsterLife(int index, float percentage) {
    	monsterView.monsters [index].lifebar.SetValue (percentage, "Damage", true);
    }

    /// <summary>
    /// This overload passes a null source and false to SetValue; the three-argument overload passes
    /// the given source and true.
    /// </summary>
    public void UpdatePartyLife(int index, float percentage) {
        partyView.members[index].lifebar.SetValue(percentage, null, false);
    }

    public void UpdatePartyLife(int index, float percentage, string source) {
        partyView.members[index].lifebar.SetValue(percentage, source, true);
    }

    /// <summary>
    /// Over 0.35 s the monster slides 1.75 units right while its skeleton alpha falls from 255 to
    /// 70; FinalFade then takes it to zero. Runes spawn and the slot is marked inactive right away,
    /// without waiting for the tweens.
    /// </summary>
    public void KillMonster(int index, Enemy enemy) {

    	Vector3 targetPos = monsterView.monsters [index].transform.localPosition + new Vector3 (1.75f, 0f, 0f);

    	monsterView.monsters [index].transform.DOLocalMove (targetPos, 0.35f)
                    .SetEase(Ease.OutCubic);

    	Color32 col = new Color32(0x33, 0x00, 0xFF, 255);

    	// The tween works on the local col, and OnUpdate copies it to the skeleton each frame,
    	// because Color32 is not a tweenable property of the skeleton itself.
    	DOTween.To (() => col, c => col = c, new Color32(0x33, 0x00, 0xFF, 70), 0.35f)
    		.SetEase(Ease.InCubic)
    		.OnUpdate (()=>{
                //animate color filter to increase replaced recolor
                monsterView.monsters[index].spineAnim.skeleton.SetColor(col);
            })
    		.OnComplete (()=>{FinalFade(index,col);});

        CreateSymbols(monsterView.monsters [index].follower, enemy);
        monsterView.monsters[index].MarkAsInactive();
    }

    /// <summary>
    /// Fades alpha to 0 over 0.25 s on both skeleton and shadow. If battle mode has ended by then,
    /// the skeleton is reset to white so the slot is not left invisible.
    /// </summary>
    public void FinalFade(int index, Color col) {
        DOTween.To(() => col, x => col = x, new Color32(0x33, 0x00, 0xFF, 0), 0.25f)
    		.OnUpdate(()=>{
                monsterView.monsters[index].spineAnim.skeleton.SetColor(col);
                monsterView.monsters[index].shadowSprite.color = col;
            })
    		.OnComplete(()=>{
                if (!GameManager.battleMode)
                    monsterView.monsters[index].spineAnim.skeleton.SetColor(Color.white);
            });
    }

    /// <summary>
    /// Explode out a bunch of resource runes from the dead monster
    /// </summary>
    void CreateSymbols(BoundingBoxFollower follower, Enemy enemy) {

        // Runes start at the centre of the follower's current collider bounds, so a collider must
        // be active at this point.
        Vector3 origin = follower.CurrentCollider.bounds.center;
        List<GameObject> runes = new List<GameObject>();

        // The int overload excludes the upper bound, so there are 3, 4 or 5 runes.
        int count = UnityEngine.Random.Range(3, 6);

        for (int i = 0; i < count; i++) {
            Transform ob = PoolManager.Pools["Effects"].Spawn("Rune", origin, Quaternion.identity);
            ob.localScale = new Vector3(1f, 1f, 1f);

            ob.GetComponent<tk2dSprite>().color = new Color(0.13f, 1f, 1f, 1f);

            runes.Add(ob.gameObject);
        }

        // A particle burst marks the spawn point and is returned to the pool after 0.5 s.
        Transform p = PoolManager.Pools["Effects"].Spawn("RuneParticles", origin, Quaternion.identity);
        PoolManager.Pools["Effects"].Despawn(p, 0.5f);

        List<float> pathTimes = new List<float>();
        List<float> waitTimes = new List<float>();

        // Picks the rune with the largest path-plus-wait time; ties go to the later index because
        // of >=. For example, totals 0.7, 0.9 and 0.9 select index 2. Only that rune runs the
        // follow-up refresh in RunesGo.
        int longestIndex = -1;
        float longestTotalTime = 0f;
        for (int i = 0; i < runes.Count; i++) {
            float pT = UnityEngine.Random.Range(0.55f, 0.8f);
            float wT = UnityEngine.Random.Range(0f, 0.2f);

            if (longestIndex == -1 || (pT + wT) >= longestTotalTime) {
                longestIndex = i;
                longestTotalTime = pT + wT;
            }

            pathTimes.Add(pT);
            waitTimes.Add(wT);
        }

        for (int i = 0; i < runes.Count; i++) {
            GameObject go = runes[i];
            // Each rune is scattered 0 to 2.5 units right and -1 to 2.5 units up from the origin
            // before it flies.
            go.transform.position = origin + new Vector3(UnityEngine.Random.Range(0f, 2.5f), UnityEngine.Random.Range(-1f, 2.5f), 0f);
            // Each rune carries an equal share of the experience. For example, with boostExp 30,
            // addBoost 0 and 5 runes, each rune carries 6.
            StartCoroutine(RunesGo(go, (enemy.boostExp + MathUtil.addBoost) / count, pathTimes[i], waitTimes[i], i == longestIndex));
        }
    }

    IEnumerator RunesGo(GameObject go, float exp, float pathTime, float waitTime, bool final) {
        // The experience icon lives in the UI camera's space. Its position is converted to screen
        // coordinates and then into the main camera's world, so the rune flies to where the icon
        // appears on screen.
        Camera c = uiRoot.GetComponentInChildren<UICamera>().cachedCamera;

        Vector3 pos = c.WorldToScreenPoint(partyView.expIcon.transform.position);
        Vector3 target = Camera.main.ScreenToWorldPoint(pos);

        yield return new WaitForSeconds(waitTime);

        // The Catmull-Rom path passes through the start, a random point 1 to 2.5 units right and
        // up to 4 units down, and the target, which gives each rune a curved drop before it rises
        // to the icon.
        Vector3[] path = { go.transform.position, go.transform.position + new Vector3(UnityEngine.Random.Range(1f, 2.5f), UnityEngine.Random.Range(0f, -4f), 0f), target };

        go.transform.DOPath(path, pathTime, PathType.CatmullRom, PathMode.Ignore)
                    .SetEase(Ease.InQuad)
                    .OnComplete(() => {
                        // flash text/bar; increase new xp
                        // Each rune, the final one too, adds its share, so the runes add the whole
                        // reward: with 5 runes and a reward of 30, 30.
                        partyView.RefreshExp(exp);
                        PulseSpriteColor(boostIcon, new Color(0f, 0.8f, 0.8f, 1f), new Color(0f, 1f, 1f, 1f), 0.15f);

                        PulseSize(boostIcon.gameObject.transform, new Vector2(1f, 1f), new Vector2(1.4f, 1.4f), 0.275f);
                        PulseSize(boostText.gameObject.transform, new Vector2(1f, 1f), new Vector2(1.4f, 1.4f), 0.275f);
                    });

        // Shrinking runs 1.2 times longer than the path with an InExpo ease, so the rune stays
        // mostly visible until close to arrival.
        go.transform.DOScale(new Vector3(0f, 0f), pathTime * 1.2f)
                   .SetEase(Ease.InExpo);

        tk2dSprite s = go.GetComponent<tk2dSprite>();
        // Each rune gets a random sprite from its collection and a random rotation.
        s.spriteId = UnityEngine.Random.Range(0, s.Collection.Count);
        go.transform.localEulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(0f, 360f));

        // Alpha fades in over the first quarter of the flight.
        Color col = new Color(0f, 230f, 255f, 0f);
        DOTween.To(() => col, x => col = x, new Color(0f, 230f, 255f, 1f), pathTime * 0.25f)
            .OnUpdate(() => {
                s.color = col;
            });

        // After twice the path time the rune returns to the "Effects" pool, well after its path
        // has finished.
        PoolManager.Pools["Effects"].Despawn(go.transform, pathTime * 2f);

        // Only the rune chosen in CreateSymbols refreshes the hero grid, the level-up list and the
        // notifications, once after its own despawn delay. Deactivating this GameObject, as
        // ShowMissionView does, would stop this coroutine.
        if (final) {
            yield return new WaitForSeconds(pathTime * 2f);

            HeroGridPanel panel = GameObject.FindObjectOfType<HeroGridPanel>();
            if (panel != null)
                panel.ShowInfo(panel.selected);

            LevelUpPanel upPanel = GameObject.FindObjectOfType<LevelUpPanel>();
            if (upPanel != null)
                upPanel.RefreshEntries();

            UpdateButtonNotifs();
        }
    }

    /// <summary>
    /// Moves the sprite colour to newCol over 0.75 t, then back to startCol over t. With t = 0.15
    /// that is 0.1125 s out and 0.15 s back.
    /// </summary>
    void PulseSpriteColor(UISprite spr, Color startCol, Color newCol, float t) {

        Color c = startCol;
        Color c2 = newCol;
        DOTween.To(() => c, x => c = x, c2, t * 0.75f)
            .OnUpdate(() => {
                spr.color = c;
            })
            .OnComplete(() => {
                DOTween.To(()=>c2, x=>c2=x, startCol, t)
                    .OnUpdate(()=>{
                        spr.color = c2;
                    });
            });
    }

    /// <summary>
    /// Same two-step pulse for scale, with an OutBack overshoot on the way out. With t = 0.275 it
    /// grows for about 0.206 s and shrinks for 0.275 s.
    /// </summary>
    void PulseSize(Transform obj, Vector2 startSize, Vector2 newSize, float t) {

        Vector2 size = startSize;
        Vector2 size2 = newSize;
        DOTween.To(() => size, x => size = x, size2, t * 0.75f)
            .SetEase(Ease.OutBack)
            .OnUpdate(() => {
                obj.localScale = size;
            })
            .OnComplete(() => {
                DOTween.To(() => size2, x => size2 = x, startSize, t)
                    .OnUpdate(() => {
                        obj.localScale = size2;
                    });
            });
    }

    /// <summary>
    /// For each member in order, adds its meter and then its active skill, so members and skills
    /// line up by index in partyView.
    /// </summary>
    public void SetupParty() {
    	List<PartyMember> members = GameManager.Instance.partyManager.members;
    	for (int i = 0; i < members.Count; i++) {
    		partyView.AddMember (members [i]); // sets up meter, should do levels and active levels
    		partyView.AddSkill(members [i].activeSkill); // sets up active skill visuals
        }
    }

    /// <summary>
    /// Pauses the game and raises GUI_INPUT_MODE when modal, and does the reverse otherwise.
    /// </summary>
    public void NotifyModal(bool modal = true) {
    	if (modal) {
    		GameManager.Instance.Pause ();
    	} else {
    		GameManager.Instance.Resume ();
    	}
    	ViewManager.GUI_INPUT_MODE = modal;
    }
    
    /// <summary>
    /// The new panel is instantiated under uiRoot. When storePopup is true and it has a "WindowBg"
    /// child, it is recorded so that RemovePanels destroys it. Panels without that child are
    /// created but not tracked.
    /// </summary>
    public GameObject AddPanel(GameObject newPanel, bool hideMainPanel = true, bool storePopup = true) {
        if (hideMainPanel) {
            HideMainPanel();
        }
        GameObject childPanel = NGUITools.AddChild(uiRoot, newPanel);
        if (storePopup) {
            Transform window = childPanel.transform.FindChild("WindowBg");
            if (window != null)
                currentPopups.Add(window.gameObject.GetInstanceID(), childPanel);
        }

        return childPanel;
    }

    /// <summary>
    /// Destroys the panel directly without touching currentPopups, then restores the main panel,
    /// which only appears during a mission.
    /// </summary>
    public void RemovePanel(GameObject targetPanel) {
    	NGUITools.Destroy (targetPanel);
        ShowMainPanel();
    }

    /// <summary>
    /// In landscape, the panes are emptied first so that tracked windows return under their popup
    /// roots and are destroyed with them. The roots are collected into a list, then destroyed, and
    /// the table is cleared.
    /// </summary>
    public void RemovePanels() {

        if (GameManager.Instance.lansdscape) {
            EmptyLeftPane();
            EmptyRightPane();
            EmptyMidPane();
        }

        List<GameObject> toDelete = new List<GameObject>();
    	foreach (KeyValuePair<int, GameObject> entry in currentPopups) {
            toDelete.Add(entry.Value);
    	}
    	for (int i = 0; i < toDelete.Count; i++) {
    		NGUITools.Destroy (toDelete [i]);
    	}
    	currentPopups.Clear ();
        ShowMainPanel();
    }

    public void EmptyLeftPane() {

        // Only tracked popup windows are re-parented. Other children stay inside the pane; the
        // walk runs from the last child, so a re-parented window skips no sibling.
        for (int i = leftPane.transform.childCount - 1; i >= 0; i--) {
            Transform child = leftPane.transform.GetChild(i);
            int id = child.gameObject.GetInstanceID();
            if (currentPopups.ContainsKey(id)) {
                child.parent = currentPopups[id].transform;
            }

        }
        // The pane itself goes back under uiRoot at unit scale, which undoes PlaceLeft.
        leftPane.transform.parent = uiRoot.transform;
        leftPane.transform.localScale = new Vector3(1f, 1f, 1f);

    }

    /// <summary>
    /// Works like EmptyLeftPane for the mid pane, undoing PlaceMid.
    /// </summary>
    public void EmptyMidPane() {
        for (int i = midPane.transform.childCount - 1; i >= 0; i--) {
            Transform child = midPane.transform.GetChild(i);
            int id = child.gameObject.GetInstanceID();
            if (currentPopups.ContainsKey(id)) {
                child.parent = currentPopups[id].transform;
            }

        }
        midPane.transform.parent = uiRoot.transform;
        midPane.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    public void EmptyRightPane() {

        // With no mission the windows sit in rightPane; during a mission they sit in
        // rightPopupPanel, the same choice PlaceRight makes. Only rightPane is moved back under
        // uiRoot; the popup panel stays where it is.
        Transform p = GameManager.Instance.currentMission == null ? rightPane.transform : rightPopupPanel.transform;
        for (int i = p.childCount - 1; i >= 0; i--) {
            Transform child = p.GetChild(i);
            int id = child.gameObject.GetInstanceID();
            if (currentPopups.ContainsKey(id)) {
                child.parent = currentPopups[id].transform;
            }
        }
        if (GameManager.Instance.currentMission == null) {
            p.parent = uiRoot.transform;
        }
        p.localScale = new Vector3(1f, 1f, 1f);
    }

    /// <summary>
    /// Initializes all external listeners into each button provided
    /// </summary>
    public void InitOptionButton() {
        // Both UIEventListener.Get and the truthiness check follow NGUI's pattern for attaching a
        // listener.
        UIEventListener listen = UIEventListener.Get(optionButton);

        if (listen) {
            listen.onPress = delegate (GameObject go, bool pressed) {

                // onPress fires on both press and release; returning on press means the options
                // window opens on release.
                if (pressed) {
                    return;
                }

                ShowOptionWindow();
            };
        }
    }

    public void ShowOptionWindow() {
        GameObject panel = Resources.Load("Prefabs/GUI/OptionsPanel") as GameObject;
        // Opened without hiding the main panel and without tracking, so RemovePanels does not
        // close it.
        AddPanel(panel, false, false);
    }

    public void InitSpeedButtons() {
        UIEventListener listen = UIEventListener.Get(speed1Button);

        if (listen) {
            listen.onClick = delegate (GameObject go) {
                Singleton<TimeManager>.Instance.SpeedChange(1f);
            };
        }

        listen = UIEventListener.Get(speed2Button);

        if (listen) {
            listen.onClick = delegate (GameObject go) {
                Singleton<TimeManager>.Instance.SpeedChange(2f);
            };
        }

        listen = UIEventListener.Get(speed4Button);

        if (listen) {
            listen.onClick = delegate (GameObject go) {
                Singleton<TimeManager>.Instance.SpeedChange(4f);
            };
        }
    }

    /// <summary>
    /// Initializes all external listeners into each button provided
    /// </summary>
    public void InitBottomButtons() {
        // Labels are filled from string-table keys before the click handlers are attached.
        levelUpButton.GetComponentInChildren<UILabel>().text = StringsFactory.Instance.GetString("UI_BOOST");
        summonButton2.GetComponentInChildren<UILabel>().text = StringsFactory.Instance.GetString("UI_CALL");
        blessingButton.GetComponentInChildren<UILabel>().text = StringsFactory.Instance.GetString("UI_PRAY");

        summonButton.GetComponentInChildren<UILabel>().text = StringsFactory.Instance.GetString("UI_SUMMON");
        partyButton.GetComponentInChildren<UILabel>().text = StringsFactory.Instance.GetString("UI_PARTY");
        artifactButton.GetComponentInChildren<UILabel>().text = StringsFactory.Instance.GetString("UI_ITEMS");

        UIEventListener listen = UIEventListener.Get(levelUpButton);

        if (listen) {
            listen.onClick = delegate(GameObject go) {
                ShowLevelPanel();
            };
        }

        listen = UIEventListener.Get(partyButton);

        if (listen) {
            listen.onClick = delegate(GameObject go) {
                ShowHeroPanel();
            };
        }
        listen = UIEventListener.Get(summonButton);

        if (listen) {
            listen.onClick = delegate(GameObject go) {
                ShowSummonPanel();
            };
        }
        // summonButton2 opens the hero grid and blessingButton the IAP skill panel, while
        // artifactButton opens ShowItemPanel rather than ShowArtifactsPanel.
        listen = UIEventListener.Get(summonButton2);

        if (listen) {
            listen.onClick = delegate(GameObject go) {
                ShowGridPanel();
            };
        }
        listen = UIEventListener.Get(statButton1);

        if (listen) {
            listen.onClick = delegate(GameObject go) {
                ShowMissionStatsPanel();
            };
        }
        listen = UIEventListener.Get(achieveButton);

        if (listen) {
            listen.onClick = delegate(GameObject go) {
                ShowAchievementsPanel();
            };
        }
        listen = UIEventListener.Get(artifactButton);

        if (listen) {
            listen.onClick = delegate(GameObject go) {
                ShowItemPanel();
            };
        }
        listen = UIEventListener.Get(blessingButton);

        if (listen) {
            listen.onClick = delegate (GameObject go) {
                ShowIAPSkillPanel();
            };
        }
    }


    /// <summary>
    /// Tapping again while the right popup is open and an ArtifactsPanel exists slides the popup
    /// out instead of reopening it. ShowIAPSkillPanel, ShowSummonPanel, ShowLevelPanel and
    /// ShowGridPanel use the same toggle for their own panel types.
    /// </summary>
    public void ShowArtifactsPanel() {

        if (rightPopupPanel.open && GameObject.FindObjectOfType<ArtifactsPanel>() != null) {
            rightPopupPanel.SlideOut();
            return;
        }
        // The right and mid panes are emptied here in landscape. RemovePanels then empties them
        // again along with the left pane before destroying tracked windows.
        if (Singleton<GameManager>.Instance.lansdscape) {
            EmptyRightPane();
            EmptyMidPane();
        }
        RemovePanels();
        AddPanel(Resources.Load("Prefabs/GUI/ArtifactsPanel") as GameObject, false);

        SetButtonColors(artifactButton.GetComponentInChildren<UILabel>(), partyButton.GetComponentInChildren<UILabel>(), summonButton.GetComponentInChildren<UILabel>(), true);
    }

    /// <summary>
    /// Has no toggle check, so each tap rebuilds the item panel. The achievements, gold, hero and
    /// stats panels behave the same way.
    /// </summary>
    public void ShowItemPanel() {

        if (Singleton<GameManager>.Instance.lansdscape) {
            EmptyRightPane();
            EmptyMidPane();
        }
        RemovePanels();
        AddPanel(Resources.Load("Prefabs/GUI/ItemPanel") as GameObject, false);

        SetButtonColors(artifactButton.GetComponentInChildren<UILabel>(), partyButton.GetComponentInChildren<UILabel>(), summonButton.GetComponentInChildren<UILabel>(), true);
    }

    public void ShowIAPSkillPanel() {
        if (rightPopupPanel.open && GameObject.FindObjectOfType<GoldSkillPanel>() != null) {
            rightPopupPanel.SlideOut();
            return;
        }
        if (Singleton<GameManager>.Instance.lansdscape) {
            EmptyRightPane();
            EmptyMidPane();
        }
        RemovePanels();
        AddPanel(Resources.Load("Prefabs/GUI/IAPSkillPanel") as GameObject, false);

        SetButtonColors(blessingButton.GetComponentInChildren<UILabel>(), levelUpButton.GetComponentInChildren<UILabel>(), summonButton2.GetComponentInChildren<UILabel>(), true);
    }

    public void ShowAchievementsPanel() {

        if (Singleton<GameManager>.Instance.lansdscape) {
            EmptyRightPane();
            EmptyMidPane();
        }
        RemovePanels();
        AddPanel(Resources.Load("Prefabs/GUI/AchievementsPanel") as GameObject, false);
        // Passing false leaves all three labels dark, so no bottom button is shown as selected for
        // this panel.
        SetButtonColors(partyButton.GetComponentInChildren<UILabel>(), summonButton.GetComponentInChildren<UILabel>(), artifactButton.GetComponentInChildren<UILabel>(), false);
    }

    public void ShowBuyGoldPanel() {

        if (Singleton<GameManager>.Instance.lansdscape) {
            EmptyRightPane();
            EmptyMidPane();
        }
        RemovePanels();
        AddPanel(Resources.Load("Prefabs/GUI/BuyGoldPanel") as GameObject, false);
        SetButtonColors(partyButton.GetComponentInChildren<UILabel>(), summonButton.GetComponentInChildren<UILabel>(), artifactButton.GetComponentInChildren<UILabel>(), false);
    }

    public void ShowHeroPanel() {

        if (Singleton<GameManager>.Instance.lansdscape) {
            EmptyRightPane();
            EmptyMidPane();
        }
        RemovePanels();
        SetButtonColors(partyButton.GetComponentInChildren<UILabel>(), summonButton.GetComponentInChildren<UILabel>(), artifactButton.GetComponentInChildren<UILabel>(), true);
        AddPanel(Resources.Load("Prefabs/GUI/MetaHeroGridPanel") as GameObject, false);
    }

    public void ShowSummonPanel() {

        if (rightPopupPanel.open && GameObject.FindObjectOfType<SummonPanel>() != null) {
            rightPopupPanel.SlideOut();
            return;
        }
        if (Singleton<GameManager>.Instance.lansdscape) {
            EmptyRightPane();
            EmptyMidPane();
        }
        RemovePanels();
        AddPanel(Resources.Load("Prefabs/GUI/SummonPanel") as GameObject, false);
        SetButtonColors(summonButton.GetComponentInChildren<UILabel>(), partyButton.GetComponentInChildren<UILabel>(), artifactButton.GetComponentInChildren<UILabel>(), true);
    }

    public void ShowLevelPanel() {
        if (rightPopupPanel.open && GameObject.FindObjectOfType<LevelUpPanel>() != null) {
            rightPopupPanel.SlideOut();
            return;
        }
        if (Singleton<GameManager>.Instance.lansdscape) {
            EmptyRightPane();
            EmptyMidPane();
        }
        RemovePanels();
        AddPanel(Resources.Load("Prefabs/GUI/LevelUpPanel") as GameObject, false);
        SetButtonColors(levelUpButton.GetComponentInChildren<UILabel>(), summonButton2.GetComponentInChildren<UILabel>(), blessingButton.GetComponentInChildren<UILabel>(), true);
    }

    public void ShowMissionStatsPanel() {
        if (Singleton<GameManager>.Instance.lansdscape) {
            EmptyRightPane();
            EmptyMidPane();
        }
        RemovePanels();
        AddPanel(Resources.Load("Prefabs/GUI/StatsPanel") as GameObject, false);
        SetButtonColors(summonButton2.GetComponentInChildren<UILabel>(), levelUpButton.GetComponentInChildren<UILabel>(), blessingButton.GetComponentInChildren<UILabel>(), false);
    }

    public void ShowGridPanel() {
        if (rightPopupPanel.open && GameObject.FindObjectOfType<HeroGridPanel>() != null) {
            rightPopupPanel.SlideOut();
            return;
        }
        if (Singleton<GameManager>.Instance.lansdscape) {
            EmptyRightPane();
            EmptyMidPane();
        }
        RemovePanels();
        SetButtonColors(summonButton2.GetComponentInChildren<UILabel>(), levelUpButton.GetComponentInChildren<UILabel>(), blessingButton.GetComponentInChildren<UILabel>(), true);
        AddPanel(Resources.Load("Prefabs/GUI/HeroGridPanel") as GameObject, false);
    }

    /// <summary>
    /// All three labels are first set to the dark state, and litLabel is relit only when lit is
    /// true. Text colour is white either way, so only the effect colour tells the states apart.
    /// </summary>
    public void SetButtonColors(UILabel litLabel, UILabel dark1, UILabel dark2, bool lit) {
        Color litColor = Color.white;
        Color litEffectColor = new Color(0.5f, 0.5f, 0.0f, 1f);
        Color darkColor = Color.white;
        Color darkEffectColor = new Color(0.215f, 0.215f, 0.0f, 1f);
        litLabel.color = darkColor;
        litLabel.effectColor = darkEffectColor;

        dark1.color = darkColor;
        dark1.effectColor = darkEffectColor;
        dark2.color = darkColor;
        dark2.effectColor = darkEffectColor;

        if (lit) {
            litLabel.color = litColor;
            litLabel.effectColor = litEffectColor;
        }
    }

    /// <summary>
    /// Switches to the camp map. It resets the summon counter, closes panels, hides battle-only
    /// widgets and deactivates this GameObject and the monster view. HideMainPanel is called
    /// explicitly because ShowMainPanel will not act without a mission.
    /// </summary>
    public void ShowMissionView() {
        HeroGridPanel.summonCount = 0;
    	RemovePanels ();
    	ShowMissionsPanel ();
    	ShowMissionButtons ();
    	partyView.HideNumericStats ();
        partyView.UpdateIAPSkill();
        NGUITools.SetActive(rightPopupPanel.gameObject, false);
        NGUITools.SetActive(locationBar.gameObject, false);
        NGUITools.SetActive(energyIcon.gameObject, true);
        NGUITools.SetActive(energyText.gameObject, true);
        NGUITools.SetActive(tapArea.gameObject, false);

        gameObject.SetActive(false);
    	monsterView.gameObject.SetActive (false);
        NGUITools.SetActiveSelf(partyView.activeSkillPane.gameObject, false);
    	partyView.Hide ();

        HideMainPanel();
        wallpaper.SetActive(true);
        BGMManager.Instance.Play("Camp",1f);
    }

    /// <summary>
    /// Reverses ShowMissionView for battle. In landscape the right popup starts slid out, and the
    /// main panel only appears when a mission is set.
    /// </summary>
    public void ShowBattleView() {
        RemovePanels();
        HideMissionsPanel();
        ShowBattleButtons();
        partyView.ShowNumericStats();
        partyView.InitPartyButtons();
        NGUITools.SetActive(rightPopupPanel.gameObject, true);
        NGUITools.SetActive(locationBar.gameObject, true);
        NGUITools.SetActive(energyIcon.gameObject, false);
        NGUITools.SetActive(energyText.gameObject, false);
        NGUITools.SetActive(tapArea.gameObject, true);

        gameObject.SetActive(true);
    	monsterView.gameObject.SetActive (true);
        NGUITools.SetActiveSelf(partyView.activeSkillPane.gameObject, true);
        partyView.playerSprite.RefreshCollider();
        partyView.Show ();
        partyView.HideSkillButtons();

        if (Singleton<GameManager>.Instance.lansdscape) {
            rightPopupPanel.SlideOut();
        }

        ShowMainPanel();
        wallpaper.SetActive(false);
    }

    /// <summary>
    /// Places this object on the left edge of the screen
    /// </summary>
    public void PlaceLeft(Transform objTransform) {
        // The pane is moved under the object's old parent at unit scale, and the object goes
        // inside it with x zeroed while y and z are kept.
        leftPane.alpha = 1f;
        leftPane.transform.parent = objTransform.parent;
        leftPane.transform.localScale = new Vector3(1f, 1f, 1f);
    	objTransform.parent = leftPane.transform;
    	Vector3 pos = objTransform.localPosition;
    	pos.x = 0f;
    	objTransform.localPosition = pos;
    }

    /// <summary>
    /// Places this object in the middle of the screen
    /// </summary>
    public void PlaceMid(Transform objTransform) {
        midPane.alpha = 1f;
        midPane.transform.parent = objTransform.parent;
        midPane.transform.localScale = new Vector3(1f, 1f, 1f);
        objTransform.parent = midPane.transform;
        Vector3 pos = objTransform.localPosition;
        pos.x = 0f;
        objTransform.localPosition = pos;
    }

    /// <summary>
    /// Places this object on the right edge of the screen
    /// </summary>
    public void PlaceRight(Transform objTransform) {
        // With no mission, the object is placed in rightPane at x 0 and raised 70 units. During a
        // mission it is centred between the popup's guides and the popup slides in if closed.
        UIWidget widget = Singleton<GameManager>.Instance.currentMission == null ? rightPane : rightPopupPanel.widget;
        widget.alpha = 1f;
        widget.transform.localScale = new Vector3(1f, 1f, 1f);
        if (Singleton<GameManager>.Instance.currentMission == null) {
            widget.transform.parent = objTransform.parent;
            objTransform.parent = widget.transform;
            Vector3 pos = objTransform.localPosition;
            pos.x = 0f;
            pos.y += 70f;
            objTransform.localPosition = pos;
        }
        else {
            Transform topB = rightPopupPanel.topGuide.transform;
            Transform botB = rightPopupPanel.bottomGuide.transform;
            // The midpoint of the guides is lowered by the top guide's height above the panel
            // origin. For example, top y 4, bottom y 0 and panel y 3 give 2 - (4 - 3) = 1.
            Vector3 gPos = (topB.position + botB.position) / 2f;
            gPos.y -= topB.transform.position.y - rightPopupPanel.transform.position.y;
            objTransform.parent = widget.transform;
            objTransform.position = gPos;
            if (!rightPopupPanel.open) {
                rightPopupPanel.SlideIn();
            }
        }
    }

    /// <summary>
    /// Update necessary mission stats to the info panel
    /// </summary>
    public void UpdateMissionStats() {
        if (missionStats != null) {
            missionStats.UpdateStats();
        }
    }

    /// <summary>
    /// screen flash in and out
    /// </summary>
    public void FlashOverlay(float duration, VoidDelegate postRoutine) {
        // Tweens the overlay to opaque white, then runs postRoutine if one was given.
        DOTween.To(()=>overlay.color, x=>overlay.color=x, Color.white, duration)
            .OnComplete(()=> { if (postRoutine != null) postRoutine(); });
    }

    /// <summary>
    /// screen flash in and out
    /// </summary>
    public void HideOverlay(float duration, VoidDelegate postRoutine) {
        // Tweens the overlay to fully transparent, then runs postRoutine if one was given.
        DOTween.To(() => overlay.color, x => overlay.color = x, Color.clear, duration)
            .OnComplete(() => { if (postRoutine != null) postRoutine(); });
    }

    /// <summary>
    /// adds some effect particles to the currently active monster group
    /// </summary>
    public void AddMonsterGroupEffect(string prefabName) {
        // Uses the position of monster slot 2, so that slot must exist.
        Vector3 pos = monsterView.monsters[2].transform.position;
        GameManager.Instance.Spawn("Effects", prefabName, pos, Quaternion.identity);
    }

    /// <summary>
    /// sets the depth of incoming child objects to the specified panel ref depth,
    /// bvrings all children with it
    /// </summary>
    public static void BringToFront(GameObject obj, GameObject refObj, int adjust = 1) {
        // Depth of the reference widget, or 0 if the reference has no UIWidget.
        int panelDepth = 0;
        UIWidget panelWidget = refObj.GetComponent<UIWidget>();
        if (refObj != null && panelWidget != null) {
            panelDepth = panelWidget.depth;
        }

        UIWidget obWidget = obj.GetComponent<UIWidget>();
        if (obWidget != null) {
            // A widget below the reference is lifted to reference plus adjust; otherwise it rises
            // by adjust. With reference 10 and adjust 1, depth 5 becomes 11 and depth 15 becomes
            // 16.
            obWidget.depth = obWidget.depth < panelDepth ? panelDepth + adjust : obWidget.depth + adjust;
        }

        // Children of a widget are measured against that widget with adjust 1. Children of a
        // non-widget keep the original reference with adjust raised by one for each level.
        foreach (Transform child in obj.transform) {
            if (obWidget == null) {
                BringToFront(child.gameObject, refObj, adjust + 1);
            }
            else {
                BringToFront(child.gameObject, obj, 1);
            }
        }
    }

    /// <summary>
    /// For example, with reference depth 10 and adjust 1, depth 15 becomes 9 and depth 5 becomes 4.
    /// </summary>
    public static void PushBack(GameObject obj, GameObject refObj, int adjust = 1) {
        int panelDepth = 0;
        UIWidget panelWidget = refObj.GetComponent<UIWidget>();
        if (refObj != null && panelWidget != null) {
            panelDepth = panelWidget.depth;
        }

        UIWidget obWidget = obj.GetComponent<UIWidget>();
        if (obWidget != null) {
            // This mirrors BringToFront. A widget above the reference drops to reference minus
            // adjust, otherwise it falls by adjust. Each non-widget level adds one to adjust.
            obWidget.depth = obWidget.depth > panelDepth ? panelDepth - adjust : obWidget.depth - adjust;
        }

        foreach (Transform child in obj.transform) {
            if (obWidget == null) {
                PushBack(child.gameObject, refObj, adjust + 1);
            }
            else {
                PushBack(child.gameObject, obj, 1);
            }
        }
    }



    /// <summary>
    /// Has no effect without a current mission, so in camp the main panel stays hidden.
    /// </summary>
    public void ShowMainPanel() {
        if (Singleton<GameManager>.Instance.currentMission != null)
            NGUITools.SetActiveSelf(mainPanel.gameObject, true);
    }

    public void HideMainPanel() {
        NGUITools.SetActiveSelf(mainPanel.gameObject, false);
    }

    /// <summary>
    /// Kills any hide tween without completing it, then fades from the current alpha to 1 over 1.5
    /// s, so reversing midway carries on from where the fade stopped. Each call starts a new show
    /// tween.
    /// </summary>
    public void ShowClock() {
        float currentAlpha = timescaleClock.Skeleton.A;

        DOTween.Kill("HideTimescaleClock", false);
        DOTween.To(() => currentAlpha, c => currentAlpha = c, 1f, 1.5f)
            .SetId("ShowTimescaleClock")
            .OnUpdate(() => {
                timescaleClock.Skeleton.SetColor(new Color(1f, 1f, 1f, currentAlpha));
            })
            .OnComplete(() => {
                timescaleClock.Skeleton.SetColor(new Color(1f, 1f, 1f, currentAlpha));
            });
    }

    public void HideClock() {
        float currentAlpha = timescaleClock.Skeleton.A;

        DOTween.Kill("ShowTimescaleClock", false);
        // A hide already in progress is left to run instead of being restarted.
        if (DOTween.IsTweening("HideTimescaleClock"))
            return;

        DOTween.To(() => currentAlpha, c => currentAlpha = c, 0f, 1.5f)
            .SetId("HideTimescaleClock")
            .OnUpdate(() => {
                timescaleClock.Skeleton.SetColor(new Color(1f, 1f, 1f, currentAlpha));
            })
            .OnComplete(() => {
                timescaleClock.Skeleton.SetColor(new Color(1f, 1f, 1f, currentAlpha));
            });
    }

    /// <summary>
    /// The call button shows its marker only when the party has fewer than MEMBER_COUNT members and
    /// some bench member's summon cost is within boostExp. The level-up marker shows when any
    /// member's boost cost is affordable. Both buttons need a child named "Notif".
    /// </summary>
    public void UpdateButtonNotifs() {
        PlayerManager playerManager = Singleton<GameManager>.Instance.playerManager;
        PartyManager ptMgr = Singleton<GameManager>.Instance.partyManager;

        bool notify = false;
        Transform notif = summonButton2.transform.Find("Notif");
        if (ptMgr.members.Count < Constants.MEMBER_COUNT)
            foreach (PartyMember mem in ptMgr.memberBench) {
                if (playerManager.boostExp >= MathUtil.GetHeroSummonCost(mem)) {
                    notify = true;
                    break;
                }
            }
        NGUITools.SetActiveSelf(notif.gameObject, notify);

        notify = false;
        notif = levelUpButton.transform.Find("Notif");
        foreach (PartyMember mem in ptMgr.members) {
            if (playerManager.boostExp >= MathUtil.GetHeroBoostCost(mem)) {
                notify = true;
                break;
            }
        }
        NGUITools.SetActiveSelf(notif.gameObject, notify);
    }
}
