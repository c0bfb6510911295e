/*
 * Shows bench heroes as a paged grid of icons, with an info pane for the selected hero.
 * RefreshGrid rebuilds the current page from CreateMemberList and reuses gridButtons[0] as the
 * template for the other cells. Pressing a cell highlights it and calls ShowInfo, which fills the
 * pane and rebinds the add button to that hero. During a mission the add button summons the hero
 * into the party and counts it in the static summonCount until the spawn effect adds it to the
 * party view; otherwise it opens the hero's profile. Cell indices are page-relative, while
 * selected and member indices are absolute.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroGridPanel : MonoBehaviour {
	/// <summary>
	/// Cells per page during an encounter; RefreshGrid uses 16 when there is none.
	/// </summary>
	private const int GRID_COUNT = 9;
	
	public GameObject windowBG;
	public UIGrid grid;

	public GameObject infoWidget;
	public GameObject prevButton;
	public GameObject nextButton;
	public UILabel heroName;
	public UILabel tapValue;
	public UILabel battleValue;
	public UILabel skill;
	public UILabel costLabel;
	public UILabel viewLabel;
	public UILabel hpValue;
	public UILabel levelValue;
	public UILabel expLabel;
	public UILabel pageLabel;
	public UISprite boostIcon;
	public UIProgressBar levelProgress;

	public SpineSnapper spineSnapper;

	public GameObject addButton;
	public UILabel addLabel;

	public GameObject closeButton;

	public List<GameObject> gridButtons;
	public int selected;

	public UILabel emptyLabel;

	/// <summary>
	/// Page-relative cell whose highlight is lit. It is set only when a visible color is applied
	/// and is reset to 0 by ClearEntries.
	/// </summary>
	[HideInInspector]
	public int highlighted;

	public UISprite spriteBg;

	/// <summary>
	/// Shared across all panels and read by HeroEntry.Update. It counts summons whose effect has
	/// spawned but whose hero is not yet in the party view.
	/// </summary>
	public static int summonCount = 0;

	private int totalPage;
	private int page;

	/// <summary>
	/// Party size when the grid was last built. It also serves as the party view slot where a
	/// summon's effect spawns.
	/// </summary>
	private int memCount;

	/// <summary>
	/// Absolute member range shown on the current page; first is inclusive and last is exclusive.
	/// </summary>
	private int first;
	private int last;

	private PartyManager pm;
	private PartyView pv;
	private GameManager gm;

	private List<PartyMember> members;

	private void Start () {
		this.gm = Singleton<GameManager>.Instance;
		this.pm = this.gm.partyManager;
		this.pv = this.gm.viewManager.partyView;

		this.page = 0;

		this.InitPrevButton();
		this.InitNextButton();
		this.InitCloseButton();

		this.RefreshGrid();

		// Page 0 is showing at this point, so cell 0 and member 0 are the same hero.
		if(this.members.Count > 0) {
			this.SetHighlightColor(0, Color.white);
			this.ShowInfo(0);
		}

		if(this.gm.lansdscape) {
			if(Singleton<GameManager>.Instance.currentMission == null) {
				this.gm.viewManager.PlaceMid(this.windowBG.transform);
			}
			else {
				this.gm.viewManager.PlaceRight(this.windowBG.transform);
			}
			
			if(this.gm.currentMission != null) {
				NGUITools.SetActiveSelf(this.closeButton, false);
				NGUITools.SetActiveSelf(this.spriteBg.gameObject, false);
			}
		}

		Singleton<TutorialHandler>.Instance.Trigger(TutorialKey.CALL_HERO);

		if(Singleton<TutorialHandler>.Instance.currentKey == TutorialKey.EQUIP) {
			Singleton<TutorialHandler>.Instance.Trigger(TutorialKey.EQUIP_VIEW);
		}
	}

	/// <summary>
	/// Puts bench members with no placement before those already placed and keeps bench order
	/// within each group, so unplaced heroes fill the first pages.
	/// </summary>
	public void CreateMemberList () {
		this.members = new List<PartyMember>();
		List<PartyMember> benchOnly = new List<PartyMember>();

		for(int i = 0; i < this.pm.memberBench.Count; i++) {
			if(this.pm.memberBench[i].placement == HeroPlacement.NONE) {
				this.members.Add(this.pm.memberBench[i]);
			}
			else {
				benchOnly.Add(this.pm.memberBench[i]);
			}
		}

		this.members.AddRange(benchOnly);
	}

	public void RefreshGrid () {
		this.ClearEntries();
		this.CreateMemberList();

		// Read before the empty check so memCount stays current even when the bench is empty.
		this.memCount = this.pm.members.Count;
		if(this.members.Count == 0) {
			NGUITools.SetActiveSelf(this.gridButtons[0].gameObject, false);
			NGUITools.SetActiveSelf(this.infoWidget, false);
			return;
		}
		else {
			NGUITools.SetActiveSelf(this.gridButtons[0].gameObject, true);
			NGUITools.SetActiveSelf(this.infoWidget, true);
		}

		int gridCount = GRID_COUNT;
		if(Singleton<GameManager>.Instance.currentEncounter == null) {
			gridCount = 16;
		}

		// Rounds up. For 20 members at 9 per page, 20 / 9 gives 2, plus 1 for the remainder, so 3
		// pages. Page 2 has first 18 and last clamped from 27 to 20.
		this.totalPage = this.members.Count / gridCount;
		if(this.members.Count % gridCount > 0) this.totalPage++;

		this.first = gridCount * this.page;
		this.last = this.first + gridCount;
		if(this.last > this.members.Count) this.last = this.members.Count;

		for(int i = this.first; i < this.last; i++) {
			int cell = i - this.first;
			// The first cell reuses the template button. Later cells are clones added to the grid
			// and appended in order, so gridButtons[cell] matches the cell.
			GameObject button = this.gridButtons[0];
			if(i > this.first) {
				button = NGUITools.AddChild(this.grid.gameObject, this.gridButtons[0].gameObject);
				this.gridButtons.Add(button);
			}

			this.SetHighlightColor(cell, Color.clear);

			UIEventListener el = UIEventListener.Get(button);
			// Copied per iteration so each handler keeps its own absolute index.
			int index = i;
            if (el) {
                el.onPress = (GameObject go, bool pressed) => {
                    if (!pressed) {
						// Clears the previously lit cell before lighting this one, so only the
						// pressed cell stays highlighted.
						this.SetHighlightColor(this.highlighted, Color.clear);

						this.SetHighlightColor(cell, Color.white);
						this.ShowInfo(index);
                    }
                };
            }

			button.transform.FindChild("Icon").GetComponentInChildren<UISprite>().spriteName = this.members[i].icon;
		}

		this.grid.repositionNow = true;
		this.prevButton.GetComponent<UIButton>().isEnabled = true;
		this.nextButton.GetComponent<UIButton>().isEnabled = true;

		// With a single page both checks pass, and both arrows end up disabled.
		if(this.page == 0) {
			this.prevButton.GetComponent<UIButton>().isEnabled = false;
		}

		if(this.page == this.totalPage - 1) {
			this.nextButton.GetComponent<UIButton>().isEnabled = false;
		}
		
		this.pageLabel.text = (this.page + 1).ToString() + " / " + this.totalPage.ToString();
	}

	public void SetHighlightColor (int index, Color color) {
		if(this.members.Count == 0) return;

		// Clearing a cell leaves highlighted unchanged, so it still names the last cell that was
		// lit.
		if(color != Color.clear) {
			this.highlighted = index;
		}

		UISprite sprite = this.gridButtons[index].transform.FindChild("Highlight").GetComponent<UISprite>();
		sprite.color = color;
	}

	public void ClearEntries () {
		// Keeps the template at index 0 and destroys every clone, because RefreshGrid reuses the
		// template for the first cell.
		while(this.gridButtons.Count > 1) {
			NGUITools.Destroy(this.gridButtons[1].gameObject);
			this.gridButtons.RemoveAt(1);
		}

		this.grid.repositionNow = true;

		this.highlighted = 0;
	}

	public void ShowInfo (int index) {
		if(this.members == null || this.members.Count == 0) {
			return;
		}

		this.selected = index;
		
		PartyMember member = this.members[this.selected];

		// The shown name is compared before it is overwritten, so selecting the same hero again
		// skips reloading the Spine preview.
		bool sameName = (this.heroName.text == Singleton<StringsFactory>.Instance.GetString(member.name));

		// During a mission, a hero already placed in a raid shows a message instead of the info
		// pane. The fields below are still filled and the add button is still rebound.
		if(this.gm.currentMission != null && member.placement == HeroPlacement.RAID) {
			NGUITools.SetActiveSelf(this.infoWidget, false);
			NGUITools.SetActiveSelf(this.emptyLabel.gameObject, true);
			this.emptyLabel.text = Singleton<StringsFactory>.Instance.GetString("MSG_HERO_RAID");
		}
		else {
			NGUITools.SetActiveSelf(this.infoWidget, true);
			NGUITools.SetActiveSelf(this.emptyLabel.gameObject, false);
		}

		if(!sameName) {
			this.spineSnapper.Refresh(member.spineAnim, member.skin);
		}
		this.heroName.text = Singleton<StringsFactory>.Instance.GetString(member.name);
		this.skill.text = Singleton<StringsFactory>.Instance.GetString(member.activeSkill.name + "_NAME");

		this.levelValue.text = Singleton<StringsFactory>.Instance.GetString("UI_LEVEL") + " " + member.level + " / " + member.maxLevel;
		this.levelProgress.value = member.levelExp / MathUtil.GetHeroLevelCost(member);
		this.expLabel.text = MathUtil.GetNumericString(member.levelExp) + " / " + MathUtil.GetNumericString(MathUtil.GetHeroLevelCost(member));

		this.hpValue.text = MathUtil.GetNumericString(member.maxHp);

		this.RefreshStat(member);
		
		// Assignment replaces the earlier handler, so the add button always acts on the hero shown
		// last.
		UIEventListener el = UIEventListener.Get(this.addButton);
		if(el) {
			el.onPress = (GameObject go, bool pressed) => {
				if(!pressed) {
					if(this.gm.currentMission != null) {
						// Counted before spawning, so RefreshStat and HeroEntry see the pending
						// summon until punchDelegate decrements it.
						HeroGridPanel.summonCount++;

						// Spawned at party view slot memCount, just past the current party size;
						// AddMember then advances memCount by rebuilding the grid.
						Transform fxTrans = PathologicalGames.PoolManager.Pools["Effects"].Spawn("GroundRingCall", this.pv.members[this.memCount].transform.position, Quaternion.identity);

						// The party data changes at once, while the party view gets the hero and
						// its skill only when the effect's punch callback runs.
						this.AddMember(member);
					
						SpineAnimHandler fxHandler = fxTrans.GetComponent<SpineAnimHandler>();
						fxHandler.punchDelegate = delegate () {
							this.pv.AddMember(member);
                    		this.pv.AddSkill(member.activeSkill);

                    		this.pv.RefreshExp(0);
                    		this.pv.RefreshPartyStats();

                    		LevelUpPanel panel = FindObjectOfType<LevelUpPanel>();
                    		if(panel != null) {
                    			panel.PopulateEntries();
                    		}

                    		HeroGridPanel.summonCount--;
	                    };

                    	Singleton<TutorialHandler>.Instance.DestroyPrompt();
						this.gm.viewManager.UpdateButtonNotifs();
					}
					else {
						this.ShowProfile(member);
					}
                }
            };
		}
	}

	public void ShowProfile (PartyMember member) {
		ViewManager vm = this.gm.viewManager;
		// Passed to the profile's confirm button, so confirming reopens the hero panel.
		VoidDelegate action = delegate () {
			vm.ShowHeroPanel();
		};

		if(Singleton<GameManager>.Instance.lansdscape) {
			vm.EmptyRightPane();
			vm.EmptyMidPane();
		}

		GameObject prefabP = Resources.Load("Prefabs/GUI/HeroProfilePanel") as GameObject;
		GameObject objP = vm.AddPanel(prefabP, false, true);
		HeroProfilePanel panel = objP.GetComponent<HeroProfilePanel>();
		panel.Init(member, false);
		panel.InitConfirmButton(action);

		Singleton<GameManager>.Instance.viewManager.summonButton2.GetComponent<UIButton>().isEnabled = true;

		// Removed after the profile is added, so the profile takes this grid's place.
		Singleton<GameManager>.Instance.viewManager.RemovePanel(this.gameObject);
	}

	public void AddMember (PartyMember member) {
		this.gm.playerManager.SpendExp(MathUtil.GetHeroSummonCost(member));

		// selected was set by the ShowInfo call that bound this button, so it names the same hero
		// as member.
		int index = this.pm.GetBenchIndex(this.members[this.selected].name);
		this.pm.AddMember(index);

		if(GameManager.battleMode) {
			this.pm.PrepareForCombat(member);
		}
		
		// Rebuilding moves the summoned hero down the list, so the first cell of the page is
		// reselected, or the first hero when the page emptied.
		this.RefreshGrid();
		if(this.members.Count > 0) {
			this.SetHighlightColor(0, Color.white);
			this.ShowInfo(this.first < this.members.Count ? this.first : 0);
		}

		// memCount was updated by RefreshGrid, so this checks the party size after the summon.
		if(this.memCount == Constants.MEMBER_COUNT) {
			this.addButton.GetComponent<UIButton>().isEnabled = false;
		}
	}

	public void RefreshStat (PartyMember member) {
		// Configure tap value
		this.tapValue.text = MathUtil.GetNumericString(member.tapDamage);
		
		// Configure battle value
		this.battleValue.text = MathUtil.GetNumericString(member.GetCurrentDPS());

		// During a mission the action button calls the hero for its summon cost; outside one it
		// only views the profile.
		if(this.gm.currentMission != null) {
			NGUITools.SetActiveSelf(this.viewLabel.gameObject, false);
			NGUITools.SetActiveSelf(this.addLabel.gameObject, true);
			NGUITools.SetActiveSelf(this.boostIcon.gameObject, true);
			NGUITools.SetActiveSelf(this.costLabel.gameObject, true);
			this.addLabel.text = Singleton<StringsFactory>.Instance.GetString("UI_CALL");
			this.costLabel.text = MathUtil.GetNumericString(MathUtil.GetHeroSummonCost(member));
		}
		else {
			NGUITools.SetActiveSelf(this.viewLabel.gameObject, true);
			NGUITools.SetActiveSelf(this.addLabel.gameObject, false);
			NGUITools.SetActiveSelf(this.boostIcon.gameObject, false);
			NGUITools.SetActiveSelf(this.costLabel.gameObject, false);
			this.viewLabel.text = Singleton<StringsFactory>.Instance.GetString("UI_VIEW");
		}

		// summonCount is added because pending summons are already in the party data but not yet
		// in the view's count. For example, with the view one below MEMBER_COUNT and one summon
		// pending, adding is blocked. The cost check applies only during a mission.
		if(this.pv.IsFull() || this.pv.memCount + HeroGridPanel.summonCount == Constants.MEMBER_COUNT || (this.gm.currentMission != null && this.gm.playerManager.boostExp < MathUtil.GetHeroSummonCost(member))) {
			this.addButton.GetComponent<UIButton>().isEnabled = false;
		}
		else {
			this.addButton.GetComponent<UIButton>().isEnabled = true;
		}
	}

	public void InitPrevButton () {
		UIEventListener el = UIEventListener.Get(this.prevButton);
        if (el) {
            el.onPress = (GameObject go, bool pressed) => {
                if (!pressed) {
					// The lower bound is kept by RefreshGrid disabling this button on page 0, and
					// the next button likewise on the last page.
					this.page--;
					
					this.RefreshGrid();
                }
            };
        }
	}

	public void InitNextButton () {
		UIEventListener el = UIEventListener.Get(this.nextButton);
        if (el) {
            el.onPress = (GameObject go, bool pressed) => {
                if (!pressed) {
					this.page++;
					
					this.RefreshGrid();
                }
            };
        }
	}

	/// <summary>
	/// Returns the page-relative cell of the first hero on the current page that has an empty
	/// equipment slot the player can fill, or -1 if there is none. Each hero's slots are scanned in
	/// order.
	/// </summary>
	public int GetEquippableHero () {
		for(int i = this.first; i < this.last; i++) {
			int cell = i - this.first;
			PartyMember member = this.members[i];

			for(int j = 0; j < member.equipmentSlots.Count; j++) {
				// A null equipment entry marks the slot as empty; equipments is indexed in step
				// with equipmentSlots.
				if(member.equipments[j] == null) {
					string type = member.equipmentSlots[j].Key;
					// A slot with no type is passed a tier of -1.
					float tier = string.IsNullOrEmpty(type) ? -1 : member.equipmentSlots[j].Value;
					if(this.gm.playerManager.CanEquip(type, tier)) {
						return cell;
					}
				}
			}
		}

		return -1;
	}

	public void InitCloseButton () {
		UIEventListener el = UIEventListener.Get(this.closeButton);
        if (el) {
            // Unlike the other buttons, this one uses onClick. It empties both panes before
            // removing the panel, so nothing opened beside the grid stays.
            el.onClick = (GameObject go) => {
				Singleton<GameManager>.Instance.viewManager.EmptyRightPane();
				Singleton<GameManager>.Instance.viewManager.EmptyMidPane();
				Singleton<GameManager>.Instance.viewManager.RemovePanel(this.gameObject);
            };
        }
	}
}
