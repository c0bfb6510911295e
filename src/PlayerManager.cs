using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's own state: resources with their multipliers, energy and its recharge, boost exp,
/// the avatar's hp, level, the inventory with its artifacts, the active blessing and the running
/// mission's totals.
/// </summary>
public class PlayerManager
{
	/// <summary>
	/// The blessings that praying can give, picked at random by GetIAPSkill.
	/// </summary>
	private static readonly string[] IAP_SKILLS = { "IAP_SKILL_3XBOOST", "IAP_SKILL_3XGOLD", "IAP_SKILL_MONSTER_DEDUCT" };

	/// <summary>
	/// A new game's heroes: the first joins the party, the others wait on the bench to be called.
	/// </summary>
	private static readonly string[] STARTING_HEROES = { "Aldren", "Mirel", "Toma" };

	public float boostExp;
	public float startingBoost;

	public float hp;
	public float maxHp;

	public int level;
	public float levelExp;

	// Real-time timer for the next energy point; null while energy is full.
	public CountdownTimer energyTimer;
	public float travelSpeed;
	public float critBuff;

	public List<InventoryItem> items;
	public int invSlot;
	// Stack size of each stackable item, which is listed once in items.
	public Dictionary<string, int> itemStackCount;
	public List<Artifact> artifacts;

	public PlayerSkill iapSkill;

	public float inGameTime;
	public float pauseTime;

	public float missionBoost;
	public float missionBoostSpent;
	public float missionGold;
	public float missionDps;
	public float missionDamage;
	public int missionTap;
	public int missionMonsterKill;
	public int missionBossKill;
	public int missionHeroBoost;

	private Dictionary<string, float> resources;
	// Extra share added on top of each gain: 2 means a gain counts three times.
	private Dictionary<string, float> resourceMultipliers;
	private CountdownTimer regenTimer;

	public PlayerManager()
	{
		resources = new Dictionary<string, float>();
		resourceMultipliers = new Dictionary<string, float>();
		items = new List<InventoryItem>();
		itemStackCount = new Dictionary<string, int>();
		artifacts = new List<Artifact>();
	}

	/// <summary>
	/// Starting values of a new player; a save loaded later writes over them.
	/// </summary>
	public void InitAttributes()
	{
		level = 1;
		maxHp = Constants.STARTING_HP;
		hp = maxHp;
		travelSpeed = 1f;
		invSlot = Constants.DEFAULT_INV_CAPACITY;
		resources["Gold"] = 0;
		resources["Energy"] = Constants.MAX_ENERGY;
		RefreshEnergyLabel();
		// The inventory's first entry buys more room.
		items.Add(new InvExpansion());

		if(!Singleton<SaveManager>.Instance.HasSaveData())
		{
			PartyManager party = GameManager.Instance.partyManager;
			foreach(string hero in STARTING_HEROES)
				party.AddMemberToBench(Singleton<PartyFactory>.Instance.GetPartyMember(hero));
			party.AddMember(0);
		}
	}

	public void Update()
	{
		if(energyTimer != null)
		{
			energyTimer.Update();
			if(energyTimer.HasElapsed())
			{
				energyTimer.Reset(Constants.RECHARGE_TIME);
				resources["Energy"] = GetResourceCount("Energy") + 1;
				UpdateEnergyTimer();
				RefreshEnergyLabel();
			}
		}

		if(regenTimer != null)
		{
			regenTimer.Update();
			if(regenTimer.HasElapsed())
			{
				regenTimer.Reset();
				Heal(maxHp * Constants.HERO_REGEN_RATE);
				if(MathUtil.addRegen > 0)
					GameManager.Instance.partyManager.Regen(0, MathUtil.addRegen);
			}
		}

		foreach(Artifact artifact in artifacts)
		{
			artifact.Update();
		}

		if(iapSkill != null)
		{
			iapSkill.Update();
			// The blessing's timer is dropped once it has run out and been reverted.
			if(iapSkill.timer == null)
			{
				iapSkill = null;
				GameManager.Instance.viewManager.partyView.UpdateIAPSkill();
			}
		}
	}

