using UnityEngine;
using System.Globalization;

/// <summary>
/// The game's formulas for hero stats, costs, gold and loot, and the global bonuses that artifacts
/// add to and take back (all start at 0). Levels raise stats by LEVELUP_PERCENTAGE of the base per
/// level above 1; boost multiplies them.
/// </summary>
public class MathUtil
{
	public static float addHp;
	public static float addDps;
	public static float addRegen;
	public static float addBoost;
	public static float addTapDamage;
	public static float speedReduction;
	public static float bossHpReduction;
	public static float enemyHpReduction;
	public static float lessDamage;
	public static float boostReduction;
	public static float encounterLevelCoef;

	private static string[] suffixes = { "", "K", "M", "B", "T" };

	private static float GetLevelFactor(int level)
	{
		return 1 + (level - 1) * Constants.LEVELUP_PERCENTAGE;
	}

	/// <summary>
	/// The flat bonus of one key (Hp, Tap, Dps) from the hero's stored equipment, as Equipment.Resolve
	/// adds it, so that a recount keeps it.
	/// </summary>
	private static float GetEquipmentBonus(PartyMember member, string key)
	{
		float bonus = 0;
		foreach(Equipment equipment in member.equipments)
		{
			float value;
			if(equipment != null && equipment.bonus.TryGetValue(key, out value))
				bonus += value;
		}
		return bonus;
	}

	public static float GetHeroDps(PartyMember member)
	{
		return member.baseDps * GetLevelFactor(member.level) * member.boost + GetEquipmentBonus(member, "Dps");
	}

	public static float GetHeroHP(PartyMember member)
	{
		return member.baseHp * GetLevelFactor(member.level) * member.boost + GetEquipmentBonus(member, "Hp");
	}

	public static float GetHeroTapDamage(PartyMember member)
	{
		return member.baseTapDamage * GetLevelFactor(member.level) * member.boost + GetEquipmentBonus(member, "Tap");
	}

	/// <summary>
	/// Boost exp to raise the hero from its current boost to the next, e.g. base 10 at boost 3 costs
	/// 30, less the artifacts' boost reduction share.
	/// </summary>
	public static float GetHeroBoostCost(PartyMember member)
	{
		return Mathf.Ceil(member.baseBoostExp * member.boost * (1 - boostReduction));
	}

	/// <summary>
	/// Boost exp to call a bench hero into the party during a mission.
	/// </summary>
	public static float GetHeroSummonCost(PartyMember member)
	{
		return Mathf.Ceil(member.baseBoostExp * GetLevelFactor(member.level) * (1 - boostReduction));
	}

	/// <summary>
	/// Exp for the hero's next level: INITIAL_LEVEL_COST times the current level.
	/// </summary>
	public static float GetHeroLevelCost(PartyMember member)
	{
		return Constants.INITIAL_LEVEL_COST * member.level;
	}

	public static float GetPlayerExpReq(int level)
	{
		return Constants.INITIAL_LEVEL_COST * level;
	}

	/// <summary>
	/// Energy cap at a player level: MAX_ENERGY at level 1, one more each level.
	/// </summary>
	public static float GetPlayerEnergy(int level)
	{
		return Constants.MAX_ENERGY + level - 1;
	}

	public static float GetPlayerTap(int level)
	{
		return Constants.BASE_TAP_DAMAGE * level;
	}

	public static float GetPlayerHp(int level)
	{
		return Constants.STARTING_HP * GetLevelFactor(level);
	}

	/// <summary>
	/// Gold for clearing an encounter: only bosses pay, the whole part of their hp percentage each.
	/// </summary>
	public static int GetEncounterGold(EnemyGroup group)
	{
		int gold = 0;
		foreach(Enemy enemy in group.enemies)
		{
			if(enemy.hpPercentage > 1)
				gold += Mathf.FloorToInt(enemy.hpPercentage);
		}
		return gold;
	}

	/// <summary>
	/// Chance (0 to 1) that a killed enemy drops loot: the LOOT_* value of its rank, growing by that
	/// much again for each kill in a row that dropped nothing.
	/// </summary>
	public static float GetLootChance(int missCount, bool boss, BossEncounter encounter)
	{
		float chance = Constants.LOOT_NORMAL;
		if(boss)
		{
			switch(encounter)
			{
				case BossEncounter.MINI_BOSS:
				chance = Constants.LOOT_MINI_BOSS;
				break;

				case BossEncounter.NORMAL:
				chance = Constants.LOOT_NORMAL_BOSS;
				break;

				case BossEncounter.SUPER_BOSS:
				chance = Constants.LOOT_SUPER_BOSS;
				break;
			}
		}
		return Mathf.Min(1f, chance * (missCount + 1));
	}

	/// <summary>
	/// An artifact value at its current level from the value at the level before, so that level n
	/// holds n times the level 1 value. Level 1 keeps the value.
	/// </summary>
	public static float GetArtifactScaledValue(Artifact artifact, float value)
	{
		if(artifact.level <= 1)
			return value;
		return value * artifact.level / (artifact.level - 1);
	}

	/// <summary>
	/// Gold for the artifact's next upgrade: its level times its tier.
	/// </summary>
	public static int GetArtifactCost(Artifact artifact)
	{
		return artifact.level * artifact.tier;
	}

	/// <summary>
	/// A number for display: up to two decimals, and from 1000 on shortened with K, M, B or T, e.g.
	/// 0.05, 12.5, 1.25K, 3M.
	/// </summary>
	public static string GetNumericString(float value)
	{
		int index = 0;
		while(System.Math.Round(Mathf.Abs(value), 2) >= 1000 && index < suffixes.Length - 1)
		{
			value /= 1000;
			index++;
		}
		return System.Math.Round(value, 2).ToString("0.##", CultureInfo.InvariantCulture) + suffixes[index];
	}
}
