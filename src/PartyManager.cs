/*
 * Keeps the active party and a bench of reserve heroes, moves heroes between them, and answers
 * party-wide questions such as total tap damage, whether anyone is alive and which living hero to
 * target. Moving a hero also updates its placement, regeneration and the mission dps; removal
 * resets its stats before benching it. LootData is a plain data holder for loot entries.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class LootData
{
	public string name;
	public float count;
	public int tier;
	public int encounter;
	public string spriteName;	
}

public class PartyManager
{
	public List<PartyMember> members;
	public List<PartyMember> memberBench;
	public float dpsMultiplier;
	public List<KeyValuePair<string, LootData>> loots;
    
    public int lootMissCount;

	public PartyManager()
	{
        lootMissCount = 0;
        loots = new List<KeyValuePair<string, LootData>>();
		members = new List<PartyMember>();
		memberBench = new List<PartyMember>();
		dpsMultiplier = 0;
	}
	
	public void Update()
	{
		foreach(PartyMember member in members)
		{
			member.Update();
		}
	}

    /// <summary>
    /// The bench entry is read and updated before RemoveAt, since removing first would shift the
    /// index onto another hero.
    /// </summary>
    public void AddMember(int index)
	{
        members.Add(memberBench[index]);
        memberBench[index].StartRegen();
        memberBench[index].placement = HeroPlacement.PARTY;
		GoogleAnalyticsHelper.CallEvent(memberBench[index].name);
		memberBench.RemoveAt(index);

        GameManager.Instance.playerManager.UpdateMissionDps();
		
		if(!GameManager.battleMode)
            TutorialHandler.Instance.Trigger(TutorialKey.TAP_HEAL);
	}

	public void AddMemberToBench(PartyMember partyMember)
	{
		partyMember.placement = HeroPlacement.BENCH;
		memberBench.Add(partyMember);
		foreach(PartySkill skill in partyMember.skills)
		{
			skill.Resolve();
		}
	}

	public void RemoveMemberFromBench(int index)
	{
		memberBench.RemoveAt(index);
	}

	public void RemoveMember(int index)
	{
		// Only a skill whose timer is set is reverted here.
		if(members[index].activeSkill != null && members[index].activeSkill.timer != null)
		{
			members[index].activeSkill.Revert();
		}
		// InitStat clears the view slot and resets boost to 1, so the stats recomputed next and
		// the full hp describe an unboosted hero.
		members[index].InitStat();
        members[index].ResolveStatUpgrade();
        members[index].hp = members[index].maxHp;
		memberBench.Add(members[index]);
		members[index].placement = HeroPlacement.BENCH;
		members[index].StopRegen();
		members[index].attackTimer = null;
		members.RemoveAt(index);

		// Buttons from the new member count up to MEMBER_COUNT are shown again; if MEMBER_COUNT
		// were 4 and three members remained, only button 3 would be re-enabled.
		for(int i = members.Count; i < Constants.MEMBER_COUNT; i++)
			NGUITools.SetActiveSelf(GameManager.Instance.viewManager.partyView.partyButtons[i], true);

		GameManager.Instance.playerManager.UpdateMissionDps();
	}

	public void PrepareForCombat(PartyMember member)
	{
		PartyAttackCommand command = new PartyAttackCommand();
		// The first attack delay scales attackSpeed by a random factor between the two constants;
		// attackSpeed 2 and a factor of 0.5 give 1.
		command.Init(member, member.attackSpeed * Random.Range(Constants.MIN_HERO_ATTACK_TIME, Constants.MAX_HERO_ATTACK_TIME));
		GameManager.Instance.AddPendingCommand(command);
	}

	/// <summary>
	/// What a tap deals before a crit: the player's level's tap, the tap bonuses and each hero's.
	/// </summary>
	public float GetTapDamage()
	{
		float totalTapDamage = MathUtil.GetPlayerTap(GameManager.Instance.playerManager.level) + MathUtil.addTapDamage;
		for(int i = 0; i < members.Count; i++)
		{
			totalTapDamage += members[i].tapDamage;
		}
		return totalTapDamage;
	}

	public void ResetSkills()
	{
		for (int i = 0; i < members.Count; i++)
		{
			if (members[i].activeSkill != null)
			{
				members[i].activeSkill.Revert();
				members[i].activeSkill.timer = null;
			}
		}

		if (GameManager.Instance.playerManager.iapSkill != null)
		{
			GameManager.Instance.playerManager.iapSkill.Revert();
			GameManager.Instance.playerManager.iapSkill = null;
			GameManager.Instance.viewManager.partyView.UpdateIAPSkill();
		}
	}

	public void ResetPartyMembers()
	{
		ResetSkills();
		// RemoveMember(0) shifts the list each time, so the loop drains it front to back.
		while (members.Count > 0)
		{
			RemoveMember(0);
		}
	}

	public void Regen(float percentage, float addHp = 0)
	{
		foreach(PartyMember member in members)
		{
			// With percentage 0.1, addHp 5 and maxHp 200 the heal is 25; dead members are skipped
			// inside Heal.
			member.Heal(member.maxHp * percentage + addHp);
		}
	}

	public void CheckAlive()
	{
		if(members.Count == 0)
		{
			return;
		}

		bool isAlive = false;
		foreach(PartyMember member in members)
		{
			if(member.hp > 0)
			{
				isAlive = true;
				break;
			}
		}

		// The panel is added only when every member has hp at or below zero and no ResurrectPanel
		// is already present, so repeated checks do not stack panels.
		if(!isAlive && GameObject.FindObjectOfType<ResurrectPanel>() == null)
		{
			GameObject panel = Resources.Load("Prefabs/GUI/ResurrectPanel") as GameObject;
			GameManager.Instance.viewManager.AddPanel(panel, false);
		}
	}

	public PartyMember GetRandomMember()
	{
		List<PartyMember> aliveMembers = new List<PartyMember>();
		for(int i = 0; i < members.Count; i++)
		{
			// A viewReference of -1 means no view slot, so such heroes are left out along with
			// dead ones.
			if(!members[i].dead && members[i].viewReference != -1)
			{
				aliveMembers.Add(members[i]);
			}
		}

		if(aliveMembers.Count == 0)
		{
			return null;
		}

		int random = Random.Range(0, aliveMembers.Count);
		
		return aliveMembers[random];
	}

    /// <summary>
    /// Both lookups return the first name match, or -1 when there is none.
    /// </summary>
    public int GetMemberIndex(string name)
    {
        for (int i = 0; i < members.Count; i++)
        {
            PartyMember member = members[i];
            if (name == member.name)
            {
                return i;
            }
        }
        return -1;
    }
    public int GetBenchIndex(string name)
    {
        for(int i = 0; i < memberBench.Count; i++)
        {
            PartyMember member = memberBench[i];
            if(name == member.name)
            {
                return i;
            }
        }
        return -1;
    }
}
