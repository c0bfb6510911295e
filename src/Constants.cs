/*
 * Holds game-wide tuning values grouped into battle, view and player regions. The volume levels
 * are read by AudioManager.GetCorrespondingVolume; how the other values are used is decided by the
 * code that reads them.
 */
using UnityEngine;

public class Constants
{
	/// <summary>
	/// These are static fields rather than const, so they can be switched at runtime, for example
	/// for tests.
	/// </summary>
	public static bool TEST_SETTINGS_ENABLED = false;
	public static bool GUI_MODE = false;

	/// <summary>
	/// Const values are copied into the calling code at compile time, so a change needs every
	/// reader rebuilt.
	/// </summary>
	public const float SAVE_TIME_FREQUENCY = 30f;
	public const string SAVE_URL = "http://save-server.example";
	public const float CONNECTION_TIMEOUT = 3f;
	public const string FUSE_AD_ID = "YOUR_FUSE_AD_ID";

	/// <summary>
	/// The name of the game
	/// </summary>
	public const string GAME_NAME = "Risen Chronicles";

	/// <summary>
	/// Unlike SAVE_ENABLED and ANALYTICS_ENABLED just below, this flag is const and can't be
	/// toggled at runtime.
	/// </summary>
	public const bool SYNCH_ENABLED = true;
	public static bool SAVE_ENABLED = true;
	public static bool ANALYTICS_ENABLED = true;
	#region BATTLE CONSTANTS
	public const string START_IN_MISSION = "Beginnings: Tutorial";
	
	/// <summary>
	/// Each MIN/MAX pair below names the two ends of a range; keep each minimum at or below its
	/// maximum.
	/// </summary>
	public const float RAND_ENCOUNTER_PROB = 0.2f;
	public const float RAND_ENCOUNTER_COOLDOWN = 1.5f;
	public const int MAX_ENEMY_NUM = 5;
	public const float START_TRAVEL_TIME = 10f;
	public const float TRAVEL_TIME = 3.5f;
	public const float MIN_HERO_ATTACK_TIME = 0.5f;
	public const float MAX_HERO_ATTACK_TIME = 0.75f;
	public const float ENEMY_ENTRY_TIME = 3.3875f;
	public const float MIN_ENEMYGROUP_HP = 0.9f;
	public const float MAX_ENEMYGROUP_HP = 1f;
	public const int MAX_RANDOM_RETRY = 3;
	public const float MIN_ATTACK_PERCENTAGE = 0.6f;
	public const float MAX_ATTACK_PERCENTAGE = 0.8f;
	public const float MIN_ENEMY_ATTACK_TIME = 2f;
	public const float MAX_ENEMY_ATTACK_TIME = 4f;
	/// <summary>
	/// The four LOOT values rise from 0.01 to 1, and the three HP values rise from 1.9 to 3.1,
	/// across the same boss tiers.
	/// </summary>
	public const float LOOT_NORMAL = 0.01f;
	public const float LOOT_MINI_BOSS = 0.15f;
	public const float LOOT_NORMAL_BOSS = .5f;
	public const float LOOT_SUPER_BOSS = 1f;
	public const float HP_MINI_BOSS = 1.9f;
	public const float HP_NORMAL_BOSS = 2.5f;
	public const float HP_SUPER_BOSS = 3.1f;
	public const int MEMBER_COUNT = 5;
	public const float LOW_SUMMON_COST = 1f;
	public const float MID_SUMMON_COST = 1000f;
	public const float HIGH_SUMMON_COST = 1000f;
	public const float IAP_SKILL_COST = 20f;
	public const float HERO_REGEN_RATE = 0.01f;
	public const float REVIVE_PERCENTAGE = 0.25f;
	public const float DEATH_COOLDOWN = 50f;
	
	public const float LEVELUP_PERCENTAGE = 0.1f;
	
	public const float TRAVEL_PREP_TIME = 0.5f;
	public const float INITIAL_LEVEL_COST = 50f;

    // critical values and current heroes chance to crit
    public const float HERO_MIN_CRIT = 2;
    /// <summary>
    /// Forms a range with HERO_MIN_CRIT, from 2 to 3; PLAYER_MIN_CRIT and PLAYER_MAX_CRIT below use
    /// the same bounds.
    /// </summary>
    public const float HERO_MAX_CRIT = 3;
    public const float HERO_CRIT_CHANCE = 0.1f;
	
	public const int MAX_RAID_MEMBER = 5;
    public const int HERO_EQUIP_COUNT = 3;
	#endregion
	#region VIEW CONSTANTS
	/// <summary>
	/// Background Prefab directory
	/// </summary>
	public const string BG_PREFAB_DIR = "Prefabs/Backgrounds/";
	
	public const float PARALLAX_OFFSET = 0.5f;
	#endregion
	#region PLAYER CONSTANTS
	public const float BASE_TAP_DAMAGE = 1;
	public const float BASE_TAP_INTERVAL = 0.175f;
	public const float CRYSTAL_TAP_DAMAGE = 1;
	
	public const float PLAYER_MIN_CRIT = 2;
	public const float PLAYER_MAX_CRIT = 3;
	public const float BASE_CRIT_CHANCE = 0.05f;
	
	public const float TAP_MAX_TIME_SPEED = 4f;
	public const float TAP_SPEEDUP_TIME = 2.25f;
	public const float TAP_HOLD_TIME = 0.5f;
	public const float TAP_COOLDOWN = 0.075f;
	public const float TAP_BREAK = 1.25f;
	/// <summary>
	/// 3600 × 4 = 14400, which is four hours if the value is in seconds.
	/// </summary>
	public const float MAX_OFFLINE_TIME = 3600f * 4;

	public const float STARTING_HP = 75;
	public const int AVATAR_TYPE = 1;
	public const float INV_EXPAND_COST = 3;
	public const int DEFAULT_INV_CAPACITY = 8;

	public const float MAX_ENERGY = 50;
	/// <summary>
	/// 3 × 60 = 180.
	/// </summary>
	public const float RECHARGE_TIME = 3f * 60;

    /// <summary>
    /// Each count shares its number with a SKU string below, so COUNT3 (250) pairs with GOLD_SKU3.
    /// </summary>
    public const int GOLD_COUNT1 = 20;
    public const int GOLD_COUNT2 = 50;
    public const int GOLD_COUNT3 = 250;
    public const int GOLD_COUNT4 = 1000;

    public const string GOLD_SKU1 = "incrpg_20_gold";
    public const string GOLD_SKU2 = "incrpg_50_gold";
    public const string GOLD_SKU3 = "incrpg_250_gold";
    public const string GOLD_SKU4 = "incrpg_1000_gold";

	/// <summary>
	/// Static rather than const, so the levels can be tuned at runtime; a change reaches
	/// AudioSources only when AudioManager.Volume is set again.
	/// </summary>
	public static float VOLUME_LOW = 0.3f;
	public static float VOLUME_MED = 0.7f;
	public static float VOLUME_HIGH = 1.0f;
	#endregion
}
