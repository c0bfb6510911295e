using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;

/// <summary>
/// Keeps the game's state in a save file under Application.persistentDataPath and talks to the
/// save server through WWW: GET /register?user= answers the user's password, POST
/// /upload?user= and password= stores the save file sent, GET /time answers the UTC time. The server
/// is Constants.SAVE_URL unless the environment variable SAVE_URL names another; when it can't be
/// reached the game goes on.
/// </summary>
public class SaveManager : Singleton<SaveManager>
{
	private const string SAVE_FILE = "save.json";

	private JsonObject data;
	private bool loaded = false;
	/// <summary>
	/// Seconds between the save and this start.
	/// </summary>
	private float offlineTime;

	/// <summary>
	/// Raised by FbConnectPanel's Connect; the Facebook sign-in starts on the next frame.
	/// </summary>
	public bool login = false;

	public static string ServerUrl
	{
		get
		{
			string url = Environment.GetEnvironmentVariable("SAVE_URL");
			return string.IsNullOrEmpty(url) ? Constants.SAVE_URL : url;
		}
	}

	public static string SavePath
	{
		get { return Path.Combine(Application.persistentDataPath, SAVE_FILE); }
	}

	void Update()
	{
		if(login)
		{
			login = false;
			StartCoroutine(FBLogin(true));
		}
	}

	/// <summary>
	/// Signs in through Facebook and takes its user id as the save's user name; signed in or not,
	/// it then registers on the server.
	/// </summary>
	public IEnumerator FBLogin(bool upload)
	{
		bool? signedIn = null;
		FacebookHelper.Instance.Login(delegate(bool result) { signedIn = result; });
		while(signedIn == null)
			yield return null;

		if(signedIn.Value)
		{
			GameManager.Instance.userName = FacebookHelper.Instance.GetUserId();
			PlayerPrefs.SetString("HasFB", "true");
		}
		else
		{
			Debug.Log("Facebook: not signed in");
		}

		for(IEnumerator e = RegisterOnServer(upload); e.MoveNext();)
			yield return e.Current;
	}

	/// <summary>
	/// Registers the user name and keeps the password that the server answers; with upload, the
	/// save file is then uploaded.
	/// </summary>
	public IEnumerator RegisterOnServer(bool upload)
	{
		GameManager gm = GameManager.Instance;
		WWW www = new WWW(ServerUrl + "/register?user=" + Uri.EscapeDataString(gm.userName));
		for(IEnumerator e = Send(www); e.MoveNext();)
			yield return e.Current;

		if(!Succeeded(www))
		{
			Debug.Log("Save server unreachable: " + (www.error ?? "timed out"));
			yield break;
		}

		gm.password = www.text.Trim();
		PlayerPrefs.SetString("IncRpg_username", gm.userName);
		Debug.Log("Registered on server: " + gm.userName);

		if(upload)
		{
			for(IEnumerator e = UploadSaveFile(); e.MoveNext();)
				yield return e.Current;
		}
	}

	public IEnumerator UploadSaveFile()
	{
		if(!HasSaveData())
			yield break;

		GameManager gm = GameManager.Instance;
		string url = ServerUrl + "/upload?user=" + Uri.EscapeDataString(gm.userName) + "&password=" + Uri.EscapeDataString(gm.password ?? string.Empty);
		WWW www = new WWW(url, File.ReadAllBytes(SavePath));
		for(IEnumerator e = Send(www); e.MoveNext();)
			yield return e.Current;

		if(!Succeeded(www))
		{
			Debug.Log("Save upload failed: " + (www.error ?? "timed out"));
		}
	}

	/// <summary>
	/// Hands the server's UTC time to callback, or null when the server did not answer.
	/// </summary>
	public IEnumerator GetServerTime(Action<DateTime?> callback)
	{
		WWW www = new WWW(ServerUrl + "/time");
		for(IEnumerator e = Send(www); e.MoveNext();)
			yield return e.Current;

		DateTime time;
		if(Succeeded(www) && DateTime.TryParse(www.text.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out time))
			callback(time);
		else
			callback(null);
	}

