/*
 * Shows one bench hero's profile (Spine preview, name, skill, level, stats and equipment slots)
 * and lets the player step through the bench, fill empty slots or evolve. Init is the entry point:
 * it stores the hero in member and its bench position in index, then rebuilds the buttons, preview
 * and labels, and may animate the exp bar. The prev and next handlers read index and call Init
 * again, wrapping around the bench. Start hides the missions panel and right popup, and ShowUI
 * restores them when confirm is clicked. Init lowers the SpineUICamera depth and OnDestroy
 * restores it.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;
using DG.Tweening;

public class HeroProfilePanel : MonoBehaviour {
	public GameObject windowBG;

	public SkeletonAnimation spineAnim;
	public Transform groundRing;
		
	public UILabel nameValue;
	public UILabel descriptionValue;

	public UILabel levelValue;
	public UILabel levelExpValue;
	public UILabel tapValue;
	public UILabel hpValue;
	public UILabel damageValue;

	public UILabel skillLabel;
	public UILabel skillName;
	public UISprite skillIcon;

	public UIProgressBar expProgress;

	public GameObject confirmButton;
	public GameObject evolveButton;
	public List<UIButton> equipButtons;
	public GameObject itemPopupPrefab;

	public GameObject prevButton;
	public GameObject nextButton;

	/// <summary>
	/// The hero currently shown. Every handler reads it when it fires, so after prev or next they
	/// act on the new hero.
	/// </summary>
	public PartyMember member;
	/// <summary>
	/// Bench position of member, set in Init and used only by the prev and next handlers to pick a
	/// neighbour.
	/// </summary>
	private int index;
    
	private void Start() {
		HideUI();

		InitPrevButton();
		InitNextButton();
	}

	/// <summary>
	/// Puts the Spine UI camera back to depth 2, undoing the depth 1 set in Init. This is skipped
	/// if the camera is not found.
	/// </summary>
	private void OnDestroy() {
		GameObject spineCam  = GameObject.Find("SpineUICamera");

		if (spineCam != null) {
			spineCam.GetComponent<Camera>().depth = 2f;
		}	
	}

	public void Init(PartyMember member, bool animate = false) {
		GoogleAnalyticsHelper.ViewHeroEvent();
    
		GameObject spineCam  = GameObject.Find("SpineUICamera");
		spineCam.GetComponent<Camera>().depth = 1f;

		// A fill still running for the previous hero ends first, on that hero.
		DOTween.Kill(this, true);
		this.member = member;
		index = Singleton<GameManager>.Instance.partyManager.GetBenchIndex(this.member.name);
		InitEquipButtons();
		InitEvolveButton();

		SkeletonDataAsset skeleton = Singleton<PartyFactory>.Instance.GetSkeleton(this.member.spineAnim);
		spineAnim.skeletonDataAsset = skeleton;
		
		// Skin choice falls back from the hero's own skin to "player" and then to "default".
		if (skeleton.GetSkeletonData(true).FindSkin(this.member.skin) != null) {
			spineAnim.initialSkinName = this.member.skin;
		} else if (skeleton.GetSkeletonData(true).FindSkin("player") != null) {
			spineAnim.initialSkinName = "player";
		} else {
			spineAnim.initialSkinName = "default";
		}

		// Reset applies the newly assigned data asset and initial skin before the idle loop is
		// started on track 0.
		spineAnim.Reset();
		spineAnim.state.SetAnimation(0, "idle", true);

		groundRing.position = spineAnim.transform.position + new Vector3(0f, 0.1f, 0f);

		nameValue.text = Singleton<StringsFactory>.Instance.GetString(this.member.name);
		descriptionValue.text = this.member.description;

		skillLabel.text = Singleton<StringsFactory>.Instance.GetString("UI_SKILL");
		skillName.text = Singleton<StringsFactory>.Instance.GetString(this.member.activeSkill.name + "_NAME");
		UISpriteData spriteData = skillIcon.atlas.GetSprite(this.member.activeSkill.spriteName);
		// When the atlas lacks the skill sprite, the icon keeps whatever sprite it showed before,
		// which may be the previous hero's.
		if (spriteData != null) {
			skillIcon.spriteName = this.member.activeSkill.spriteName;
		} 

		// Labels get their final values first. With animate set and the hero below max level,
		// AnimateProgress then rewinds the bar and fills it back.
		UpdateStats();

		if (animate) {
			if (this.member.level < this.member.maxLevel) {
				AnimateProgress();
			} else {
				UpdateStats();
			}
		}

		// Advances the equip tutorial one step: EQUIP_VIEW to EQUIP_SLOT, and EQUIP_SLOT to
		// EQUIP_SELECT.
		if (Singleton<TutorialHandler>.Instance.currentKey == TutorialKey.EQUIP_VIEW) {
			Singleton<TutorialHandler>.Instance.Trigger(TutorialKey.EQUIP_SLOT);
		} else if (Singleton<TutorialHandler>.Instance.currentKey == TutorialKey.EQUIP_SLOT) {
			Singleton<TutorialHandler>.Instance.Trigger(TutorialKey.EQUIP_SELECT);
		}
	}

	public void UpdateStats() {
		levelValue.text = Singleton<StringsFactory>.Instance.GetString("UI_LEVEL") + " " + member.level.ToString();
		hpValue.text = MathUtil.GetNumericString(member.maxHp);
		tapValue.text = MathUtil.GetNumericString(member.tapDamage);
		damageValue.text = MathUtil.GetNumericString(member.GetCurrentDPS());
		
		// At max level the exp text reads the UI_MAX string and the bar is empty; otherwise both
		// show progress toward the level cost.
		if (member.level == member.maxLevel) {
			levelExpValue.text = Singleton<StringsFactory>.Instance.GetString("UI_MAX");
			expProgress.value = 0f;
		} else {
			levelExpValue.text = MathUtil.GetNumericString(member.levelExp) + " / " + MathUtil.GetNumericString(MathUtil.GetHeroLevelCost(member));
			expProgress.value = member.levelExp / MathUtil.GetHeroLevelCost(member);
		}		
	}

	/// <summary>
	/// Fills the bar over 2 seconds across the last 50 exp. For example, levelExp 80 with cost 200
	/// goes from 0.15 to 0.4. Confirm stays disabled until the fill completes.
	/// </summary>
	public void AnimateProgress() {
		confirmButton.GetComponent<UIButton>().isEnabled = false;

		float startExp = member.levelExp - 50f;
		float levelCost = MathUtil.GetHeroLevelCost(member);

		this.expProgress.value = startExp / levelCost;

		DOTween.To(() => this.expProgress.value, 
			    exp => this.expProgress.value = exp, 
			    member.levelExp / levelCost, 2f)
			.SetTarget(this)
			.OnUpdate( () => {
					// The label is rebuilt from the bar's current value times the cost, so the
					// number counts up with the bar.
					this.levelExpValue.text = 
						MathUtil.GetNumericString(this.expProgress.value * levelCost) +
						" / " + MathUtil.GetNumericString(levelCost);
		 	})     			
			.OnComplete(
	 			() => {
					// Only exact equality with the cost levels the hero up here, followed by a
					// redraw of all stats.
					if (member.levelExp == levelCost) {
						member.LevelUp();
						UpdateStats();
					}

					confirmButton.GetComponent<UIButton>().isEnabled = true;
			 	}
			 );   
	}

	public void InitConfirmButton(VoidDelegate clickRoutine) {
		UIEventListener uiListener = UIEventListener.Get(confirmButton);
		if (uiListener) {
			// onClick is assigned, not added, so a later call replaces the earlier routine. Order:
			// restore the missions panel and right popup, run the caller's routine, then remove
			// this panel.
			uiListener.onClick = delegate (GameObject go) {
				ShowUI();
				clickRoutine();
				
				Singleton<GameManager>.Instance.viewManager.RemovePanel(gameObject);
			};
		}
	}

	public void InitEvolveButton() {
		UILabel label = evolveButton.transform.Find("Label").GetComponent<UILabel>(); 
		label.text = Singleton<StringsFactory>.Instance.GetString("UI_EVOLVE");

		UIEventListener uiListener = UIEventListener.Get(evolveButton);
		if (uiListener) {
			// Acts on release: opens the crystal panel for the evolution with the hero's bench
			// index, then closes this profile.
			uiListener.onPress = delegate (GameObject go, bool pressed) {
				if (!pressed) {
					GameObject crystal = Resources.Load("Prefabs/GUI/CrystalPanel") as GameObject;
					GameObject instance = Singleton<GameManager>.Instance.viewManager.AddPanel(crystal, false, false);

					int benchIndex = Singleton<GameManager>.Instance.partyManager.GetBenchIndex(member.name);
					CrystalPanel panel = instance.GetComponent<CrystalPanel>();
					panel.Init(member.evolution, null, 0, false, benchIndex);

					Singleton<GameManager>.Instance.viewManager.RemovePanel(gameObject);
				}
			};
		}

		// Hidden when the hero has no evolution. Otherwise it is shown, but enabled only when the
		// equipment count equals HERO_EQUIP_COUNT.
		if (string.IsNullOrEmpty(member.evolution)) {
			NGUITools.SetActiveSelf(evolveButton, false);
		} else {
			NGUITools.SetActiveSelf(evolveButton, true);
			evolveButton.GetComponent<UIButton>().isEnabled = member.GetEquipmentCount() == Constants.HERO_EQUIP_COUNT;
		}
	}

	public void ShowUI() {
		ViewManager vm = Singleton<GameManager>.Instance.viewManager;
		vm.ShowMissionsPanel();
		NGUITools.SetActiveSelf(vm.rightPopupPanel.baseObject, true);
	}

	public void HideUI() {
		ViewManager vm = Singleton<GameManager>.Instance.viewManager;
		vm.HideMissionsPanel();
		NGUITools.SetActiveSelf(vm.rightPopupPanel.baseObject, false);
	}

	public void InitEquipButtons() {
		// Expects member.equipments to hold at least HERO_EQUIP_COUNT entries.
		for (int i = 0; i < Constants.HERO_EQUIP_COUNT; ++i) {			
			SetEquipButton(i, member.equipments[i] != null);
		}
	}

	/// <summary>
	/// Rebuilds one slot button. The old child named "Icon" is destroyed and a new one is created
	/// under the same name, so the next call finds and replaces it. Here index is the slot number,
	/// not the bench index field.
	/// </summary>
	public void SetEquipButton(int index, bool hasEquipment) {
		Transform notif = equipButtons[index].transform.Find("Notif");
		Transform icon = equipButtons[index].transform.Find("Icon");

		Transform plus = equipButtons[index].transform.Find("Plus");

		if (icon != null) {
			NGUITools.Destroy(icon.gameObject);
		}
		
		PlayerManager pm = Singleton<GameManager>.Instance.playerManager;
		string type = index < member.equipmentSlots.Count ? member.equipmentSlots[index].Key : null;
		// A slot with no type gets tier -1, the same value GetEquippableSlot passes to CanEquip.
		float tier = string.IsNullOrEmpty(type) ? -1 : member.equipmentSlots[index].Value;

		NGUITools.SetActiveSelf(plus.gameObject, !hasEquipment);
		// A filled slot shows the equipped item's icon, hides the notification and disables its
		// button.
		if (hasEquipment) {
			string sprite = member.equipments[index].spriteName;
			var go = Singleton<ItemFactory>.Instance.AddIcon(sprite, equipButtons[index].gameObject, 0.7f, 0.7f);
			go.name = "Icon";
			

			NGUITools.SetActiveSelf(notif.gameObject, false);
			equipButtons[index].isEnabled = false;
		} else {
			equipButtons[index].isEnabled = true;
			
			// The notification and bright green plus show only when CanEquip accepts this slot's
			// type and tier.
			if (pm.CanEquip(type, tier)) {
				NGUITools.SetActiveSelf(notif.gameObject, true);
				plus.GetComponent<UISprite>().color = Color.green;
			} else {
				NGUITools.SetActiveSelf(notif.gameObject, false);
				plus.GetComponent<UISprite>().color = new Color(0.3f,0.6f,0.25f);
			}

			GameObject go = null;
			// Empty slots show a gray placeholder drawn at depth 50: the "Default" sprite when the
			// slot is untyped, or the type's sprite.
			if (string.IsNullOrEmpty(type)) {
				go = Singleton<ItemFactory>.Instance.AddIcon("Default", equipButtons[index].gameObject, 0.7f, 0.7f);
			} else {
				string sprite = Singleton<IconSpriteManager>.Instance.GetSprite(type);
				go = Singleton<ItemFactory>.Instance.AddIcon(sprite, equipButtons[index].gameObject, 0.7f, 0.7f);
			}	

			go.name = "Icon";
			
			go.GetComponent<UIWidget>().color = Color.gray;
			foreach (UISprite sprite in go.GetComponentsInChildren<UISprite>()) {
				sprite.color = Color.gray;
				sprite.GetComponent<UIWidget>().depth = 50;
			}

			UIEventListener uiListener = UIEventListener.Get(equipButtons[index].gameObject);
			if (uiListener) {
				// On release, opens the item popup for this slot, passing its type, its tier and
				// this panel.
				uiListener.onPress = delegate (GameObject go2, bool pressed) {
					if (!pressed) {
						GameObject obj = Singleton<GameManager>.Instance.viewManager.AddPanel(itemPopupPrefab, false, false);
						ItemPopupPanel popup = obj.GetComponent<ItemPopupPanel>();
						popup.Init(member, this, index, type, tier);
					}
				};
			}
		}
	}

	public void InitPrevButton() {
		UIEventListener uiListener = UIEventListener.Get(prevButton);
		if (uiListener) {
			// On release, steps back one hero, wrapping from the first to the last; with 5 heroes,
			// index 0 goes to 4. Init runs without animation.
			uiListener.onPress = delegate (GameObject go, bool pressed) {
				if (!pressed) {
					List<PartyMember> members = Singleton<GameManager>.Instance.partyManager.memberBench;
					PartyMember prev = members[members.Count-1];
					if (index > 0) {
						prev = members[index-1];
					} 

					Init(prev);
				}
			};
		}
	}

	public void InitNextButton() {
		UIEventListener uiListener = UIEventListener.Get(nextButton);
		if (uiListener) {
			uiListener.onPress = delegate (GameObject go, bool pressed) {
				if (!pressed) {
					List<PartyMember> members = Singleton<GameManager>.Instance.partyManager.memberBench;
					// Steps forward, wrapping from the last to the first; with 5 heroes, index 4
					// goes to 0.
					PartyMember next = members[0];
					if (index < members.Count-1) {
						next = members[index+1];
					} 

					Init(next);
				}
			};
		}
	}

	/// <summary>
	/// Returns the first empty slot whose type and tier the player can equip, or -1 if there is
	/// none. Filled slots are skipped.
	/// </summary>
	public int GetEquippableSlot() {
		PlayerManager pm = Singleton<GameManager>.Instance.playerManager;

		for (int i = 0; i < member.equipmentSlots.Count; ++i) {
			if (member.equipments[i] != null) {
				continue;
			}

			string type = member.equipmentSlots[i].Key;
			float tier = string.IsNullOrEmpty(type) ? -1f : member.equipmentSlots[i].Value;

			if (pm.CanEquip(type, tier)) {
				return i;
			}
		}

		return -1;
	}
}
