/*
 * Shows one party member's row inside a LevelUpPanel. Its buttons spend boost experience to raise
 * the member's boost, or remove the member and refund experience. After each change it refreshes
 * the party view and the notification badges, then asks the parent panel to refresh or rebuild its
 * rows. Update keeps removal blocked while HeroGridPanel summons are still playing their effect.
 */
using UnityEngine;

public class HeroEntry : MonoBehaviour {
	public UILabel heroName;
	public UILabel tapValue;
	public UILabel battleValue;
	public UILabel skill;
	public UILabel boost;
	public UISprite icon;
	public UILabel boostLabel;
	public GameObject boostButton;
	public GameObject removeButton;

	private PartyMember member;

	public void Init (PartyMember member, LevelUpPanel parent) {
		GameManager gm = Singleton<GameManager>.Instance;
		
		this.member = member;

		this.heroName.text = Singleton<StringsFactory>.Instance.GetString(this.member.name);
		this.icon.spriteName = member.icon;
		this.skill.text = Singleton<StringsFactory>.Instance.GetString(this.member.activeSkill.name + "_NAME");
		this.removeButton.GetComponentInChildren<UILabel>().text = Singleton<StringsFactory>.Instance.GetString("UI_REMOVE");

		this.RefreshStat();

		// Configure boost button
		UIEventListener el = UIEventListener.Get(this.boostButton);
        if (el) {
            el.onPress = (GameObject go, bool pressed) => {
                if (!pressed) {
					this.member.IncreaseBoost();
					gm.playerManager.UpdateMissionDps();

					PartyView view = gm.viewManager.partyView;
					view.RefreshExp(0);
					view.RefreshPartyStats();

					parent.RefreshEntries();

					gm.viewManager.UpdateButtonNotifs();

					Singleton<TutorialHandler>.Instance.DestroyPrompt();
                }
            };
        }

		// Configure remove button
		UIButton uiButton = this.removeButton.GetComponent<UIButton>();
		uiButton.SetState(UIButtonColor.State.Normal, true);
		el = UIEventListener.Get(this.removeButton);
        if (el) {
            el.onPress = (GameObject go, bool pressed) => {
                if (!pressed) {
					float refund = 0;
					// Removal first undoes one boost level. With boost 3, boost drops to 2 and the
					// refund is the boost cost computed at level 2. At boost 1 or less, the summon
					// cost is refunded instead. Either way the member then leaves the party.
					if(this.member.boost > 1) {
						this.member.boost--;
						refund = MathUtil.GetHeroBoostCost(this.member);
					}
					else {
						refund = MathUtil.GetHeroSummonCost(this.member);
					}
					
					gm.playerManager.AddBoost(refund);
					gm.partyManager.RemoveMember(this.member.viewReference);

					PartyView view = gm.viewManager.partyView;
					view.RefreshExp(0);
					view.RefreshPartyStats();
					view.Refresh();
					gm.viewManager.SetupParty();

					gm.viewManager.UpdateButtonNotifs();

					// Cleared and repopulated rather than refreshed, because the removed member no
					// longer belongs in the list.
					parent.ClearEntries();
					parent.PopulateEntries();
                }
            };
        }
	}

	private void Update () {
		// Checked every frame because summonCount is a shared static that changes while a summon's
		// effect is still pending.
		this.removeButton.GetComponent<UIButton>().isEnabled = HeroGridPanel.summonCount == 0;
	}

	public void RefreshStat () {
		// Configure tap value
		this.tapValue.text = MathUtil.GetNumericString(this.member.tapDamage);
		
		// Configure battle value
		this.battleValue.text = MathUtil.GetNumericString(this.member.GetCurrentDPS());

		NGUITools.SetActiveSelf(this.boostButton, true);
		this.boostLabel.text = Singleton<StringsFactory>.Instance.GetString("UI_ADD_BOOST");

		// Configure boost value
		this.boost.text = MathUtil.GetNumericString(this.member.boostExp);

		// Configure boost button state
		if(this.member.boostExp > Singleton<GameManager>.Instance.playerManager.boostExp) {
			// Disabled when the member's boostExp price, shown in the boost label, is more than
			// the player's boostExp. Otherwise the button is enabled and tinted green.
			this.boostButton.GetComponent<UIButton>().isEnabled = false;
		}
		else {
			UIButton uiButton = this.boostButton.GetComponent<UIButton>();
			uiButton.isEnabled = true;
			uiButton.defaultColor = Color.green;
			uiButton.UpdateColor(true);
		}
	}
}
