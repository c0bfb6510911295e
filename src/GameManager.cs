/*
 * Runs the game's main loop as a singleton. Awake sets up tweening, audio, the clock baseline and
 * the user name. Start builds the factories and managers, starts server login or registration,
 * then calls PostRegister at once, which loads saved state, starts auto save and the per-second
 * server time poll, and sets started. Each frame Update advances its own clock, handles travel
 * prep or the end of a battle, then merges pending timed commands into the sorted queue and runs
 * that queue. Losing focus saves and pauses; regaining focus resumes and adds the server time that
 * passed while away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using PathologicalGames;
using DG.Tweening;


public class GameManager : Singleton<GameManager>  
{	
	/// <summary>
	/// While this is true and no travel prep runs, Update checks for travel whenever the current
	/// encounter is missing or eliminated, and it skips the rest of the frame.
	/// </summary>
	public static bool battleMode = false;
	[HideInInspector]public string userName;
	[HideInInspector]public string password;

	/// <summary>
	/// Kept soonest first by AddCommand and advanced each frame by UpdateQueuedCommands.
	/// </summary>
	public List<TimedCommand> queuedCommands;
	/// <summary>
	/// Commands waiting to join the queue; they are merged on the next Update, so a command
	/// re-added while the queue is being walked does not run in the same pass.
	/// </summary>
	public List<TimedCommand> pendingCommands;

	public ViewManager viewManager;
	public EnemyGroup currentEncounter;
	public Mission currentMission;
	public PartyManager partyManager;
	public EnemyManager enemyManager;
	public PlayerManager playerManager;
	public BackgroundManager bgManager;
	public List<CountdownTimer> timers;
	/// <summary>
	/// Seconds summed from UTC deltas in Update; time away is left out until UpdatePauseTime adds
	/// the gap measured by the server.
	/// </summary>
	public float realtimeSinceStartup;
	public CountdownTimer saveTimer;

	public bool lansdscape;
	public bool started;

	public bool debugBattle = false;
	public bool debugSave = false;
	public bool debugPurchase = false;
	public bool debugSound = false;

	private int screenWidth;
	private int screenHeight;

	/// <summary>
	/// While this is set, Update does nothing else each frame.
	/// </summary>
	private CountdownTimer travelPrepTimer;

	/// <summary>
	/// Latest reply of the server time poll; null until one arrives.
	/// </summary>
	private DateTime? serverTime;
	private DateTime? pauseTime;
	private DateTime localTime;

	void Awake()
	{
		DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
		InitAudioPlayers();
		realtimeSinceStartup = 0;
		localTime =  DateTime.UtcNow;
		timers = new List<CountdownTimer>();

		screenWidth = Screen.width;
		screenHeight = Screen.height;

		// apply username prefs first before using user username
		userName = PlayerPrefs.HasKey("IncRpg_username") ? PlayerPrefs.GetString("IncRpg_username") : SystemInfo.deviceUniqueIdentifier;

		Debug.Log("Username: " + userName + " " + PlayerPrefs.HasKey("IncRpg_username") + " Save Path: " + Application.persistentDataPath);
	}

	void Start()
	{
		//Initialize all the factories
		EnemyFactory.Instance.Init();
		SkillFactory.Instance.Init();
		PartyFactory.Instance.Init();
		ItemFactory.Instance.Init();
		RaidManager.Instance.Init();
		TutorialHandler.Instance.Init();

		playerManager = new PlayerManager();
		partyManager = new PartyManager();
		enemyManager = new EnemyManager();

		queuedCommands = new List<TimedCommand>();
		pendingCommands = new List<TimedCommand>();

		if(Constants.SAVE_ENABLED)
		{
			if(PlayerPrefs.HasKey("IncRpg_username") && PlayerPrefs.HasKey("HasFB") && PlayerPrefs.GetString("HasFB") == "true")
			{
				StartCoroutine(SaveManager.Instance.FBLogin(true));
			}
			else
			{
				StartCoroutine(SaveManager.Instance.RegisterOnServer(true));
			}
		}
			
		// The login coroutine runs on its own, and PostRegister does not wait for it.
		PostRegister();
	}

	public void PostRegister(){
		playerManager.InitAttributes();

		viewManager.partyView.RefreshPartyStats();

		SaveManager.Instance.LoadMissionCooldown();
		SaveManager.Instance.LoadRaid();

		saveTimer = new CountdownTimer(Constants.SAVE_TIME_FREQUENCY, true);

		if (Constants.ANALYTICS_ENABLED) 
		{
			GoogleAnalytics.StartTracking();
		}

		StartCoroutine(UpdateServertime());
		// Set last, so Update does nothing until PostRegister has run.
		started = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!started)
			return;

		// Example: if the previous frame was 0.02 s ago, the clock grows by 0.02 s.
		realtimeSinceStartup += (float)(DateTime.UtcNow-localTime).TotalSeconds;
		localTime =  DateTime.UtcNow;

		if(travelPrepTimer != null)
		{
			travelPrepTimer.Update();

			if(travelPrepTimer.HasElapsed())
			{
				travelPrepTimer = null;
				enemyManager.CheckCurrentEncounter();
			}
			// While travel is being prepared, party, player, commands and auto save all wait.
			return;
		}
		else if(battleMode)
		{
			if(currentEncounter == null || currentEncounter.IsEliminated())
			{
				// If the party is not yet idle, no timer starts and the check repeats on the next
				// frame.
				CheckForTravel();
				return;
			}
		}

		partyManager.Update();
		playerManager.Update();

		// Merge first, so commands re-queued in the last pass are timed this frame.
		TransferPendingCommands();
		UpdateQueuedCommands();

		// handle auto saves
		if(saveTimer != null)
		{
			saveTimer.Update();
			if(saveTimer.HasElapsed())
			{
				SaveAsynch();
				StartCoroutine(SaveManager.Instance.UploadSaveFile());
				saveTimer.Reset();
			}
		}

		// update our current screen size
		if(screenWidth != Screen.width || screenHeight != Screen.height)
		{
			screenWidth = Screen.width;
			screenHeight = Screen.height;
		}
	}

	void OnApplicationQuit()
	{
		SaveManager.Instance.SaveData();
	}
	
	void OnApplicationFocus(bool focus)
	{
		if(focus)
		{
			// Resetting the baseline keeps the frame after return from counting the time away as
			// one delta.
			localTime =  DateTime.UtcNow;
			if(playerManager != null)
				StartCoroutine(UpdatePauseTime());

			Resume();
		}
		else
		{
			if(playerManager != null)
			{
				playerManager.inGameTime = GameManager.Instance.realtimeSinceStartup - playerManager.pauseTime;
				// This stays null if no server time has arrived yet, which makes UpdatePauseTime
				// show the no-server-time message on return.
				pauseTime = serverTime;

				if(playerManager.energyTimer != null)
				{
					Debug.LogWarning("Energy Time: " + playerManager.energyTimer.GetRemainingTime() + " Energy Count: " + playerManager.GetResourceCount("Energy"));

					if(pauseTime == null)
					{
						Debug.LogWarning("Pause Time: Null");
					}else{
						Debug.LogWarning("Pause Time: " + pauseTime);
					}
				}
			}

			SaveManager.Instance.SaveData();
			Pause();
		}
	}

	/// <summary>
	/// Starts the travel prep timer only when every living member's track-0 animation is idle; dead
	/// members do not hold it up. Index i is read from both partyManager.members and the party
	/// view, so the view needs at least as many entries.
	/// </summary>
	public void CheckForTravel()
	{
		bool allMemberWaiting = true;

		// make sure our battle is over before going into travel state
		for(int i=0; i<partyManager.members.Count; i++)
		{
			HeroSprite sprite = viewManager.partyView.members[i];
			PartyMember p = partyManager.members[i];

			if(p.hp > 0 && sprite.spineAnim.state.GetCurrent(0).Animation.name != "idle")
			{
				allMemberWaiting = false;
				break;
			}
		}

		if(allMemberWaiting)
		{
			travelPrepTimer = new CountdownTimer(Constants.TRAVEL_PREP_TIME, false);
		}
	}

	public void ClearStage()
	{
		currentEncounter = null;
	}

	public void TransferPendingCommands()
	{
		foreach(TimedCommand pending in pendingCommands)
		{
			EnqueueCommand(pending);
		}
		pendingCommands.Clear();
	}

	public void UpdateQueuedCommands()
	{
		// i advances only when the command stays, because a removal shifts the next command into
		// slot i.
		for(int i = 0; i < queuedCommands.Count;)
		{
			TimedCommand cmd = queuedCommands[i];
			cmd.Update();

			if(cmd.timer == null)
			{
				queuedCommands.RemoveAt(i);
			}
			else if(cmd.timer.HasElapsed())
			{
				if(cmd.reset)
				{
					// Enemy attacks get a fresh random delay between the min and max attack times;
					// other commands repeat their own duration.
					float delay = cmd is EnemyAttackCommand ? UnityEngine.Random.Range(Constants.MIN_ENEMY_ATTACK_TIME, Constants.MAX_ENEMY_ATTACK_TIME) : cmd.timer.GetDuration();
					cmd.timer.Reset(delay);
					// This goes through AddPendingCommand, which may drop it; a dropped repeat is
					// then in neither list.
					AddPendingCommand(cmd);
				}
				queuedCommands.RemoveAt(i);
			}
			else
			{
				i++;
			}
		}
	}

	/// <summary>
	/// Inserts before the first entry whose remaining time exceeds the new command's full duration,
	/// or appends. Example: remaining times 2 and 5 with a duration of 3 give index 1, so the order
	/// is 2, 3, 5; a duration of 5 goes after the existing 5, keeping arrival order for ties.
	/// </summary>
	private void AddCommand(List<TimedCommand> commandList, TimedCommand command)
	{
		int toInsert = -1;

		for(int i = 0; i < commandList.Count; i++)
		{
			if(command.timer.GetDuration() < commandList[i].timer.GetRemainingTime())
			{
				toInsert = i;
				break;
			}
		}

		if(toInsert == -1)
		{
			commandList.Add(command);
		}
		else
		{
			commandList.Insert(toInsert, command);
		}
	}

	public void EnqueueCommand(TimedCommand command)
	{
		AddCommand(queuedCommands, command);
	}

	public void AddPendingCommand(TimedCommand command)
	{
		// don't add as pending if party member should attack while in bench
		bool cancel = command is PartyAttackCommand && (currentEncounter == null || currentEncounter.GetNextEnemy() == null || (command as PartyAttackCommand).partyMember.placement == HeroPlacement.BENCH);
		if(cancel)
			return;

		// don't add as pending if enemy attack command while enemy is dead
		cancel = command is EnemyAttackCommand && (command as EnemyAttackCommand).enemy.dead;
		if(cancel)
			return;

		AddCommand(pendingCommands, command);
	}

	public void Pause()
	{
		// Stops Unity's scaled time as well as each registered timer; null entries in timers are
		// skipped.
		Time.timeScale = 0;

		foreach(CountdownTimer t in timers)
		{
			if(t != null)
				t.Pause();
		}
		if(bgManager != null)
			bgManager.Pause();
	}

	public void Resume()
	{
		Time.timeScale = 1;

		foreach(CountdownTimer t in timers)
		{
			if(t != null)
				t.Resume();
		}
		if(bgManager != null)
			bgManager.Resume();
	}

	public void InitAudioPlayers()
	{
		SFXManager.Instance.ParseAudio();
		BGMManager.Instance.ParseAudio();
	}

	/// <summary>
	/// A mission from a save travels for TRAVEL_TIME and a new one for a fixed 30 seconds. Only a
	/// new mission resets boost to startingBoost, clears the shown exp, fully heals the player,
	/// resets mission stats, logs the start and saves.
	/// </summary>
	public void StartMission(bool fromSave = false, int encounter = 0)
	{
		viewManager.partyView.lootLabel.text = "x" + partyManager.loots.Count;

		viewManager.ShowBattleView();
		currentMission.UpdateStage(encounter, true);
		viewManager.SetupParty();

		if(fromSave)
		{
			enemyManager.StartTravel(Constants.TRAVEL_TIME);
			TimeManager.Instance.StartMission(Constants.TRAVEL_TIME);
		}
		else
		{
			enemyManager.StartTravel(30f);
			TimeManager.Instance.StartMission(30f);
		}
		playerManager.StartRegen();

		if(!fromSave)
		{
			playerManager.boostExp = playerManager.startingBoost;
			viewManager.partyView.RefreshExp(0);
			playerManager.Heal(playerManager.maxHp);
			playerManager.ResetMissionStats();

			GoogleAnalyticsHelper.StartMissionEvent(currentMission.name);
			SaveAsynch();
		}

		viewManager.UpdateButtonNotifs();
	}

	public void EndMission()
	{	
		// A mission ends once: a second call, e.g. a quit at its reward panel, does nothing.
		if(currentMission.ended)
			return;
		GoogleAnalyticsHelper.EndMissionEvent(currentMission.name);
		TimeManager.Instance.Reset();
		NGUITools.SetActiveSelf(viewManager.warningPane.gameObject, false);
		viewManager.ClearMonsters();
		viewManager.RemovePanels();
		// Queued commands are dropped so no attack fires after the mission ends.
		queuedCommands.Clear();
		ClearStage();
		// Nothing moves the ended mission on to its next encounter.
		travelPrepTimer = null;
		currentMission.DestroyBackground();
		viewManager.locationBar.Reset();
		// The mission is marked ended before DisplayRewards, so any EndMission call made while
		// rewards are handled returns at the guard.
		currentMission.ended = true;
		enemyManager.DisplayRewards(currentMission.CompletionRoutine);
		battleMode = false;
	}

	public Transform Spawn(string poolName, string prefabName, Vector3 pos, Quaternion quaternion)
	{
		return PoolManager.Pools[poolName].Spawn(prefabName, pos, quaternion);
	}

	public Transform Spawn(string poolName, string prefabName, Transform parent)
	{
		return PoolManager.Pools[poolName].Spawn(prefabName, parent);
	}

	public void Despawn(string poolname, Transform target)
	{
		if(target == null) return;
		PoolManager.Pools[poolname].Despawn(target);
	}


	public void SaveAsynch()
	{
		SaveManager.Instance.SaveData();
	}

	/// <summary>
	/// With a pause snapshot, polls once a second, up to 15 times, until the server time differs
	/// from it, then adds the gap to both clocks and the energy timer. Example: a snapshot at
	/// server time T and a reply of T plus 300 s add 300 s.
	/// </summary>
	public IEnumerator UpdatePauseTime()
	{
		if(pauseTime == null)
		{
			ShowOfflineError();
			yield break;
		}

		// limit attempts to 15s
		int attempt = 0;
		while(attempt < 15)
		{
			yield return new WaitForSeconds(1);

			if(pauseTime != serverTime && (serverTime != null && pauseTime != null))
			{
				float diff = (float)(serverTime.Value - pauseTime.Value).TotalSeconds;

				playerManager.pauseTime += diff;
				realtimeSinceStartup += diff;

				SaveManager.Instance.UpdateEnergyTime(diff);
				Debug.LogWarning("Pause Time: " + pauseTime + " Server Time: " + serverTime + " Server Time Elapsed: " + (diff));
				yield break;
			}

			attempt++;
		}

		// Reached after 15 tries without a newer server time.
		ShowOfflineError();
	}

	/// <summary>
	/// With no pause snapshot the box offers only OK; otherwise it offers Retry, which restarts
	/// UpdatePauseTime, and Close.
	/// </summary>
	public void ShowOfflineError(){
		GameObject loadModal = Resources.Load("Prefabs/GUI/CustomMessageBox") as GameObject;
		GameObject modal = viewManager.AddPanel(loadModal, true, true);

		CustomMessageBox msgBox = modal.GetComponent<CustomMessageBox>();

		if(pauseTime == null)
		{
			string warningText =  Singleton<StringsFactory>.Instance.GetString("MSG_NO_SERVER_TIME"); 
			string okButtonText = Singleton<StringsFactory>.Instance.GetString("UI_OK"); 

			msgBox.Init(warningText, okButtonText, null);
		}
		else
		{
			VoidDelegate retry = delegate() {
				StartCoroutine(UpdatePauseTime());
			};

			Hashtable param = new Hashtable();
			param.Add("message", Singleton<StringsFactory>.Instance.GetString("MSG_ONLINE_TIME_UPDATE"));
			param.Add("yesButtonText", Singleton<StringsFactory>.Instance.GetString("UI_RETRY"));
			param.Add("yesPressRoutine", retry);
			param.Add("noButtonText", Singleton<StringsFactory>.Instance.GetString("UI_CLOSE")); 

			msgBox.Init(param);
		}
	}

	public void SetServerTime(DateTime? date)
	{
		serverTime = date;
	}

	/// <summary>
	/// Runs for the object's lifetime and starts a new server time request every second without
	/// waiting for the previous one to finish.
	/// </summary>
	public IEnumerator UpdateServertime() 
	{
		while(true)
		{
			yield return new WaitForSeconds(1);
			StartCoroutine(SaveManager.Instance.GetServerTime(SetServerTime));
		}
	}
}
