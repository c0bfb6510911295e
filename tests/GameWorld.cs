using System;
using System.IO;
using System.Reflection;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// A fresh start of the game through the console player, as a new process would have it: its own save folder,
/// the save server pointed at a closed port on this machine unless a test starts one, the game's statics reset (a process starts with them at their first values).
/// </summary>
public static class GameWorld
{
	public static string Start(bool title = false, string saveDir = null)
	{
		Application.persistentDataPath = saveDir ?? Directory.CreateTempSubdirectory("game").FullName;
		if (Environment.GetEnvironmentVariable("SAVE_URL") == null)
			Environment.SetEnvironmentVariable("SAVE_URL", "http://127.0.0.1:9");
		GameManager.battleMode = false;
		ViewManager.GUI_INPUT_MODE = false;
		EnemyFactory.misionUnlocked = null;
		HeroGridPanel.summonCount = 0;
		foreach (FieldInfo bonus in typeof(MathUtil).GetFields(BindingFlags.Public | BindingFlags.Static))
		{
			if (bonus.FieldType == typeof(float))
				bonus.SetValue(null, 0f);
		}
		typeof(AchievementManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		PoolManager.Pools.Clear();
		UnityEngine.Random.InitState(7);
		Player.Start();
		if (!title)
		{
			Application.LoadLevel(Scenes.MAIN);
			Runtime.Frame(Player.FRAME);
		}
		return Application.persistentDataPath;
	}

	/// <summary>
	/// A new game, the tutorial mission quit from the options: the map, every hero on the bench.
	/// </summary>
	public static void StartOnMap()
	{
		Start();
		Run("wait 1");
		QuitToMap();
	}

	/// <summary>
	/// The mission under way quit from the options and its reward panel confirmed: the map.
	/// </summary>
	public static void QuitToMap()
	{
		Run("click optionButton", "click quitButton", "wait 3", "click ConfirmButton", "wait 1");
		Xunit.Assert.Null(Game.currentMission);
	}

	public static string Run(params string[] commands)
	{
		string output = "";
		foreach (string command in commands)
			output += Player.Execute(command);
		return output;
	}

	public static GameManager Game
	{
		get { return GameManager.Instance; }
	}
}
