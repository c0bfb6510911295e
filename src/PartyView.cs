using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The party on the battlefield: one HeroSprite slot per party member, index for index with
/// PartyManager.members, with a skill button and a call button per slot, the party's numeric
/// stats, the active blessing and the loot counter.
/// </summary>
public class PartyView : MonoBehaviour
{
	public List<HeroSprite> members;
	public HeroSprite playerSprite;
	public UISprite expIcon;
	public UIWidget activeSkillPane;
	// One per slot, inside activeSkillPane.
	public List<UIButton> skillButtons;
	public UILabel lootLabel;
	// Shown on the empty slots; a press opens the call panel.
	public List<GameObject> partyButtons;

	public UIWidget numericStats;
	public UILabel dpsLabel;
	public UILabel tapLabel;

	public UISprite iapSkillIcon;
	public UILabel iapSkillLabel;

	/// <summary>
	/// Number of slots holding a hero.
	/// </summary>
	[HideInInspector]
	public int memCount;

	private PlayerSkill[] skills = new PlayerSkill[Constants.MEMBER_COUNT];

	void Awake()
	{
		// The slots start empty.
		Refresh();
	}

	void Update()
	{
		for(int i = 0; i < skills.Length; i++)
		{
			if(skills[i] != null)
			{
				skillButtons[i].isEnabled = skills[i].IsReady();
			}
		}

		PlayerSkill iapSkill = GameManager.Instance.playerManager.iapSkill;
		if(iapSkill != null && iapSkill.timer != null)
		{
			iapSkillLabel.text = Singleton<StringsFactory>.Instance.GetString(iapSkill.name + "_NAME") + " " + Mathf.CeilToInt(iapSkill.timer.GetRemainingTime());
		}
	}

	/// <summary>
	/// Puts the hero in the slot of its place in the party, with its own skeleton and skin, dead or
	/// alive as it is.
	/// </summary>
	public void AddMember(PartyMember member)
	{
		int index = GameManager.Instance.partyManager.members.IndexOf(member);
		HeroSprite sprite = members[index];

		if(!sprite.gameObject.activeSelf)
		{
			memCount++;
		}
		member.viewReference = index;
		sprite.index = index;
		sprite.origSpineAnim = member.spineAnim;
		sprite.gameObject.SetActive(true);

		sprite.spineAnim.skeletonDataAsset = Resources.Load("SkeletonData/" + member.spineAnim) as SkeletonDataAsset;
		sprite.spineAnim.initialSkinName = member.skin;
		sprite.RefreshCollider();
		sprite.spineAnim.Reset();
		sprite.AddAnimEvent();

		if(member.dead)
		{
			sprite.MarkAsInactive();
			sprite.deathTimer = member.deathTimer;
		}
		else
		{
			sprite.spineAnim.state.SetAnimation(0, GameManager.battleMode ? "idle" : "walk", true);
			sprite.deathTimer = null;
		}
		sprite.lifebar.SetValue(member.hp / member.maxHp, null, false);

		NGUITools.SetActiveSelf(partyButtons[index], false);
	}

	/// <summary>
	/// Shows the skill button of the skill's hero; a press starts the skill.
	/// </summary>
	public void AddSkill(PlayerSkill skill)
	{
		int index = skill.member.viewReference;
		skills[index] = skill;

		UIButton button = skillButtons[index];
		NGUITools.SetActiveSelf(button.gameObject, true);
		button.GetComponentInChildren<UILabel>().text = Singleton<StringsFactory>.Instance.GetString(skill.name + "_NAME");

		UIEventListener listener = UIEventListener.Get(button.gameObject);
		if(listener)
		{
			listener.onClick = delegate(GameObject go)
			{
				skill.Activate();
			};
		}
	}

	public void HideSkillButtons()
	{
		for(int i = 0; i < skillButtons.Count; i++)
		{
			NGUITools.SetActiveSelf(skillButtons[i].gameObject, false);
			skills[i] = null;
		}
	}

