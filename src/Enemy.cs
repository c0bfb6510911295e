using UnityEngine;

/// <summary>
/// A live enemy instance; hp and maxHp are set by the caller after creation.
/// </summary>
public class Enemy {

	public string name;
	public float hpPercentage;
	public float hp;
	public float maxHp;
    public float boostExp;
	public string spineAnim;
	public string skin;
	public int viewReference;

	public bool dialogue;
	public string dialogueParam;

    public bool dead;

    private GameManager gm;

	/// <summary>
	/// Stage Enemies constructor.
	/// </summary>
	public Enemy(){
        dead = false;
        gm = Singleton<GameManager>.Instance;
    }

    /// <summary>
    /// Applies damage on this Enemy.
    /// </summary>
    public void ApplyDamage(float damage){
		hp = Mathf.Clamp(hp - damage, 0, maxHp);
        // The full damage is counted even when it is more than the hp that was left.
        gm.playerManager.missionDamage += damage;
        gm.viewManager.UpdateMissionStats();
        // maxHp must be above zero or the life ratio is not a number.
        gm.viewManager.UpdateMonsterLife(viewReference, hp / maxHp);
        // Only the killing hit rolls the loot and kills.
        if (hp == 0 && !dead)
        {
            dead = true;
            float lootChance = 0;
            // An hpPercentage above 1 marks a boss; the stage's boss multiplier chooses which boss
            // loot table is used.
            if (hpPercentage > 1)
            {
                float bossMultiplier = gm.currentMission.bossMultipliers[gm.currentMission.currentStage];
                // Matches by exact float equality; a multiplier that matches none of the three
                // leaves lootChance at 0, so no loot drops.
                if (bossMultiplier == Mission.GetBossHpMultiplier(BossEncounter.MINI_BOSS))
                {
                    lootChance = MathUtil.GetLootChance(gm.partyManager.lootMissCount, true, BossEncounter.MINI_BOSS);
                }
                else if (bossMultiplier == Mission.GetBossHpMultiplier(BossEncounter.NORMAL))
                {
                    lootChance = MathUtil.GetLootChance(gm.partyManager.lootMissCount, true, BossEncounter.NORMAL);
                }
                else if (bossMultiplier == Mission.GetBossHpMultiplier(BossEncounter.SUPER_BOSS))
                {
                    lootChance = MathUtil.GetLootChance(gm.partyManager.lootMissCount, true, BossEncounter.SUPER_BOSS);
                }
            }
            else
            {
                lootChance = MathUtil.GetLootChance(gm.partyManager.lootMissCount, false, BossEncounter.NORMAL);
            }
            
            float rand = UnityEngine.Random.Range(0f, 1f);
            // A roll at or below the loot chance grants loot and resets the miss counter.
            if(rand <= lootChance)
            {
                gm.currentEncounter.hasLoot = true;
                gm.partyManager.lootMissCount = 0;
                Vector3 pos = gm.viewManager.monsterView.monsters[viewReference].follower.CurrentCollider.bounds.center;
                gm.viewManager.partyView.PlayLootAnim(pos, (int)gm.currentMission.tier, gm.currentMission.overallCounter);
            }
            
            gm.viewManager.KillMonster(viewReference, this);
        }

        CustomLogger.LogBattle("Attack Enemy: " + name + " Hp: " + hp.ToString() + " Damage: " + damage.ToString()) ;
	}
}
