using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Xunit;

public class SaveTests
{
	/// <summary>
	/// Runs game time in small steps until the condition holds (server answers take real time), giving up after
	/// 60 s, a budget that a loaded machine keeps.
	/// </summary>
	static void Until(Func<bool> condition)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!condition() && watch.ElapsedMilliseconds < 60000)
		{
			GameWorld.Run("wait 0.1");
			Thread.Sleep(10);
		}
	}

	/// <summary>
	/// The server time that the game got last, null before the server's first answer.
	/// </summary>
	static DateTime? ServerTime()
	{
		return (DateTime?)typeof(GameManager).GetField("serverTime", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameWorld.Game);
	}

	/// <summary>
	/// A save server on a free loopback port with SAVE_URL pointing at it while body runs.
	/// </summary>
	static void WithServer(Action<SaveServer, string> body)
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		string before = Environment.GetEnvironmentVariable("SAVE_URL");
		SaveServer server = new SaveServer(url, Directory.CreateTempSubdirectory("server").FullName);
		Environment.SetEnvironmentVariable("SAVE_URL", url);
		try
		{
			body(server, url);
		}
		finally
		{
			server.Stop();
			Environment.SetEnvironmentVariable("SAVE_URL", before);
		}
	}

	[Fact]
	public void MidMissionSaveByAutosaveAndByQuitResumesOnAFreshStart()
	{
		string dir = GameWorld.Start();
		GameWorld.Run("wait 1", "click speed4Button", "wait 5");
		// 30 s of the game's real-time clock pass: the autosave writes.
		string save = File.ReadAllText(SaveManager.SavePath);
		GameWorld.Game.realtimeSinceStartup += 30;
		Until(() => File.ReadAllText(SaveManager.SavePath) != save);
		int counter = GameWorld.Game.currentMission.overallCounter;
		float boost = GameWorld.Game.playerManager.boostExp;
		Assert.True(counter > 0 && boost > 0);

		GameWorld.Start(saveDir: dir);
		GameWorld.Run("wait 1");
		Assert.Equal("Beginnings: Tutorial", GameWorld.Game.currentMission.name);
		Assert.Equal(counter, GameWorld.Game.currentMission.overallCounter);
		Assert.Equal(boost, GameWorld.Game.playerManager.boostExp);
		Assert.Equal(new[] { "Aldren" }, GameWorld.Game.partyManager.members.Select(x => x.name));
		Assert.Equal(2, GameWorld.Game.partyManager.memberBench.Count);
		Assert.Contains("boostText: " + boost.ToString("0.##"), GameWorld.Run("show"));

		// Played on and quit: the next start is where the quit left it.
		GameWorld.Run("wait 3");
		GameWorld.Game.playerManager.AddResource("Gold", 7);
		// Level 3 caps energy at 52: 51 recharges, before and after the resume.
		GameWorld.Game.playerManager.level = 3;
		GameWorld.Game.playerManager.UseResource("Energy", -1);
		float gold = GameWorld.Game.playerManager.GetResourceCount("Gold");
		float later = GameWorld.Game.playerManager.boostExp;
		GameWorld.Run("quit");
		GameWorld.Start(saveDir: dir);
		GameWorld.Run("wait 1");
		Assert.Equal("Beginnings: Tutorial", GameWorld.Game.currentMission.name);
		Assert.Equal(later, GameWorld.Game.playerManager.boostExp);
		Assert.Equal(gold, GameWorld.Game.playerManager.GetResourceCount("Gold"));
		Assert.Equal(51, GameWorld.Game.playerManager.GetResourceCount("Energy"));
		Assert.NotNull(GameWorld.Game.playerManager.energyTimer);
	}

	[Fact]
	public void AfterAResumeEnergyRechargesTheLeftoverThenEachRechargeTime()
	{
		string dir = GameWorld.Start();
		GameWorld.Run("wait 1");
		GameWorld.Game.playerManager.UseResource("Energy", 2);
		GameWorld.Game.realtimeSinceStartup += Constants.RECHARGE_TIME - 12;
		GameWorld.Run("wait 0.1", "quit");
		GameWorld.Start(saveDir: dir);
		GameWorld.Run("wait 1");
		PlayerManager pm = GameWorld.Game.playerManager;
		Assert.Equal(48, pm.GetResourceCount("Energy"));

		GameWorld.Game.realtimeSinceStartup += 12;
		GameWorld.Run("wait 0.1");
		Assert.Equal(49, pm.GetResourceCount("Energy"));
		GameWorld.Game.realtimeSinceStartup += 12;
		GameWorld.Run("wait 0.1");
		Assert.Equal(49, pm.GetResourceCount("Energy"));
		Assert.InRange(pm.energyTimer.GetRemainingTime(), Constants.RECHARGE_TIME - 13, Constants.RECHARGE_TIME - 11);
	}

	[Fact]
	public void LootAnEndedMissionAndAchievementsOutlastARestart()
	{
		string dir = GameWorld.Start();
		GameWorld.Run("wait 31");
		PartyManager party = GameWorld.Game.partyManager;
		for (int i = 0; i < 600 && party.loots.Count == 0; i++)
		{
			// After this many kills in a row with no drop, the next kill drops loot.
			party.lootMissCount = 1000;
			GameWorld.Run("tap", "wait 0.3");
		}
		int found = party.loots.Count;
		GameWorld.Run("quit");
		GameWorld.Start(saveDir: dir);
		Assert.True(found > 0);
		Assert.Contains("lootLabel: x" + found, GameWorld.Run("wait 1", "show"));
		party = GameWorld.Game.partyManager;

		// Played to the reward panel, quit before OK with a gold blessing running: the next start gives what
		// OK gives, once, the 10 gold tripled as the panel told.
		GameWorld.Run("click speed4Button");
		for (int i = 0; i < 60 && UnityEngine.Object.FindObjectOfType<HeroRewardEntry>() == null; i++)
			GameWorld.Run("wait 2");
		string[] loots = party.loots.Select(x => x.Key).ToArray();
		float exp = party.members[0].levelExp;
		MetaTests.Bless("IAP_SKILL_3XGOLD");
		Assert.Contains(" / Gold: 30", GameWorld.Run("show", "quit"));
		float gold = GameWorld.Game.playerManager.GetResourceCount("Gold");
		GameWorld.Start(saveDir: dir);
		string map = GameWorld.Run("wait 1", "show");
		PlayerManager pm = GameWorld.Game.playerManager;
		Assert.Contains("UI Root/Map/Beginnings: Tutorial [click]", map);
		// A modal window opened on the map of a restarted game is whole: the game pauses with the scene's backgrounds.
		Assert.Contains("soundButton/Label: Sound On", GameWorld.Run("click optionButton", "show", "click closeButton"));
		Assert.Null(GameWorld.Game.currentMission);
		Assert.Equal(exp, GameWorld.Game.partyManager.memberBench.Find(x => x.name == "Aldren").levelExp);
		Assert.Equal(gold + 30, pm.GetResourceCount("Gold"));
		Assert.Null(pm.iapSkill);
		Assert.False(Singleton<EnemyFactory>.Instance.GetMissionData("Whispering Woods").locked);
		foreach (string loot in loots.Distinct())
			Assert.Equal(loots.Count(x => x == loot), pm.GetItemCount(loot));
		GameWorld.Run("click achieveButton", "click Boss Hunter/ClaimButton", "quit");
		GameWorld.Start(saveDir: dir);
		string feats = GameWorld.Run("wait 1", "click achieveButton", "show");
		Assert.Contains("Boss Hunter/Label: Boss Hunter: 1 / 10", feats);
		Assert.DoesNotContain("Boss Hunter/ClaimButton", feats);
	}

	[Fact]
	public void RegisterAndUploadReachTheServerAlsoAfterFacebookSignIn()
	{
		WithServer((server, url) =>
		{
			GameWorld.Start();
			Until(() => server.GetSave(GameWorld.Game.userName) != null);
			string save = server.GetSave(GameWorld.Game.userName);
			Assert.Contains("\"mission\":\"Beginnings: Tutorial\"", save);
			Assert.Equal(32, GameWorld.Game.password.Length);

			// The next start registers the same user again and gets the same password.
			string password = GameWorld.Game.password;
			GameWorld.Run("quit");
			GameWorld.Start(saveDir: Path.GetDirectoryName(SaveManager.SavePath));
			Until(() => GameWorld.Game.password != null);
			Assert.Equal(password, GameWorld.Game.password);

			// Options, Save, Connect: signed in with Facebook, the save goes up under the Facebook user.
			GameWorld.Run("click optionButton", "click saveButton");
			FB.SetSignedInForTest("fb-user-7");
			try
			{
				GameWorld.Run("click connectButton");
				Until(() => server.GetSave("fb-user-7") != null);
				Assert.Equal("fb-user-7", GameWorld.Game.userName);
				Assert.Contains("\"heroes\"", server.GetSave("fb-user-7"));
			}
			finally
			{
				FB.SetSignedInForTest(null);
			}
		});
	}

	[Fact]
	public void FocusOffAndOnCreditsTheServerTimeBetween()
	{
		WithServer((server, url) =>
		{
			// Every answer is this time until the pause, so none older lands after it.
			DateTime now = DateTime.UtcNow;
			server.clock = now;
			GameWorld.Start();
			GameWorld.Run("wait 1");
			PlayerManager pm = GameWorld.Game.playerManager;
			pm.UseResource("Energy", 10);
			// Paused with the server's time, after the travel's speed-up: the game's 15 polls of a second then leave
			// the server real time to answer.
			Until(() => ServerTime() == now && !TimeManager.Instance.timeLock);

			GameWorld.Run("focus off");
			Assert.Contains("\"energy\":40", File.ReadAllText(SaveManager.SavePath));
			float clock = GameWorld.Game.realtimeSinceStartup;
			// 200 s pass on the server while the game is away: one energy point and 20 s of the next.
			server.clock = now.AddSeconds(200);
			GameWorld.Run("focus on");
			Until(() => GameWorld.Game.realtimeSinceStartup - clock > 200);

			Assert.InRange(GameWorld.Game.realtimeSinceStartup - clock, 200, 210);
			Assert.Equal(41, pm.GetResourceCount("Energy"));
			Assert.InRange(pm.energyTimer.GetRemainingTime(), 150, 161);
			Assert.DoesNotContain("CustomMessageBox", GameWorld.Run("show"));
		});
	}

	[Fact]
	public void WithoutServerTimeFocusOnShowsTheOfflineMessageAndRetryCreditsLater()
	{
		GameWorld.Start();
		GameWorld.Run("wait 2", "focus off", "wait 5", "focus on");
		string screen = "";
		Until(() => (screen = GameWorld.Run("show")).Contains("messageLabel"));
		Assert.Contains("messageLabel: Could not get the time from the server.", screen);
		Assert.Contains("confirmButton/Label: OK", screen);

		// The server answered before the pause but not after it: Retry and Close, and Retry polls again.
		WithServer((server, url) =>
		{
			DateTime now = DateTime.UtcNow;
			server.clock = now;
			GameWorld.Start();
			// As above: paused with the server's time, after the travel's speed-up.
			Until(() => ServerTime() != null && !TimeManager.Instance.timeLock);
			GameWorld.Run("focus off");
			Environment.SetEnvironmentVariable("SAVE_URL", "http://127.0.0.1:9");
			GameWorld.Run("focus on");
			Until(() => (screen = GameWorld.Run("show")).Contains("Checking the server time failed."));
			Assert.Contains("messageLabel: Checking the server time failed.", screen);
			Assert.Contains("noButton/Label: Close", screen);

			float clock = GameWorld.Game.realtimeSinceStartup;
			server.clock = now.AddSeconds(100);
			Environment.SetEnvironmentVariable("SAVE_URL", url);
			GameWorld.Run("click yesButton");
			Until(() => GameWorld.Game.realtimeSinceStartup - clock > 100);
			Assert.InRange(GameWorld.Game.realtimeSinceStartup - clock, 100, 110);
		});
	}
}