	/// <summary>
	/// Waits for the request, at most Constants.CONNECTION_TIMEOUT seconds.
	/// </summary>
	private IEnumerator Send(WWW www)
	{
		float start = GameManager.Instance.realtimeSinceStartup;
		while(!www.isDone && GameManager.Instance.realtimeSinceStartup - start < Constants.CONNECTION_TIMEOUT)
			yield return null;
	}

	private static bool Succeeded(WWW www)
	{
		return www.isDone && string.IsNullOrEmpty(www.error);
	}

	public bool HasSaveData()
	{
		return File.Exists(SavePath);
	}

	/// <summary>
	/// Writes the game's state: player, heroes, items and artifacts, missions with their cooldowns,
	/// unlocks and raids, achievements, and the mission under way (or ended) with its stats, loot,
	/// party boosts and skills.
	/// </summary>
	public void SaveData()
	{
		GameManager gm = GameManager.Instance;
		// Focus can be lost before the game has started; there is nothing to keep yet.
		if(!gm.started)
			return;

		PlayerManager pm = gm.playerManager;
		JsonObject save = new JsonObject();
		save["time"] = DateTime.UtcNow.ToString("o");
		save["gold"] = pm.GetResourceCount("Gold");
		save["energy"] = pm.GetResourceCount("Energy");
		save["energyTime"] = pm.energyTimer == null ? -1f : pm.energyTimer.GetRemainingTime();
		save["boostExp"] = pm.boostExp;
		save["level"] = pm.level;
		save["levelExp"] = pm.levelExp;
		save["invSlot"] = pm.invSlot;

		JsonArray heroes = new JsonArray();
		foreach(PartyMember member in gm.partyManager.members.Concat(gm.partyManager.memberBench))
		{
			JsonArray equipments = new JsonArray();
			foreach(Equipment equipment in member.equipments)
				equipments.Add(equipment == null ? null : equipment.id);
			heroes.Add(new JsonObject { ["name"] = member.name, ["level"] = member.level, ["levelExp"] = member.levelExp,
				["boost"] = member.boost, ["party"] = member.placement == HeroPlacement.PARTY, ["equipments"] = equipments,
				["skillTime"] = member.activeSkill.timer == null ? 0f : member.activeSkill.timer.GetRemainingTime(),
				["skillCooldown"] = member.activeSkill.cooldownTimer == null ? 0f : member.activeSkill.cooldownTimer.GetRemainingTime() });
		}
		save["heroes"] = heroes;

		JsonArray items = new JsonArray();
		foreach(InventoryItem item in pm.items)
		{
			if(item is InvExpansion)
				save["expandCount"] = ((InvExpansion)item).expandCount;
			else
				items.Add(new JsonObject { ["id"] = item.id, ["count"] = item.stackable ? pm.itemStackCount[item.id] : 1, ["level"] = item is Artifact ? ((Artifact)item).level : 1 });
		}
		save["items"] = items;

		JsonArray missions = new JsonArray();
		foreach(MissionData mission in Singleton<EnemyFactory>.Instance.missions)
		{
			missions.Add(new JsonObject { ["id"] = mission.id, ["locked"] = mission.locked, ["canRaid"] = mission.canRaid,
				["cooldown"] = mission.cooldownTimer == null ? -1f : mission.cooldownTime - mission.cooldownTimer.GetRemainingTime() });
		}
		save["missions"] = missions;

		JsonArray raids = new JsonArray();
		foreach(Raid raid in Singleton<RaidManager>.Instance.raids)
		{
			JsonArray members = new JsonArray();
			foreach(PartyMember member in raid.members)
				members.Add(member.name);
			raids.Add(new JsonObject { ["id"] = raid.mission.id, ["members"] = members,
				["elapsed"] = raid.mission.raidTimer == null ? float.MaxValue : raid.mission.raidTimer.GetDuration() - raid.mission.raidTimer.GetRemainingTime() });
		}
		save["raids"] = raids;

		JsonArray achievements = new JsonArray();
		foreach(GameAchievement achievement in AchievementManager.Instance.achievements.Values)
		{
			achievements.Add(new JsonObject { ["name"] = achievement.name, ["progress"] = achievement.progress, ["currentGoal"] = achievement.currentGoal,
				["done"] = new JsonArray(achievement.done.Select(x => (JsonNode)x).ToArray()), ["claimed"] = new JsonArray(achievement.claimed.Select(x => (JsonNode)x).ToArray()) });
		}
		save["achievements"] = achievements;

		if(gm.currentMission != null)
		{
			save["mission"] = gm.currentMission.id;
			// The encounter under way is fought again on resume; an ended mission keeps the last one reached.
			save["encounter"] = gm.currentMission.ended ? gm.currentMission.overallCounter : Mathf.Max(0, gm.currentMission.overallCounter - 1);
			save["ended"] = gm.currentMission.ended;
			save["cleared"] = gm.enemyManager.missionCleared;
			save["stats"] = new JsonArray(pm.missionBoost, pm.missionBoostSpent, pm.missionGold, pm.missionDps, pm.missionDamage,
				pm.missionTap, pm.missionMonsterKill, pm.missionBossKill, pm.missionHeroBoost);
			JsonArray loots = new JsonArray();
			foreach(KeyValuePair<string, LootData> loot in gm.partyManager.loots)
				loots.Add(new JsonObject { ["name"] = loot.Value.name, ["count"] = loot.Value.count });
			save["loots"] = loots;
		}
		if(pm.iapSkill != null)
		{
			save["iapSkill"] = pm.iapSkill.name;
			save["iapSkillTime"] = pm.iapSkill.timer.GetRemainingTime();
		}

		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(SavePath, save.ToJsonString());
	}

