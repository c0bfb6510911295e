/*
 * Models one hero: base and derived stats, level and boost progress, hp with death and revival,
 * regeneration and equipment. Stats derived through MathUtil are refreshed by ResolveStatUpgrade
 * whenever level or boost changes, and Update ticks the skill, death and regen timers.
 */
using UnityEngine;
using System.Collections.Generic;

public class PartyMember
{
	public string name;
	public string description;
	public float baseDps;
	public float dps;
	public float tapDamage;
	public float baseTapDamage;
	public int maxLevel;
	public int level;
	public float levelExp;
	public int boost;
	public float boostExp;
	public float baseBoostExp;
	public float baseHp;
	public float hp;
	public float maxHp;
	public string spineAnim;
	public string icon;
	public string skin;
	public List<PartySkill> skills;
	public PlayerSkill activeSkill;
    public string evolution;
	public int viewReference;
	public float attackSpeed;
	public bool dead;
	public float critChance;
	public CountdownTimer deathTimer;
	public CountdownTimer attackTimer;
    public Equipment[] equipments;
    public List<KeyValuePair<string, float>> equipmentSlots;
	public HeroPlacement placement;

	private GameManager gm;
	private CountdownTimer regenTimer;

	public PartyMember(string name)
	{
		gm = GameManager.Instance;
		this.name = name;
		InitStat();
		placement = HeroPlacement.NONE;
		skills = new List<PartySkill>();
        equipments = new Equipment[Constants.HERO_EQUIP_COUNT];
        equipmentSlots = new List<KeyValuePair<string, float>>();
		critChance = Constants.HERO_CRIT_CHANCE;
	}

	/// <summary>
	/// A viewReference of -1 marks a hero with no view slot; several view updates below check for
	/// it.
	/// </summary>
	public void InitStat()
	{
		viewReference = -1;
		boost = 1;
	}

	public void Update()
	{
		if(activeSkill != null)
		{
			activeSkill.Update();
		}
		if(deathTimer != null)
		{
			deathTimer.Update();
			if(deathTimer.HasElapsed())
			{
				Revive();
			}
		}
		// Regeneration ticks only while alive; each time the timer elapses it restarts and heals a
		// fixed share of maxHp without the Heal label.
		if(!dead)
		{
			if(regenTimer != null)
			{
				regenTimer.Update();
				if(regenTimer.HasElapsed())
				{
					regenTimer.Reset();
					Heal(maxHp * Constants.HERO_REGEN_RATE, true);
				}
			}
		}
	}

	public void IncreaseBoost()
	{
		// The cost spent is the boostExp computed for the current boost; ResolveStatUpgrade then
		// computes the next one.
		gm.playerManager.SpendExp(boostExp);
        gm.viewManager.UpdateMissionStats();
		boost++;
        gm.playerManager.missionHeroBoost++;
        AchievementManager.Instance.AddCount("Hero Booster", 1);
        gm.viewManager.UpdateMissionStats();

		GoogleAnalyticsHelper.BoostEvent(this.name);
		
		ResolveStatUpgrade();
		if(viewReference != -1)
		{
			gm.viewManager.partyView.members[viewReference].AnimateBoost();
		}
	}

	public void AddExp(float exp)
	{
		if(level == maxLevel)
		{
			return;	
		}
		// At most one level is gained per call and the overflow is kept: levelExp 80 plus 50
		// against a cost of 100 levels up and leaves 30. The remainder is saved first because
		// LevelUp zeroes levelExp.
		levelExp += exp;
		float expNeeded = MathUtil.GetHeroLevelCost(this);
		if(levelExp >= expNeeded)
		{
			float remaining = levelExp - expNeeded;
			LevelUp();
			levelExp = remaining;
		}
	}

	public void LevelUp()
	{
		if(level == maxLevel)
		{
			return;	
		}
		level++;
		levelExp = 0;
		ResolveStatUpgrade();
	}

