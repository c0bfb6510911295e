/*
 * Loads four CSV tables from Resources (enemies, stages, missions, mission encounters) into
 * in-memory template lists. On request it builds fresh runtime Enemy, Stage and Mission objects by
 * name or id. Init has to run the parsers in its fixed order, because ParseMissionEncounters
 * appends per-encounter data to missions that ParseMissions has already created. GetMission calls
 * GetStage for each of its stages, and GetStage calls GetEnemy for each enemy, so one mission
 * request builds a whole tree of new objects. Cooldown timers, lock flags and raid flags live on
 * the shared MissionData templates, and Update ticks those timers.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using CsvHandler;
using System.Globalization;

public class EnemyFactory : Singleton<EnemyFactory> {
	/// <summary>
	/// Parsed enemy templates, one per data row of the Enemies file; GetEnemy copies from these
	/// rather than handing them out.
	/// </summary>
	public List<Enemy> enemies;			
    public List<StageData> stages;					
	public List<MissionData> missions;
    /// <summary>
    /// Caches one skeleton asset per distinct spineAnim name, so enemies that share an animation
    /// load it only once; GetSkeleton reads from here.
    /// </summary>
    public Dictionary<string, SkeletonDataAsset> skeletons;

    // this is only made to make sure that no missions are unpurchased
    public static string misionUnlocked;

    /// <summary>
    /// Initialize the EnemyFactory module
    /// </summary>
    public void Init () {
		// The cache has to exist before ParseEnemies, which fills it while reading rows.
		skeletons = new Dictionary<string, SkeletonDataAsset>();
        ParseEnemies();	
		ParseStages();
        ParseMissions();
        // Must stay last, since each encounter row looks up a mission already added to the
        // missions list by ParseMissions.
        ParseMissionEncounters();
	}

    /// <summary>
    /// Reads the 'Enemies' csv file and stores them in the enemies List.
    /// </summary>
    private void ParseEnemies(){
		enemies = new List<Enemy>();
		// If the asset is absent, the cast yields null and reading csvAsset.text throws a
		// NullReferenceException, which ends Init at this point.
		TextAsset csvAsset = Resources.Load ("InputFiles/Enemies") as TextAsset;			        		
		CsvAssetReader reader = new CsvAssetReader (csvAsset.text);			
		// One CsvRow instance is reused, and ReadRow refills it for each line.
		CsvRow row = new CsvRow ();
		bool header = true;
        bool readDataOnce = false;
        int rowCount = 0;
		while (reader.ReadRow (row)) {
            // The label is built before the increment, so the header is Row 0 and the first data
            // row is Row 1.
            string errorSource = "InputFiles/Enemies: Row " + rowCount;
            rowCount++;

            // so we can skip the header row which label each column
            if (header) {
				header = false;
				continue;
			}

			// skip this iteration if the row is empty
			if (row.Count == 0 || string.IsNullOrEmpty (row [0].Trim ())) {
				continue;
			}
			
			Enemy enemy = new Enemy ();

			// parse the enemy name
			enemy.name = reader.ReadColWithCheck (row [0], "name", errorSource);
            enemy.spineAnim = reader.ReadColWithCheck(row [1], "spineAnim", errorSource);
            enemy.skin = reader.ReadColWithCheck(row [2], "skin", errorSource);
            if (!skeletons.ContainsKey(enemy.spineAnim))
            {
                // A failed load stores null under this name, and GetSkeleton later returns that
                // null.
                skeletons.Add(enemy.spineAnim, Resources.Load("SkeletonData/" + enemy.spineAnim) as SkeletonDataAsset);
            }

			// Dialogue columns are optional: the type at index 3, its parameter at 4 when there.
			if(row.Count > 3){
                string dialogueType = reader.ReadColWithCheck (row [3], "dialogueType", errorSource);
                string dialogueParam = row.Count > 4 ? reader.ReadColWithCheck(row [4], "dialogueParam", errorSource) : null;
                // Only the exact value "dialogue" turns dialogue on; any other text, or a missing
                // column, leaves it false and dialogueParam unset.
                if (!string.IsNullOrEmpty(dialogueType) && dialogueType == "dialogue")
                {
                    enemy.dialogue = true;
                    enemy.dialogueParam = dialogueParam;
                }
            }
            enemies.Add (enemy);
            readDataOnce = true;
        }

        // The error fires only when not a single non-empty data row was read; skipped blank rows
        // alone still trigger it.
        if(readDataOnce == false)
        {
            Debug.LogError("No data read for ParseEnemies! Please check the file 'InputFiles/Enemies'.");
        }
    }

    /// <summary>
    /// Retrieves the Enemy with the specified name from within the enemies List.
    /// </summary>
    /// <param name="name">Enemy name.</param>
    public Enemy GetEnemy(string name){
		try{
			// Single throws InvalidOperationException both when no enemy has this name and when
			// two or more do, so duplicate names also end up logged as "not found".
			Enemy target = enemies.Single(x => x.name == name);
			// Only the identity, look and dialogue fields are copied; hp, maxHp, hpPercentage and
			// viewReference start at their defaults for the caller to set.
			return new Enemy{name = target.name, spineAnim = target.spineAnim, skin = target.skin, 
                dialogue = target.dialogue, dialogueParam = target.dialogueParam};
        }
		catch (Exception ex){
			string error = string.Empty;
			if (ex.GetBaseException() is InvalidOperationException) {
				error += "Monster with the name \"" + name + "\" not found.\n";
			}
			error += "Exception caught in GetEnemy function under EnemyFactory class.\n" + ex.ToString();
			Debug.LogError (error);
		}
		
		// Reached only after an exception has been logged; callers get null.
		return null;
    }

    /// <summary>
    /// Reads the 'Stages' csv file and stores them in the StageData List.
    /// </summary>    
    private void ParseStages(){
		stages = new List<StageData>();
		TextAsset csvAsset = Resources.Load ("InputFiles/Stages") as TextAsset;			        		
		CsvAssetReader reader = new CsvAssetReader (csvAsset.text);			
		CsvRow row = new CsvRow();   	
		bool header = true;
        bool readDataOnce = false;
        int rowCount = 0;
		while (reader.ReadRow (row)) {
            string errorSource = "InputFiles/Stages: Row " + rowCount;
            rowCount++;

            // so we can skip the header row which label each column
            if (header) {
				header = false;
				continue;
			}

			// skip this iteration if the row is empty
			if (row.Count == 0 || string.IsNullOrEmpty (row [0].Trim ())) {
				continue;
			}

			StageData stageData = new StageData();
			stageData.enemies = new List<string>();
			stageData.chances = new List<int>();
			stageData.hpPercentage = new List<float>();

			// parse the stage name
			stageData.name = reader.ReadColWithCheck (row [0], "name", errorSource);
			stageData.background = reader.ReadColWithCheck (row [1], "background", errorSource);

            // parse enemies
            for (int i = 2; i < row.Count; i += 3) {
                stageData.enemies.Add(reader.ReadColWithCheck(row[i], "enemy", errorSource));
                stageData.chances.Add(int.Parse(reader.ReadColWithCheck(row[i + 1], "chance", errorSource)));
                // InvariantCulture makes "1.5" parse the same on every device locale.
                stageData.hpPercentage.Add(float.Parse(reader.ReadColWithCheck(row[i + 2], "hpPercentage", errorSource), CultureInfo.InvariantCulture));
            }

            stages.Add (stageData);
            readDataOnce = true;
        }

        if (readDataOnce == false)
        {
            Debug.LogError("No data read for ParseStages! Please check the file 'InputFiles/Stages'.");
        }
    }
	
    /// <summary>
    /// Retrieves the Stage with the specified name from within the stages List.
    /// </summary>
    /// <param name="name">Stage name.</param>
    public Stage GetStage(string name){
		try{
			StageData target = stages.Single(x => x.name == name);
            Stage stage = new Stage();
            stage.normalEnemies = new List<Enemy>();
            stage.normalChances = new List<int>();
            stage.bossEnemies = new List<Enemy>();
            stage.bossChances = new List<int>();
            stage.maxNormalProb = 0;
            stage.maxBossProb = 0;
            stage.name = target.name;
            stage.background = target.background;
			// Enemies with hpPercentage above 1 go to the boss lists and the rest to the normal
			// lists. Each pair of lists is kept sorted by ascending chance through insertion. For
			// normal chances 50, 10, 30: 50 is appended giving [50]; 10 is less than 50 and goes
			// in at 0, giving [10, 50]; 30 is not less than 10 but is less than 50, so it goes in
			// at 1, giving [10, 30, 50].
			for (int i = 0; i < target.enemies.Count; i++) {
                // Reset for each enemy; it stays false when no larger chance is found, and the
                // enemy is then appended at the end.
                bool insertMarker = false;
                // An unknown enemy name makes GetEnemy return null, so the next line throws; the
                // catch below logs it and GetStage returns null.
                Enemy e = GetEnemy(target.enemies[i]);
                e.hpPercentage = target.hpPercentage[i];

                if (e.hpPercentage > 1)
                {
                    for (int j = 0; j < stage.bossChances.Count; j++)
                    {
                        // The strict less-than places an entry after any existing equal chances,
                        // so tied enemies keep their file order.
                        if (target.chances[i] < stage.bossChances[j])
                        {
                            insertMarker = true;
                            stage.bossChances.Insert(j, target.chances[i]);
                            // Chances and enemies are inserted at the same index, which keeps the
                            // two lists aligned entry for entry.
                            stage.bossEnemies.Insert(j, e);
                            break;
                        }
                    }
                    if (!insertMarker)
                    {
                        stage.bossChances.Add(target.chances[i]);
                        stage.bossEnemies.Add(e);
                    }

                    // Tracks the largest boss chance seen; it stays 0 if the stage has no bosses.
                    if (target.chances[i] > stage.maxBossProb)
                    {
                        stage.maxBossProb = target.chances[i];
                    }
                }
                else
                {
                    for (int j = 0; j < stage.normalChances.Count; j++)
                    {
                        if (target.chances[i] < stage.normalChances[j])
                        {
                            insertMarker = true;
                            stage.normalChances.Insert(j, target.chances[i]);
                            stage.normalEnemies.Insert(j, e);
                            break;
                        }
                    }
                    if (!insertMarker)
                    {
                        stage.normalChances.Add(target.chances[i]);
                        stage.normalEnemies.Add(e);
                    }

                    // Same as for bosses: maxNormalProb ends as the highest normal chance, or 0
                    // when there are none.
                    if (target.chances[i] > stage.maxNormalProb)
                    {
                        stage.maxNormalProb = target.chances[i];
                    }
                }                        
			}
			return stage;
        }
		catch (Exception ex){
			string error = string.Empty;
			if (ex.GetBaseException() is InvalidOperationException) {
				error += "Stage with the name \"" + name + "\" not found.\n";
			}
			error += "Exception caught in GetStage function under EnemyFactory class.\n" + ex.ToString();
			Debug.LogError (error);
		}

		return null;
	}

    /// <summary>
    /// Reads the 'Missions' csv file and stores them in the MissionData List.
    /// </summary>    
    private void ParseMissions(){
		missions = new List<MissionData>();
		TextAsset csvAsset = Resources.Load ("InputFiles/Missions") as TextAsset;			        		
		CsvAssetReader reader = new CsvAssetReader (csvAsset.text);
		CsvRow row = new CsvRow();
		bool header = true;
        bool readDataOnce = false;
        int rowCount = 0;
		while (reader.ReadRow (row)) {
            string errorSource = "InputFiles/Missions: Row " + rowCount;
            rowCount++;

            // so we can skip the header row which label each column
            if (header) {
				header = false;
				continue;
			}

			// skip this iteration if the row is empty
			if (row.Count == 0 || string.IsNullOrEmpty (row [0].Trim ())) {
				continue;
			}
			
			string id = reader.ReadColWithCheck (row [0], "id", errorSource);

            // Ids beginning with "x" are dropped unless Constants.TEST_SETTINGS_ENABLED is set;
            // ParseMissionEncounters skips the same ids.
            if(!Constants.TEST_SETTINGS_ENABLED && id.StartsWith("x"))
            {
                continue;
            }

            MissionData missionData = new MissionData();
            missionData.stages = new List<string>();
            missionData.encounterCounts = new List<int>();
            missionData.levelGains = new List<float>();
            missionData.bossMultipliers = new List<float>();
            missionData.resources = new Dictionary<string, float>();
            missionData.loots = new List<string>();
            missionData.lootNums = new List<float>();
            missionData.lootChances = new List<float>();

            // parse the mission data

            missionData.id = id;
			missionData.name = id;
			missionData.tier = float.Parse(reader.ReadColWithCheck(row [1], "tier", errorSource), CultureInfo.InvariantCulture);
            float cooldown = float.Parse(reader.ReadColWithCheck (row [2], "cooldownTime", errorSource), CultureInfo.InvariantCulture);
			// The value is multiplied by 60, truncated to an int, then multiplied by 60 again. For
			// example, 1.5 gives 90, then 5400; 0.01 gives 0.6, truncated to 0, then 0.
			missionData.cooldownTime = (int)(cooldown * 60) * 60f;
			missionData.energyReq = float.Parse(reader.ReadColWithCheck(row [3], "energyReq", errorSource), CultureInfo.InvariantCulture);
			// Read without ReadColWithCheck so it can be empty; an empty key is what marks a
			// mission as open from the start (see locked below).
			missionData.missionKey = row [4].Trim();
			missionData.description = reader.ReadColWithCheck (row [5], "description", errorSource);

			// From column 6 on, columns come in triples: name, count, chance. A chance of 0 counts
			// as a guaranteed resource; any other chance makes a loot entry.
			for (int i = 6; i < row.Count; i += 3) {
                string resourceName = reader.ReadColWithCheck(row[i], "resource name", errorSource);
                float resourceCount = float.Parse(reader.ReadColWithCheck(row[i+1], "resource count", errorSource), CultureInfo.InvariantCulture);
                float resourceChance = float.Parse(reader.ReadColWithCheck(row[i+2], "resource chance", errorSource), CultureInfo.InvariantCulture);

                // resourceChance of 0 will be resource rewards, otherwise, loot
                if(resourceChance == 0)
                {
                    if (missionData.resources.ContainsKey(resourceName))
                    {
                        // Repeated resource names are summed; two Gold triples of 100 and 50 give
                        // Gold 150. Loot entries are never merged, so duplicate loot names stay as
                        // separate entries.
                        missionData.resources[resourceName] += resourceCount;
                    }
                    else
                    {
                        missionData.resources.Add(resourceName, resourceCount);
                    }
                }
                else
                {
                    missionData.loots.Add(resourceName);
                    missionData.lootNums.Add(resourceCount);
                    missionData.lootChances.Add(resourceChance);
                }                
			}

			missionData.locked = !string.IsNullOrEmpty(missionData.missionKey);
            if (!missionData.locked)
            {
                // When several missions have no key, the last of them in file order ends up in
                // misionUnlocked.
                misionUnlocked = missionData.id;
            }
			missions.Add (missionData);
            readDataOnce = true;
        }

        if (readDataOnce == false)
        {
            Debug.LogError("No data read for ParseMissions! Please check the file 'InputFiles/Missions'.");
        }
    }

    /// <summary>
    /// Reads the 'MissionEncounters' csv file and stores them in the MissionData List.
    /// </summary>    
	public void ParseMissionEncounters(){
		TextAsset csvAsset = Resources.Load ("InputFiles/MissionEncounters") as TextAsset;			        		
		CsvAssetReader reader = new CsvAssetReader (csvAsset.text);
		CsvRow row = new CsvRow();
		bool header = true;
        bool readDataOnce = false;
        int rowCount = 0;
		while (reader.ReadRow (row)) {
            string errorSource = "InputFiles/MissionEncounters: Row " + rowCount;
            rowCount++;

            // so we can skip the header row which label each column
            if (header) {
				header = false;
				continue;
			}

			// skip this iteration if the row is empty
			if (row.Count == 0 || string.IsNullOrEmpty (row [0].Trim ())) {
				continue;
			}
			
			// Each row adds one encounter to an existing mission, so a mission's stage order
			// follows its row order in this file.
			string id = reader.ReadColWithCheck (row [0], "name", errorSource);

            if (!Constants.TEST_SETTINGS_ENABLED && id.StartsWith("x"))
            {
                continue;
            }

            // The id must already exist in missions; if it does not, missionData stays null and
            // the Add calls below throw.
            int index = -1;
			MissionData missionData = null;
			for (int i = 0; i < missions.Count; i++) {
				if (missions [i].id == id) {
					index = i;
					missionData = missions [i];
					break;
				}		
			}

			// parse the stage name
			missionData.stages.Add (reader.ReadColWithCheck (row [1], "stage", errorSource));
			missionData.encounterCounts.Add (int.Parse (reader.ReadColWithCheck (row [2], "encounterCount", errorSource)));
			missionData.levelGains.Add (float.Parse (reader.ReadColWithCheck (row [3], "levelGain", errorSource), CultureInfo.InvariantCulture));

            // The text must name a BossEncounter member exactly, or Enum.Parse throws.
            BossEncounter boss = (BossEncounter)Enum.Parse(typeof(BossEncounter), reader.ReadColWithCheck (row [4], "bossType", errorSource));
            // Only the multiplier value is kept; Enemy.ApplyDamage later recovers the encounter
            // type by comparing it against each type's multiplier.
            missionData.bossMultipliers.Add (Mission.GetBossHpMultiplier (boss));

			missions [index] = missionData;
            readDataOnce = true;
        }

        if (readDataOnce == false)
        {
            Debug.LogError("No data read for ParseMissionEncounters! Please check the file 'InputFiles/MissionEncounters'.");
        }
    }
			
    /// <summary>
    /// Retrieves the Mission with the specified id from within the missions List.
    /// </summary>
    /// <param name="id">Mission id.</param>
    public Mission GetMission(string id){
		try{
			// Like GetEnemy, this throws InvalidOperationException for a missing id or for
			// duplicate ids.
			MissionData target = missions.Single(x => x.id == id);
            Mission groupMission = new Mission();
            groupMission.resources = new Dictionary<string, float>();
            groupMission.bossMultipliers = new List<float>();
            groupMission.stages = new List<Stage>();
			groupMission.encounterCounts = new List<int>();
			groupMission.levelGains = new List<float> ();
            groupMission.loots = new List<string>();
            groupMission.lootNums = new List<float>();
            groupMission.lootChances = new List<float>();
            groupMission.id = target.id;
			groupMission.name = target.name;
			groupMission.description = target.description;
			groupMission.tier = target.tier;
			// Every collection is copied entry by entry into new containers, so changes to the
			// returned Mission leave the shared MissionData untouched.
			foreach (KeyValuePair<string, float> pair in target.resources) {
				groupMission.resources.Add (pair.Key, pair.Value);
			}
            foreach (string loot in target.loots)
            {
                groupMission.loots.Add(loot);
            }
            foreach (float lootChance in target.lootChances)
            {
				groupMission.lootChances.Add(lootChance);
			}
			foreach (float lootNum in target.lootNums) {
				groupMission.lootNums.Add (lootNum);
			}

			// Stages are rebuilt through GetStage on every call; index i keeps encounterCounts,
			// levelGains and bossMultipliers aligned with stages. A stage that fails to build is
			// added as null.
			for (int i = 0; i < target.stages.Count; i++) {
				groupMission.stages.Add (GetStage (target.stages[i]));
				groupMission.encounterCounts.Add (target.encounterCounts[i]);
				groupMission.levelGains.Add (target.levelGains [i]);
                groupMission.bossMultipliers.Add(target.bossMultipliers [i]);
			}
            // Called only after the loot lists are filled.
            groupMission.SetupLootChances();

			return groupMission;
        }
		catch (Exception ex){
			string error = string.Empty;
			if (ex.GetBaseException() is InvalidOperationException) {
				error += "Mission with the name \"" + id + "\" not found.\n";
			}
			error += "Exception caught in GetMission function under EnemyFactory class.\n" + ex.ToString();
			Debug.LogError (error);
		}

		return null;
	}

    public SkeletonDataAsset GetSkeleton(string name){
		// Returns null both for names never parsed and for names whose load failed.
		if (skeletons.ContainsKey (name)) {
			return skeletons [name];
		}
		return null;
	}

	void Update(){
		
		// A non-null cooldownTimer means the mission is cooling down; clearing it once it has
		// elapsed marks the cooldown as over.
		foreach (MissionData missionData in missions) {
			if (missionData.cooldownTimer != null) {
				missionData.cooldownTimer.Update ();
				if (missionData.cooldownTimer.HasElapsed ()) {
					missionData.cooldownTimer = null;
				}
			}
		}
	}

	public void StartMissionCooldown(string id, float timeElapsed = 0){
		try{
			MissionData target = missions.Single(x => x.id == id);
			// Replaces any timer already running, so a repeat call restarts the cooldown.
			target.cooldownTimer = new CountdownTimer(target.cooldownTime, true);
			// A positive timeElapsed is added to the new timer right away; zero or a negative
			// value starts it from the beginning.
			if(timeElapsed > 0){
				target.cooldownTimer.AddTime(timeElapsed);
			}
			
		}
		catch (Exception ex){
			string error = string.Empty;
			if (ex.GetBaseException() is InvalidOperationException) {
				error += "Mission with the name \"" + id + "\" not found.\n";
			}
			error += "Exception caught in StartMissionCooldown function under EnemyFactory class.\n" + ex.ToString();
			Debug.LogError (error);
		}
	}

	public void UnlockLevel(string missionKey){
		for (int i = 0; i < missions.Count; i++) {
			// Unlocks every mission with this key, and misionUnlocked ends on the last match. An
			// empty key matches the missions that were open from the start.
			if (missions [i].missionKey == missionKey) {
				missions [i].locked = false;
                misionUnlocked = missions[i].id;
			}
		}
	}
		
	public void UnlockRaid(string id){
		for (int i = 0; i < missions.Count; i++) {
			// An unknown id changes nothing.
			if (missions [i].id == id) {
				missions [i].canRaid = true;
			}
		}
	}

	public MissionData GetMissionData(string id){
		for (int i = 0; i < missions.Count; i++) {
			// Returns the shared template itself, not a copy, so edits affect every later
			// GetMission and cooldown check.
			if (missions [i].id == id) {
				return missions [i];
			}
		}
		return null;
	}

	public int GetMissionIndex(string id){
		for (int i = 0; i < missions.Count; i++) {
			if (missions [i].id == id) {
				return i;
			}
		}
		// -1 means no mission has this id.
		return -1;
	}
}