	/// <summary>
	/// The save file's contents, or null. The first call of a session also brings back what every
	/// start needs: player, heroes (a mission's party in its party), items, artifacts, unlocks and
	/// achievements.
	/// </summary>
	private JsonObject Read()
	{
		// Read once a session: a save written later is not brought back over the running game.
		if(loaded)
			return data;
		loaded = true;
		if(!HasSaveData())
			return null;
		data = JsonNode.Parse(File.ReadAllText(SavePath)).AsObject();
		offlineTime = Mathf.Max(0f, (float)(DateTime.UtcNow - DateTime.Parse((string)data["time"], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)).TotalSeconds);

		GameManager gm = GameManager.Instance;
		PlayerManager pm = gm.playerManager;
		// The level first: it sets the energy cap that UseResource checks.
		pm.level = (int)data["level"];
		// UseResource sets a count without the gain multipliers.
		pm.UseResource("Gold", pm.GetResourceCount("Gold") - (float)data["gold"]);
		pm.UseResource("Energy", pm.GetResourceCount("Energy") - (float)data["energy"]);
		if(pm.energyTimer != null && (float)data["energyTime"] >= 0)
			pm.energyTimer.Reset((float)data["energyTime"]);
		UpdateEnergyTime(offlineTime);
		pm.boostExp = (float)data["boostExp"];
		pm.levelExp = (float)data["levelExp"];
		pm.invSlot = (int)data["invSlot"];

		PartyManager party = gm.partyManager;
		party.memberBench.Clear();
		foreach(JsonNode hero in data["heroes"].AsArray())
		{
			PartyMember member = Singleton<PartyFactory>.Instance.GetPartyMember((string)hero["name"]);
			member.level = (int)hero["level"];
			member.levelExp = (float)hero["levelExp"];
			member.ResolveStatUpgrade();
			JsonArray equipments = hero["equipments"].AsArray();
			for(int i = 0; i < equipments.Count; i++)
			{
				if(equipments[i] != null)
					member.Equip((Equipment)Singleton<ItemFactory>.Instance.GetItem((string)equipments[i]), i);
			}
			party.AddMemberToBench(member);
			if((bool)hero["party"])
			{
				party.memberBench.Remove(member);
				party.members.Add(member);
				member.placement = HeroPlacement.PARTY;
				member.StartRegen();
			}
		}

		foreach(JsonNode entry in data["items"].AsArray())
		{
			for(int i = 0; i < (int)entry["count"]; i++)
			{
				InventoryItem item = Singleton<ItemFactory>.Instance.GetItem((string)entry["id"]);
				pm.AddItem(item);
				for(int level = 1; item is Artifact && level < (int)entry["level"]; level++)
					((Artifact)item).LevelUp();
			}
		}
		((InvExpansion)pm.items.Find(x => x is InvExpansion)).expandCount = (int)data["expandCount"];

		foreach(JsonNode entry in data["missions"].AsArray())
		{
			MissionData mission = Singleton<EnemyFactory>.Instance.GetMissionData((string)entry["id"]);
			if(mission == null)
				continue;
			mission.locked = (bool)entry["locked"];
			mission.canRaid = (bool)entry["canRaid"];
		}

		foreach(JsonNode entry in data["achievements"].AsArray())
		{
			GameAchievement achievement = AchievementManager.Instance.achievements[(string)entry["name"]];
			achievement.progress = (float)entry["progress"];
			achievement.currentGoal = (int)entry["currentGoal"];
			achievement.done = entry["done"].AsArray().Select(x => (bool)x).ToList();
			achievement.claimed = entry["claimed"].AsArray().Select(x => (bool)x).ToList();
		}
		return data;
	}