	public void ResolveStatUpgrade()
	{
		dps = MathUtil.GetHeroDps(this);
		boostExp = MathUtil.GetHeroBoostCost(this);
		tapDamage = MathUtil.GetHeroTapDamage(this);
		maxHp = MathUtil.GetHeroHP(this) + MathUtil.addHp;

        // Outside a mission the hero heals to the new maxHp; inside one it gains only 10% of it.
        if (gm.currentMission == null)
        {
            Heal(maxHp);
        }
        else
        {
            Heal(maxHp * 0.1f);
        }
	}

	public float GetCurrentDPS()
	{
		// With dps 100, a party multiplier of 0.5 and addDps 10, this gives 100 * 1.5 + 10 = 160.
		return (dps * (1+gm.partyManager.dpsMultiplier)) + MathUtil.addDps;
	}

	public void ApplyDamage(float damage)
	{
		//check if action is allowed
		if(dead)
		{
			return;
		}
        
		hp = Mathf.Clamp(hp - damage, 0, maxHp);
		gm.viewManager.UpdatePartyLife(viewReference, hp/maxHp, "Damage");

		// The clamp stops hp at exactly 0, so this equality test detects death; the new death
		// timer is shared with the view slot so both count down the same cooldown.
		if(hp == 0f)
		{
			//You dead
			dead = true;
			deathTimer = new CountdownTimer(Constants.DEATH_COOLDOWN, false);
			gm.viewManager.partyView.members[viewReference].MarkAsInactive();
			gm.viewManager.partyView.members[viewReference].deathTimer = deathTimer;
		}

		CustomLogger.LogBattle("Hero: " + name + " Hp: " + hp + " Damage: " + damage);
	}

	public void Revive()
	{
		// dead is cleared before healing because Heal does nothing while the hero is dead.
		dead = false;
		deathTimer = null;
		Heal(maxHp * Constants.REVIVE_PERCENTAGE);
		if(viewReference != -1)
		{
			gm.viewManager.partyView.members[viewReference].MarkAsActive();
			// Track 0 is cleared and restarted as a looping idle in battle mode, or walk
			// otherwise.
			gm.viewManager.partyView.members[viewReference].spineAnim.state.ClearTrack(0);
			if(GameManager.battleMode)
			{
				gm.viewManager.partyView.members[viewReference].spineAnim.state.SetAnimation(0, "idle", true);
			}
			else
			{
				gm.viewManager.partyView.members[viewReference].spineAnim.state.SetAnimation(0, "walk", true);
			}
		}
	}

	public void Heal(float addHp, bool discreet = false)
	{
		if(dead)
		{
			return;
		}

		hp = Mathf.Clamp(hp + addHp, 0, maxHp);
		// hp always changes, but the life bar updates only during a mission and when the hero has
		// a view slot.
		if(gm.currentMission != null && viewReference != -1)
		{
			if(discreet)
			{
				gm.viewManager.UpdatePartyLife(viewReference, hp/maxHp);
			}
			else
			{
				gm.viewManager.UpdatePartyLife(viewReference, hp/maxHp, "Heal");
			}
		}
	}

	public void StartRegen()
	{
		regenTimer = new CountdownTimer(1, false);
	}
	
	public void StopRegen()
	{
		regenTimer = null;
	}

    public void Equip(Equipment equipment,int index)
    {
       
        // The equipment resolves against this hero before it is stored at the given slot.
        equipment.Resolve(this);
        
        equipments[index] = equipment;
        
    }

    public void ClearEquipments()
    {
        for (int i = 0; i < equipments.Length; i++)
        {
            equipments[i] = null;
        }
    }

    public int GetEquipmentCount()
    {
        int returnValue = 0;
        for (int i = 0; i < equipments.Length; i++)
        {
            if (equipments[i] != null)
                returnValue++;
        }
        return returnValue;
    }

}
