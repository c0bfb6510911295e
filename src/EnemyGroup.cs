using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A batch of enemies fought in order; current indexes the active one, and -1 means none is chosen
/// yet.
/// </summary>
public class EnemyGroup {

	public string name;							// Name of the group
	public List<Enemy> enemies;					// List of enemies in this group
	public int current;							// Index on the current enemy
	public float acquiredBoost;						// Boost awarded when this enemy is defeated
	public bool hasLoot;                        // Does this have loot?

	/// <summary>
	/// Constructor of the EnemyGroup class.
	/// </summary>
	public EnemyGroup(){
		enemies = new List<Enemy>();
		acquiredBoost = 0;
		hasLoot = false;
	}

	/// <summary>
	/// Initialize this encounter first before fighting.
	/// </summary>
	public void PrepareCombat(){
		// Must be called before GetNextEnemy or GetCollectiveHp, since those read current.
		current = -1;
	}

    public Enemy GetRandomEnemy(){
        var livingEnemies = enemies.Where(e => e.hp > 0).ToList();

        // Random.Range with ints excludes the upper bound; on an empty list it returns 0, which
        // the check below leaves unused.
        int index = Random.Range(0, livingEnemies.Count);

        return livingEnemies.Count > 0 ? livingEnemies[index] : null;
    }

	/// <summary>
	/// Get the next living enemy in this batch.
	/// </summary>
	/// <returns>The next enemy.</returns>
	public Enemy GetNextEnemy(){
        // Keeps the same target while it lives, otherwise moves forward to the next living enemy
        // and never goes back.
        if (current != -1 && enemies[current].hp > 0)
        {
            return enemies[current];
        }
        else
        {
            do
            {
                current++;
                if (current < enemies.Count && enemies[current].hp > 0)
                {
                    return enemies[current];
                }
            } while (current < enemies.Count);
        }
		// Resets to -1 when none are alive, so the next call searches from the start again.
		current = -1;
		return null;
	}

    /// <summary>
    /// Reset each Monsters hp to their maxhp
    /// </summary>
    public void ResetHp()
    {
        foreach (Enemy enemy in enemies)
        {
            enemy.hp = enemy.maxHp;
        }
    }

    /// <summary>
    /// Counts the collective hp of the enemies in this group
    /// </summary>
    /// <returns></returns>
    public float GetCollectiveHp(){
        float total = 0;

        // Sums only from current onward, taking earlier enemies as dead; current must not be -1
        // here or the index is out of range.
        for (int i = current; i < enemies.Count; i++){
        total += enemies[i].hp;
    }

        return total;
}
    public float GetCollectiveMaxHp()
    {
        float total = 0;

        foreach(Enemy e in enemies)
        {
            total += e.maxHp;
        }
        return total;
    }

    /// <summary>
    /// Gets the rewards accumulated for this Stage
    /// </summary>
    /// <returns>A Dictionary containing the rewards with their type as keys and amount as the value</returns>
    public Dictionary<string, float> GetRewards(){
		Dictionary<string, float> rewards = new Dictionary<string, float>();
		// Gold is added to the player each time this is called, so calling it twice pays twice.
		int gold = MathUtil.GetEncounterGold(this);
		if(gold > 0){
			rewards.Add("Gold", gold);
            Singleton<GameManager>.Instance.playerManager.AddResource("Gold", gold);
            Singleton<GameManager>.Instance.viewManager.UpdateMissionStats();
        }
		rewards.Add("Boost", acquiredBoost);
        return rewards;
	}
		
    /// <summary>
    /// Checks if the player has defeated this stage
    /// </summary>
    /// <returns>true if all the enemies in this stage is defeated</returns>
	public bool IsEliminated() {
		foreach (Enemy enemy in enemies) {
			if (enemy.hp > 0) {
				return false;
			}
		}
		return true;
	}

    /// <summary>
    /// Applies damages to all the enemies in this stage
    /// </summary>
    /// <param name="percentage">the percentage of damage this stage will receive</param>
	public void ApplyDeduction(float percentage) {
        // Damage is enemy.hp times (1 - percentage), so percentage is the share of hp that
        // remains: 0.25 on 80 hp deals 60, leaving 20. A percentage of 0 would mean full damage
        // but returns early, so nothing happens.
        if (percentage == 0)
            return;
        Debug.Log("Apply Deduction: " + percentage);
		foreach (Enemy enemy in enemies) {
			enemy.ApplyDamage(enemy.hp * (1 - percentage));
		}
	}
}