	/// <summary>
	/// Resumes the saved mission: it becomes the current one with its loot and starts again from the
	/// encounter under way; a mission saved as ended gives its rewards and the map shows.
	/// </summary>
	public void LoadMission()
	{
		if(Read() == null || data["mission"] == null)
			return;

		GameManager gm = GameManager.Instance;
		gm.currentMission = Singleton<EnemyFactory>.Instance.GetMission((string)data["mission"]);
		foreach(JsonNode loot in data["loots"].AsArray())
			gm.partyManager.loots.Add(new KeyValuePair<string, LootData>((string)loot["name"], new LootData { name = (string)loot["name"], count = (float)loot["count"] }));
		if((bool)data["ended"])
		{
			// Saved while the reward panel was up: what its OK gives is given now, and the map shows.
			gm.currentMission.overallCounter = (int)data["encounter"];
			gm.enemyManager.missionCleared = (bool)data["cleared"];
			// The blessing that the panel's figures were drawn under counts until the completion reverts it.
			LoadIAPSkillStatus();
			gm.currentMission.CompletionRoutine();
			return;
		}
		gm.viewManager.locationBar.Init(gm.currentMission);
		gm.StartMission(true, (int)data["encounter"]);
	}

	/// <summary>
	/// The boosts that the mission's party had bought.
	/// </summary>
	public void LoadPartyStats()
	{
		if(Read() == null)
			return;

		foreach(JsonNode hero in data["heroes"].AsArray())
		{
			PartyMember member = GameManager.Instance.partyManager.members.Find(x => x.name == (string)hero["name"]);
			if(member == null)
				continue;
			member.boost = (int)hero["boost"];
			member.ResolveStatUpgrade();
		}
		GameManager.Instance.viewManager.partyView.RefreshPartyStats();
		GameManager.Instance.playerManager.UpdateMissionDps();
	}