	public float GetResourceCount(string name)
	{
		float count;
		resources.TryGetValue(name, out count);
		return count;
	}

	public void UseResource(string name, float count)
	{
		resources[name] = GetResourceCount(name) - count;
		if(name == "Energy")
		{
			UpdateEnergyTimer();
			RefreshEnergyLabel();
		}
	}

	/// <summary>
	/// Gains are raised by the resource's multiplier, e.g. 10 gold with a multiplier of 2 gives 30.
	/// </summary>
	public void AddResource(string name, float count)
	{
		count *= GetResourceMultiplier(name);
		resources[name] = GetResourceCount(name) + count;
		if(name == "Gold")
		{
			missionGold += count;
			GameManager.Instance.viewManager.UpdateMissionStats();
		}
		else if(name == "Energy")
		{
			UpdateEnergyTimer();
			RefreshEnergyLabel();
		}
	}

	public float GetResourceMultiplier(string name)
	{
		float multiplier;
		resourceMultipliers.TryGetValue(name, out multiplier);
		return 1 + multiplier;
	}

	public void AddResourceMultiplier(string name, float multiplier)
	{
		resourceMultipliers[name] = GetResourceMultiplier(name) - 1 + multiplier;
	}

	public void RemoveResourceMultiplier(string name, float multiplier)
	{
		resourceMultipliers[name] = GetResourceMultiplier(name) - 1 - multiplier;
	}

	/// <summary>
	/// Energy recharges one point each RECHARGE_TIME of real time while below the level's cap,
	/// MAX_ENERGY at level 1.
	/// </summary>
	private void UpdateEnergyTimer()
	{
		if(GetResourceCount("Energy") >= MathUtil.GetPlayerEnergy(level))
		{
			energyTimer = null;
		}
		else if(energyTimer == null)
		{
			energyTimer = new CountdownTimer(Constants.RECHARGE_TIME, true);
		}
	}

	private void RefreshEnergyLabel()
	{
		GameManager.Instance.viewManager.energyText.text = GetResourceCount("Energy") + " / " + MathUtil.GetPlayerEnergy(level);
	}

	public void SpendExp(float exp)
	{
		boostExp -= exp;
		missionBoostSpent += exp;
		GameManager.Instance.viewManager.UpdateMissionStats();
	}

	public void AddBoost(float exp)
	{
		boostExp += exp;
	}

	/// <summary>
	/// Adds player exp; each GetPlayerExpReq reached is a level, which raises the energy cap and the
	/// hp. True when the player went up.
	/// </summary>
	public bool AddExp(float exp)
	{
		int oldLevel = level;
		levelExp += exp;
		while(levelExp >= MathUtil.GetPlayerExpReq(level))
		{
			levelExp -= MathUtil.GetPlayerExpReq(level);
			level++;
		}

		if(level == oldLevel)
			return false;

		maxHp = MathUtil.GetPlayerHp(level);
		hp = maxHp;
		UpdateEnergyTimer();
		RefreshEnergyLabel();
		return true;
	}

	public void Heal(float addHp)
	{
		hp = Mathf.Clamp(hp + addHp, 0, maxHp);
	}

	public void StartRegen()
	{
		regenTimer = new CountdownTimer(1, false);
	}

	/// <summary>
	/// Prays for a random blessing; it runs for its duration, then Update drops it. It belongs to no
	/// hero, so it is started here rather than by Activate.
	/// </summary>
	public void GetIAPSkill()
	{
		iapSkill = SkillFactory.Instance.GetActiveSkill(IAP_SKILLS[Random.Range(0, IAP_SKILLS.Length)]);
		iapSkill.Resolve();
		iapSkill.timer = new CountdownTimer(iapSkill.duration, false);
		GameManager.Instance.viewManager.partyView.UpdateIAPSkill();
	}