	/// <summary>
	/// Adds exp to the boost exp, raised by a "Boost" multiplier, and redraws the boost label; 0 only
	/// redraws.
	/// </summary>
	public void RefreshExp(float exp)
	{
		GameManager gm = GameManager.Instance;
		PlayerManager pm = gm.playerManager;

		if(exp != 0)
		{
			exp *= pm.GetResourceMultiplier("Boost");
			pm.AddBoost(exp);
			pm.missionBoost += exp;
			gm.viewManager.UpdateMissionStats();
			gm.enemyManager.RefreshRewards();
		}

		gm.viewManager.boostText.text = MathUtil.GetNumericString(pm.boostExp);
	}

	/// <summary>
	/// The party's total damage per second and tap damage.
	/// </summary>
	public void RefreshPartyStats()
	{
		PartyManager partyManager = GameManager.Instance.partyManager;
		float dps = 0;
		foreach(PartyMember member in partyManager.members)
		{
			dps += member.GetCurrentDPS();
		}

		dpsLabel.text = MathUtil.GetNumericString(dps);
		tapLabel.text = MathUtil.GetNumericString(partyManager.GetTapDamage());
	}

	/// <summary>
	/// Empties every slot; SetupParty fills them again from the party.
	/// </summary>
	public void Refresh()
	{
		for(int i = 0; i < members.Count; i++)
		{
			members[i].gameObject.SetActive(false);
			NGUITools.SetActiveSelf(partyButtons[i], true);
		}
		HideSkillButtons();
		memCount = 0;
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void ShowNumericStats()
	{
		NGUITools.SetActiveSelf(numericStats.gameObject, true);
		RefreshPartyStats();
	}

	public void HideNumericStats()
	{
		NGUITools.SetActiveSelf(numericStats.gameObject, false);
	}

	/// <summary>
	/// Shows a call button on each slot past the party and points it at the call panel.
	/// </summary>
	public void InitPartyButtons()
	{
		int count = GameManager.Instance.partyManager.members.Count;
		for(int i = 0; i < partyButtons.Count; i++)
		{
			NGUITools.SetActiveSelf(partyButtons[i], i >= count);

			UIEventListener listener = UIEventListener.Get(partyButtons[i]);
			if(listener)
			{
				listener.onClick = delegate(GameObject go)
				{
					GameManager.Instance.viewManager.ShowGridPanel();
				};
			}
		}
	}

	/// <summary>
	/// Shows the active blessing, or hides its icon when there is none.
	/// </summary>
	public void UpdateIAPSkill()
	{
		PlayerSkill iapSkill = GameManager.Instance.playerManager.iapSkill;
		NGUITools.SetActiveSelf(iapSkillIcon.gameObject, iapSkill != null);
		NGUITools.SetActiveSelf(iapSkillLabel.gameObject, iapSkill != null);
		if(iapSkill != null)
		{
			iapSkillIcon.spriteName = iapSkill.spriteName;
			iapSkillLabel.text = Singleton<StringsFactory>.Instance.GetString(iapSkill.name + "_NAME");
		}
	}

	public bool IsFull()
	{
		return memCount >= Constants.MEMBER_COUNT;
	}

	/// <summary>
	/// A monster dropped loot at pos: one of the mission's loots is picked by its chance, counted
	/// on the loot label and given at the mission's end.
	/// </summary>
	public void PlayLootAnim(Vector3 pos, int tier, int encounter)
	{
		GameManager gm = GameManager.Instance;
		Mission mission = gm.currentMission;

		float roll = Random.Range(0f, 1f);
		for(int i = 0; i < mission.loots.Count; i++)
		{
			if(mission.lootChances[i] > roll)
			{
				LootData loot = new LootData();
				loot.name = mission.loots[i];
				loot.count = mission.lootNums[i];
				gm.partyManager.loots.Add(new KeyValuePair<string, LootData>(loot.name, loot));
				break;
			}
		}

		lootLabel.text = "x" + gm.partyManager.loots.Count;
		gm.Spawn("Effects", "Shine", pos, Quaternion.identity);
	}
}