	public void LoadMissionStats()
	{
		if(Read() == null || data["stats"] == null)
			return;

		PlayerManager pm = GameManager.Instance.playerManager;
		JsonArray stats = data["stats"].AsArray();
		pm.missionBoost = (float)stats[0];
		pm.missionBoostSpent = (float)stats[1];
		pm.missionGold = (float)stats[2];
		pm.missionDps = (float)stats[3];
		pm.missionDamage = (float)stats[4];
		pm.missionTap = (int)stats[5];
		pm.missionMonsterKill = (int)stats[6];
		pm.missionBossKill = (int)stats[7];
		pm.missionHeroBoost = (int)stats[8];
		GameManager.Instance.viewManager.partyView.RefreshExp(0);
	}

	/// <summary>
	/// Party skills that were running go on for the time they had left; cooldowns too.
	/// </summary>
	public void LoadSkillStatus()
	{
		if(Read() == null)
			return;

		foreach(JsonNode hero in data["heroes"].AsArray())
		{
			PartyMember member = GameManager.Instance.partyManager.members.Find(x => x.name == (string)hero["name"]);
			if(member == null)
				continue;
			if((float)hero["skillTime"] > 0)
			{
				member.activeSkill.Resolve();
				member.activeSkill.timer = new CountdownTimer((float)hero["skillTime"], false);
			}
			if((float)hero["skillCooldown"] > 0)
				member.activeSkill.cooldownTimer = new CountdownTimer((float)hero["skillCooldown"], false);
		}
	}

	public void LoadIAPSkillStatus()
	{
		if(Read() == null || data["iapSkill"] == null)
			return;

		PlayerManager pm = GameManager.Instance.playerManager;
		pm.iapSkill = SkillFactory.Instance.GetActiveSkill((string)data["iapSkill"]);
		pm.iapSkill.Resolve();
		pm.iapSkill.timer = new CountdownTimer((float)data["iapSkillTime"], false);
		GameManager.Instance.viewManager.partyView.UpdateIAPSkill();
	}

	/// <summary>
	/// Cooldowns go on from where they were, counting the time away.
	/// </summary>
	public void LoadMissionCooldown()
	{
		if(Read() == null)
			return;

		foreach(JsonNode entry in data["missions"].AsArray())
		{
			if((float)entry["cooldown"] >= 0)
				Singleton<EnemyFactory>.Instance.StartMissionCooldown((string)entry["id"], (float)entry["cooldown"] + offlineTime);
		}
	}

	/// <summary>
	/// Raids go on from where they were, counting the time away.
	/// </summary>
	public void LoadRaid()
	{
		if(Read() == null)
			return;

		PartyManager party = GameManager.Instance.partyManager;
		foreach(JsonNode entry in data["raids"].AsArray())
		{
			List<PartyMember> members = new List<PartyMember>();
			foreach(JsonNode name in entry["members"].AsArray())
				members.Add(party.memberBench[party.GetBenchIndex((string)name)]);
			Singleton<RaidManager>.Instance.AddRaid(Singleton<EnemyFactory>.Instance.GetMissionData((string)entry["id"]), members, true, (float)entry["elapsed"] + offlineTime);
		}
	}

	/// <summary>
	/// Credits seconds spent away (at most MAX_OFFLINE_TIME) to energy: one point per
	/// RECHARGE_TIME, the rest carried on the energy timer.
	/// </summary>
	public void UpdateEnergyTime(float seconds)
	{
		PlayerManager pm = GameManager.Instance.playerManager;
		if(pm.energyTimer == null)
			return;

		seconds = Mathf.Min(seconds, Constants.MAX_OFFLINE_TIME);
		float remaining = pm.energyTimer.GetRemainingTime();
		int gained = 0;
		while(seconds >= remaining && pm.GetResourceCount("Energy") + gained < MathUtil.GetPlayerEnergy(pm.level))
		{
			seconds -= remaining;
			remaining = Constants.RECHARGE_TIME;
			gained++;
		}

		if(gained > 0)
			pm.AddResource("Energy", gained);
		if(pm.energyTimer != null)
			pm.energyTimer.Reset(Mathf.Max(remaining - seconds, 0f));
	}
}
