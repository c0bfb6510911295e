/*
 * Fills one card for the bench hero at a given index with name, skill, stats and exp. The view
 * button swaps the selection panel for that hero's profile, whose confirm routine calls
 * ShowHeroPanel. RefreshAvatar is called separately by the parent after it repositions the grid.
 */
using UnityEngine;
using Spine.Unity;

public class HeroSelection : MonoBehaviour {
	public UILabel heroName;
	public UILabel tapLabel;
	public UILabel tapValue;
	public UILabel battleLabel;
	public UILabel battleValue;
	public UILabel skill;

	public UILabel levelValue;
	public UILabel levelExpValue;
	public UIProgressBar expProgress;

	public SpineSnapper spineSnapper;
	public GameObject viewButton;

	private int index;
	private PartyMember member;

	public void Init(int index, HeroSelectPanel parent) {
		this.index = index;
		PartyManager pm = Singleton<GameManager>.Instance.partyManager;
		// index must be a valid bench position. The hero is read once here and kept.
		member = pm.memberBench[this.index];

		heroName.text = Singleton<StringsFactory>.Instance.GetString(member.name);
		tapLabel.text = Singleton<StringsFactory>.Instance.GetString("UI_TAP");
		battleLabel.text = Singleton<StringsFactory>.Instance.GetString("UI_BATTLE");
		skill.text = Singleton<StringsFactory>.Instance.GetString("UI_SKILL") + " - " +
					Singleton<StringsFactory>.Instance.GetString(member.activeSkill.name + "_NAME");

		RefreshStat();


		UIEventListener uiListener = UIEventListener.Get(viewButton);
		if (uiListener) {
			uiListener.onPress = delegate (GameObject go, bool pressed) {
				// On release, the right pane is cleared first in landscape. Then the profile panel
				// opens for this hero without animation, and the parent selection panel is
				// destroyed.
				if (!pressed) {
					ViewManager vm = Singleton<GameManager>.Instance.viewManager;
					VoidDelegate postRoutine = delegate () {
						vm.ShowHeroPanel();	
					};

					if (Singleton<GameManager>.Instance.lansdscape) {
						vm.EmptyRightPane();
					} 

					GameObject heroPanelPrefab = Resources.Load("Prefabs/GUI/HeroProfilePanel") as GameObject;
					GameObject heroPanelObject = vm.AddPanel(heroPanelPrefab, false, true);
					HeroProfilePanel heroPanel = heroPanelObject.GetComponent<HeroProfilePanel>();

					heroPanel.Init(member);
					heroPanel.InitConfirmButton(postRoutine);
					NGUITools.Destroy(parent.gameObject);
				}
			};
		}
	}

	public void RefreshStat() {
		tapValue.text = MathUtil.GetNumericString(member.tapDamage);
		battleValue.text = MathUtil.GetNumericString(member.GetCurrentDPS());

		levelValue.text = Singleton<StringsFactory>.Instance.GetString("UI_LEVEL") + " " + member.level.ToString();
		// The bar value is levelExp divided by the level cost, the same pair the label below
		// shows.
		expProgress.value = member.levelExp / MathUtil.GetHeroLevelCost(member);
		levelExpValue.text = MathUtil.GetNumericString(member.levelExp) + " / " + 
			MathUtil.GetNumericString(MathUtil.GetHeroLevelCost(member));

		// Keeps the exp text drawn above the bar.
		ViewManager.BringToFront(levelExpValue.gameObject, expProgress.gameObject, 10);

		UILabel viewLabel = viewButton.GetComponentInChildren<UILabel>();
		viewLabel.text = Singleton<StringsFactory>.Instance.GetString("UI_VIEW");
	}

	public void RefreshAvatar() {
		spineSnapper.Refresh(member.spineAnim, member.skin);
	}
}
