/*
 * Loads achievement tiers from a CSV resource into a dictionary of GameAchievement objects keyed
 * by name, reached through a singleton created on first access. Each data row adds one tier, and
 * rows that share a name stack into the same achievement's parallel lists in file order. Callers
 * pass progress to AddCount, which forwards it to the named achievement. That achievement marks
 * tiers done as progress passes their goals, and ClaimResource later pays out the lowest unclaimed
 * tier that has been reached.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementManager
{
	private static AchievementManager instance;

	/// <summary>
	/// Keyed by the trimmed first CSV column.
	/// </summary>
	public Dictionary<string, GameAchievement> achievements;

	public AchievementManager()
	{
		ParseFile();
	}

	public void ParseFile()
	{
		// Rebuilding the dictionary here means a second call discards all progress, done flags and
		// claims.
		achievements = new Dictionary<string, GameAchievement>();

		TextAsset achievementData = (TextAsset)Resources.Load("InputFiles/Achievements");
		CsvHandler.CsvAssetReader assetReader = new CsvHandler.CsvAssetReader(achievementData.text);
		CsvHandler.CsvRow row = new CsvHandler.CsvRow();
		// The first row read is the column header and is dropped.
		bool skipHeader = true;
		while(assetReader.ReadRow(row))
		{
			if(skipHeader)
			{
				skipHeader = false;
				continue;
			}

			// Blank rows and rows whose first cell trims to empty are skipped; int.Parse throws on
			// a non-numeric goal or count, which stops loading.
			if(row.Count == 0 || string.IsNullOrEmpty(row[0].Trim()))
				continue;

			string name = row[0].Trim();
			int goal = int.Parse(row[1].Trim());
			string resourceName = row[2].Trim();
			int resourceCount = int.Parse(row[3].Trim());

			// Example: rows "Kills,10,Gold,5" and "Kills,50,Gold,20" give one Kills achievement
			// with goals [10, 50].
			if(!achievements.ContainsKey(name))
			{
				achievements.Add(name, new GameAchievement(name));
			}

			// These five lists stay parallel: index i in each one describes tier i.
			achievements[name].goals.Add(goal);
			achievements[name].resourceNames.Add(resourceName);
			achievements[name].resourceCounts.Add(resourceCount);
			achievements[name].done.Add(false);
			achievements[name].claimed.Add(false);
		}
	}

	public static AchievementManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new AchievementManager();
			}
			return instance;
		}	
	}

	public void AddCount(string name, float count)
	{
		if(achievements.ContainsKey(name))
		{
			achievements[name].AddCount(count);
		}
		else
		{
			Debug.Log("Achievement not found: " + name);
		}
	}
}

public class GameAchievement
{
	public string name;
	public float progress;
	public int currentGoal;
	public string desc;

	public List<float> goals;
	public List<string> resourceNames;
	public List<float> resourceCounts;
	public List<bool> done;
	public List<bool> claimed;

	public GameAchievement(string name)
	{
		this.name = name;
		this.progress = 0f;
		this.currentGoal = 0;

		goals = new List<float>();
		resourceNames = new List<string>();
		resourceCounts = new List<float>();
		done = new List<bool>();
		claimed = new List<bool>();
	}

	/// <summary>
	/// Advances at most one tier per call; with goals [10, 50] and progress jumping from 0 to 60,
	/// one call marks tier 0 and moves to tier 1.
	/// </summary>
	public void Check()
	{
		if(goals[currentGoal] <= progress)
		{
			done[currentGoal] = true;
			currentGoal++;
		}
	}

	/// <summary>
	/// Stops at the first unclaimed tier, so tiers are claimed strictly in order; returns -1 if
	/// that tier's goal isn't reached or every tier is claimed.
	/// </summary>
	public int GetClaimIndex()
	{
		for(int i = 0; i < claimed.Count; i++)
		{
			if(!claimed[i])
			{
				if(progress >= goals[i])
				{
					return i;
				}
				else
				{
					return -1;
				}
			}
		}

		return -1;
	}

	public void ClaimResource()
	{
		int index = GetClaimIndex();
		if(index != -1)
		{
			claimed[index] = true;
			string resourceName = resourceNames[index];
			float resourceAmount = resourceCounts[index];

			// The name "Boost" is routed to AddBoost; any other name is passed on as a resource
			// name.
			if(resourceName == "Boost")
			{
				GameManager.Instance.playerManager.AddBoost(resourceAmount);
			}
			else
			{
				GameManager.Instance.playerManager.AddResource(resourceName, resourceAmount);
			}
		}
	}

	public void AddCount(float count)
	{
		// Once every tier is done, further counts are ignored, which also keeps Check from
		// indexing past the end of goals.
		if(!IsComplete())
		{
			progress += count;
			Check();
		}
	}

	public bool IsComplete()
	{
		return currentGoal == goals.Count;
	}
}