	public void ResetMissionStats()
	{
		missionBoost = 0;
		missionBoostSpent = 0;
		missionGold = 0;
		missionDamage = 0;
		missionTap = 0;
		missionMonsterKill = 0;
		missionBossKill = 0;
		missionHeroBoost = 0;
		UpdateMissionDps();
	}

	/// <summary>
	/// The party's current total damage per second.
	/// </summary>
	public void UpdateMissionDps()
	{
		missionDps = 0;
		foreach(PartyMember member in GameManager.Instance.partyManager.members)
		{
			missionDps += member.GetCurrentDPS();
		}
		GameManager.Instance.viewManager.UpdateMissionStats();
	}

	/// <summary>
	/// A stackable item already held only raises its stack; anything else takes the next place in
	/// items. A gained artifact takes effect at once.
	/// </summary>
	public void AddItem(InventoryItem item)
	{
		if(item.stackable && itemStackCount.ContainsKey(item.id))
		{
			itemStackCount[item.id]++;
			return;
		}

		item.index = items.Count;
		items.Add(item);
		if(item.stackable)
		{
			itemStackCount[item.id] = 1;
		}

		if(item is Artifact)
		{
			artifacts.Add((Artifact)item);
			item.ResolveRoutine();
		}
	}

	public int GetItemCount(string id)
	{
		if(itemStackCount.ContainsKey(id))
		{
			return itemStackCount[id];
		}

		int count = 0;
		foreach(InventoryItem item in items)
		{
			if(item.id == id)
				count++;
		}
		return count;
	}

	/// <summary>
	/// Takes count units of the item with this id. With removeEmpty, a stack that runs out leaves
	/// the inventory.
	/// </summary>
	public void ConsumeItem(string id, int count, bool removeEmpty)
	{
		for(int i = items.Count - 1; i >= 0 && count > 0; i--)
		{
			if(items[i].id != id)
				continue;

			if(items[i].stackable)
			{
				int taken = Mathf.Min(count, itemStackCount[id]);
				itemStackCount[id] -= taken;
				count -= taken;
				if(itemStackCount[id] == 0 && removeEmpty)
				{
					RemoveAt(i);
				}
			}
			else
			{
				RemoveAt(i);
				count--;
			}
		}
	}

	/// <summary>
	/// Removes one unit of the item at index: a stack above one only shrinks.
	/// </summary>
	public void RemoveItem(int index)
	{
		InventoryItem item = items[index];
		if(item.stackable && itemStackCount[item.id] > 1)
		{
			itemStackCount[item.id]--;
			return;
		}
		RemoveAt(index);
	}

	private void RemoveAt(int index)
	{
		InventoryItem item = items[index];
		items.RemoveAt(index);
		itemStackCount.Remove(item.id);
		if(item is Artifact)
		{
			artifacts.Remove((Artifact)item);
		}

		// Each item's index stays its place in items.
		for(int i = index; i < items.Count; i++)
		{
			items[i].index = i;
		}
	}

	/// <summary>
	/// True when some held equipment fits a slot of this type and tier; a slot with no type takes
	/// any equipment.
	/// </summary>
	public bool CanEquip(string type, float tier)
	{
		foreach(InventoryItem item in items)
		{
			Equipment equip = item as Equipment;
			if(equip != null && (string.IsNullOrEmpty(type) || (equip.equipType == type && equip.tier >= tier)))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Moves the equipment at itemIndex out of the inventory into the hero's slot.
	/// </summary>
	public void Equip(int itemIndex, int equipIndex, PartyMember member)
	{
		Equipment equip = (Equipment)items[itemIndex];
		RemoveAt(itemIndex);
		member.Equip(equip, equipIndex);
		UpdateMissionDps();
	}
}
