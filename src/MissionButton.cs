/*
 * Fills one mission card from its MissionData: name, description, energy cost, up to eight reward
 * icons with press-and-hold tooltips, and a Begin and a Raid button. Both buttons check inventory
 * overflow and then energy, and show a message box on failure. Begin then clears the panels, loads
 * the mission, starts it and spends the energy, while Raid opens a raid panel. Each frame, Update
 * refreshes the raid countdown and, for a mission that is neither locked nor raiding, the cooldown
 * label and Begin state.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MissionButton : MonoBehaviour
{
	private const int REWARD_ICON_NUM = 8;
	public UIGrid rewardsGrid;
	public List<GameObject> rewardEntries;
	public UIButton button;
	public UIButton raidButton;
	public UISprite raidLockSprite;
	public UILabel missionName;
	public UILabel missionDesc;
	public UILabel cooldownLabel;
	public UISprite thumbnail;
	public UISprite lockSprite;
	public UILabel rewardsValue;
	public UILabel energy;
	public GameObject tooltipPrefab;
	public UILabel raidTimer;

	private GameManager gm;

	private MissionData mission;
	private Tooltip rewardTooltip;

	/// <summary>
	/// Set by UpdateLockState: true while the mission has a cooldown timer.
	/// </summary>
	private bool locked = false;

	public void Init(MissionData mission, MissionsPanel parent)
	{
		gm = Singleton<GameManager>.Instance;

		this.mission = mission;

		missionName.text = this.mission.name;
		missionDesc.text = mission.description;
		energy.text = mission.energyReq.ToString();

		PopulateRewards();

		//icon
		string sprite = Singleton<IconSpriteManager>.Instance.GetSprite(mission.id);
		if (!string.IsNullOrEmpty(sprite))
			this.thumbnail.spriteName = sprite;

		//btn
		// Cooldown first: InitBeginButton then keeps Begin off for a locked or raiding mission.
		UpdateLockState();
		button.GetComponentInChildren<UILabel>().text = Singleton<StringsFactory>.Instance.GetString("UI_BEGIN");
		InitBeginButton(parent);
		InitRaidButton(parent);

		int counter = 0;
		string rewardText = string.Empty;
		// Builds text of the form "key x value, key x value"; a resource with no _NAME string
		// falls back to its key.
		foreach (KeyValuePair<string, float> reward in mission.resources)
		{
			string rewardName = Singleton<StringsFactory>.Instance.GetString(reward.Key + "_NAME");
			rewardName = string.IsNullOrEmpty (rewardName) ? reward.Key : rewardName;

			rewardText += rewardName + " x " + reward.Value.ToString();
			counter++;

			// Counting the entries keeps the separator off the last one.
			if (counter < mission.resources.Count)
				rewardText += ", ";
		}
		rewardsValue.text = rewardText;
	}


	public void InitRaidButton(MissionsPanel parent)
	{
		UIEventListener listener = UIEventListener.Get(raidButton.gameObject);
		if (listener!=null)
		{
			listener.onClick = delegate(GameObject go) 
			{
				PlayerManager pm = gm.playerManager;

				// Inventory is checked before energy, so when both fail only the inventory message
				// shows. Its OK handler reopens the missions panel and opens the item panel when
				// none exists or the right popup panel is closed.
				if (pm.items.Count > pm.invSlot)
				{
					ShowErrorMessage(Singleton<StringsFactory>.Instance.GetString("MSG_INVENTORY_EXCESS"), delegate() 
					{
						gm.viewManager.EmptyLeftPane();
						NGUITools.SetActiveSelf(parent.gameObject, false);
						gm.viewManager.ShowMissionsPanel();

						ItemPanel itemPanelObj = FindObjectOfType<ItemPanel>();

						if (itemPanelObj == null || (itemPanelObj != null && !(gm.viewManager.rightPopupPanel.open)))
						{
							gm.viewManager.ShowItemPanel();
						}

					});

					return;
				}
				else if (pm.GetResourceCount("Energy") < mission.energyReq)
				{
					ShowErrorMessage(Singleton<StringsFactory>.Instance.GetString("MSG_NO_ENERGY"), delegate() 
					{
						gm.viewManager.EmptyLeftPane();
						NGUITools.SetActiveSelf(parent.gameObject, false);
						gm.viewManager.ShowMissionsPanel();
					});

					return;
				}

				ShowRaidPanel(parent);
			};
		}

		// Raid is offered only for a mission that allows raids and has none running; otherwise the
		// lock sprite shows.
		bool enabled = mission.canRaid && !mission.hasRaid;

		raidButton.isEnabled = enabled;
		NGUITools.SetActiveSelf(raidLockSprite.gameObject, !enabled);
	}

	public void ShowRaidPanel(MissionsPanel parent)
	{
		GameObject prefab = Resources.Load("Prefabs/GUI/RaidPanel") as GameObject;
		// The raid panel receives the missions panel as its parent before that panel is hidden.
		GameObject panelObj = gm.viewManager.AddPanel(prefab, false, true);
		RaidPanel raidPanel = panelObj.GetComponent<RaidPanel>();
		raidPanel.Init(parent, mission);

		NGUITools.SetActiveSelf(parent.gameObject, false);
	}

	public void InitBeginButton(MissionsPanel parent)
	{
		UIEventListener listener = UIEventListener.Get(button.gameObject);
		if (listener!=null)
		{
			listener.onClick = delegate(GameObject go) 
			{
				PlayerManager pm = gm.playerManager;

				if (pm.items.Count > pm.invSlot)
				{
					ShowErrorMessage(Singleton<StringsFactory>.Instance.GetString("MSG_INVENTORY_EXCESS"), delegate() 
					{
						gm.viewManager.EmptyLeftPane();
						NGUITools.SetActiveSelf(parent.gameObject, false);
						gm.viewManager.ShowMissionsPanel();

						ItemPanel itemPanelObj = FindObjectOfType<ItemPanel>();

						if (itemPanelObj == null || (itemPanelObj != null && !(gm.viewManager.rightPopupPanel.open)))
						{
							gm.viewManager.ShowItemPanel();
						}

					});

					return;
				}
				else if (pm.GetResourceCount("Energy") < mission.energyReq)
				{
					ShowErrorMessage(Singleton<StringsFactory>.Instance.GetString("MSG_NO_ENERGY"), delegate() 
					{
						gm.viewManager.EmptyLeftPane();
						NGUITools.SetActiveSelf(parent.gameObject, false);
						gm.viewManager.ShowMissionsPanel();
					});

					return;
				}

				// Panels are removed and the location bar is set up from the fresh Mission before
				// StartMission runs; energy is spent afterwards, only once both checks have
				// passed.
				gm.viewManager.RemovePanels();

				gm.currentMission = Singleton<EnemyFactory>.Instance.GetMission(mission.id);
				gm.viewManager.locationBar.Init(gm.currentMission);
				gm.StartMission(false);
				gm.playerManager.UseResource("Energy", mission.energyReq);

				NGUITools.SetActiveSelf(parent.gameObject, false);
			};

			// Begin is disabled, with its lock sprite shown, for a locked mission or for one with
			// a raid running.
			bool enabled = !mission.locked && !mission.hasRaid;

			button.isEnabled = enabled;
			NGUITools.SetActiveSelf(lockSprite.gameObject, !enabled);
		}
	}

	public void PopulateRewards()
	{
		//clear entries
		ClearRewardEntries();

		List<KeyValuePair<string, bool>> rewards = new List<KeyValuePair<string, bool>>();

		int rewardCount = 0;

		//add resources
		foreach (KeyValuePair<string, float> resource in mission.resources)
		{
			// Resources fill the eight icon slots first and loots take what is left; the bool
			// records the kind and later picks the chance sprite.
			if (rewardCount == REWARD_ICON_NUM)
				break;

            rewards.Add(new KeyValuePair<string, bool>(resource.Key, true));
			rewardCount++;
		}
			
		//add loots
		foreach (string loot in mission.loots)
		{
			if (rewardCount == REWARD_ICON_NUM)
				break;

            rewards.Add(new KeyValuePair<string, bool>(loot, false));
			rewardCount++;
		}

		for (int i = 0; i < rewards.Count; i++)
		{
            KeyValuePair<string, bool> reward = rewards[i];

			// Entry 0 is the template that ClearRewardEntries keeps; later rewards clone it under
			// the grid and are tracked for the next clear.
			GameObject spriteEntry = rewardEntries[0];

			if (i > 0)
			{
				spriteEntry = NGUITools.AddChild(rewardsGrid.gameObject, spriteEntry.gameObject);
				rewardEntries.Add(spriteEntry);
			}

			string iconSprite = string.Empty;
			List<string> texts = new List<string>();

			// A key that ItemFactory does not know is treated as a resource, and its icon and
			// texts are looked up by key.
			InventoryItem item = Singleton<ItemFactory>.Instance.GetItem(reward.Key);

			//if resource
			if (item == null)
			{
				iconSprite = Singleton<IconSpriteManager>.Instance.GetSprite(reward.Key);
				texts.Add(Singleton<StringsFactory>.Instance.GetString(reward.Key + "_NAME"));
				texts.Add(Singleton<StringsFactory>.Instance.GetString(reward.Key + "_DESC"));
			}
			else //if item
			{
				iconSprite = item.spriteName;
				texts.Add(item.name);
				texts.Add(item.description);
			}

			//remove old icon
			Transform iconTransform = spriteEntry.transform.Find("Icon");
			// A reused or cloned entry may already carry an Icon child, which is removed before
			// the new one is added.
			if (iconTransform != null)
				NGUITools.Destroy(iconTransform.gameObject);

			GameObject icon = Singleton<ItemFactory>.Instance.AddIcon(iconSprite, spriteEntry, 0.55f, 0.55f);
			icon.name = "Icon";

			UISprite chanceSprite = spriteEntry.transform.FindChild("Chance").GetComponent<UISprite>();
            // Resources get the check icon and loots get the dice icon.
            chanceSprite.spriteName = reward.Value ? "bonus check icon" : "dice icon";

			AddTooltipEvent(spriteEntry, texts);
		}

		rewardsGrid.Reposition();
	}

	public void AddTooltipEvent(GameObject spriteEntry, List<string> texts)
	{
		UIEventListener listener = UIEventListener.Get(spriteEntry);
		if (listener!=null)
		{
			listener.onPress = delegate(GameObject go, bool pressed) 
			{
				//pressed
				if (pressed)
				{
					// Only one reward tooltip exists at a time: a new press removes the previous
					// one, and a release removes the current one.
					if (rewardTooltip != null)
						gm.viewManager.RemovePanel(rewardTooltip.gameObject);
		
					GameObject obj = gm.viewManager.AddPanel(tooltipPrefab, false, false);

					Tooltip tooltip = obj.GetComponent<Tooltip>();
					tooltip.Init(spriteEntry.transform.position, texts);
					rewardTooltip = tooltip;
				}
				else //released
				{
					if (rewardTooltip != null)
						gm.viewManager.RemovePanel(rewardTooltip.gameObject);
				}
			};
		}
	}

	public void ClearRewardEntries()
	{
		// Removes entries from the end until only the template at index 0 is left; an empty list
		// is left as is.
		while (rewardEntries.Count > 1)
		{
			GameObject obj = rewardEntries[rewardEntries.Count - 1];
			rewardEntries.RemoveAt(rewardEntries.Count - 1);

			NGUITools.Destroy(obj);
		}
	}

	void Update()
	{
		UpdateRaidTimer();
		// The cooldown counts down on the card of a mission that Begin may start.
		if (!mission.locked && !mission.hasRaid)
			UpdateLockState();
	}

    public void UpdateRaidTimer()
    {
        if (mission.raidTimer == null)
        {
            // With no raid running, the label is left empty.
            raidTimer.text = string.Empty;
        }
        else
        {
            TimeSpan time = TimeSpan.FromSeconds(mission.raidTimer.GetRemainingTime());
            string timeStr = string.Empty;
            // Formats the remaining time as [d:]hh:mm:ss and drops the day and hour parts while
            // they are zero; for example, 3725 s gives 01:02:05 and 90 s gives 01:30.
            if (time.Days > 0)
            {
                timeStr += time.Days.ToString();
            }

            if (time.Hours > 0 || timeStr.Length > 0)
            {
                if (timeStr.Length > 0)
                    timeStr += ":";
                timeStr += time.Hours.ToString("D2");
            }
            if (timeStr.Length > 0)
                timeStr += ":";

            timeStr += time.Minutes.ToString("D2") + ":" + time.Seconds.ToString("D2");

            raidTimer.text = Singleton<StringsFactory>.Instance.GetString("MSG_RAID_PROGRESS") + ": " + timeStr;
        }
    }

	public void UpdateLockState()
	{
        // Any cooldown timer locks the card, and its absence unlocks it.
        locked = !(mission.cooldownTimer == null);
		if (locked)
		{
			LockMission();
		}
		else
		{
			UnlockMission();
		}
	}

	public void UnlockMission()
	{
		NGUITools.SetActiveSelf(this.lockSprite.gameObject, false);
		button.GetComponentInChildren<UILabel>().text = Singleton<StringsFactory>.Instance.GetString("UI_BEGIN");
		button.isEnabled = true;
		// Shows the full cooldown length in words. For example, 5400 s gives 1 plus the UI_HOUR
		// string and 30 plus the UI_MINUTES string. Seconds are never shown, so a cooldown under a
		// minute gives an empty time.
		TimeSpan time = TimeSpan.FromSeconds(mission.cooldownTime);
		string timeStr = string.Empty;
		if (time.Days > 0)
		{
			string day = (time.Days > 1) ? "UI_DAYS" : "UI_DAY";
			timeStr = time.Days.ToString() + " " + Singleton<StringsFactory>.Instance.GetString(day);
		}

		if (time.Hours > 0)
		{
			string hour = (time.Hours > 1) ? "UI_HOURS" : "UI_HOUR";
			if (timeStr.Length > 0)
				timeStr += " ";
			timeStr += time.Hours.ToString() + " " + Singleton<StringsFactory>.Instance.GetString(hour);
		}

		if (time.Minutes > 0)
		{
			string minutes = (time.Minutes > 1) ? "UI_MINUTES" : "UI_MINUTE";
			if (timeStr.Length > 0)
				timeStr += " ";
			timeStr += time.Minutes.ToString() + " " + Singleton<StringsFactory>.Instance.GetString(minutes);
		}

		cooldownLabel.text = Singleton<StringsFactory>.Instance.GetString("UI_COOLDOWN") + ": " + timeStr;
	}

	public void LockMission()
	{
		NGUITools.SetActiveSelf(this.lockSprite.gameObject, true);
		button.GetComponentInChildren<UILabel>().text = string.Empty;
		button.isEnabled = false;

        // Uses the same [d:]hh:mm:ss format as UpdateRaidTimer, here for the cooldown's remaining
        // time.
        TimeSpan time = TimeSpan.FromSeconds(mission.cooldownTimer.GetRemainingTime());
        string timeStr = string.Empty;
        if (time.Days > 0)
        {
            timeStr += time.Days.ToString();
        }

        if (time.Hours > 0 || timeStr.Length > 0)
        {
            if (timeStr.Length > 0)
                timeStr += ":";
            timeStr += time.Hours.ToString("D2");
        }
        if (timeStr.Length > 0)
            timeStr += ":";

        timeStr += time.Minutes.ToString("D2") + ":" + time.Seconds.ToString("D2");

		cooldownLabel.text = timeStr + " " + Singleton<StringsFactory>.Instance.GetString("MSG_COOLDOWN");
	}

	public void ShowErrorMessage(string message, VoidDelegate postRoutine)
	{
		GameObject prefab = Resources.Load("Prefabs/GUI/CustomMessageBox") as GameObject;
		GameObject obj = Singleton<GameManager>.Instance.viewManager.AddPanel(prefab, false, true);
		CustomMessageBox panel = obj.GetComponent<CustomMessageBox>();
		// The message box is placed in the left pane, and the missions panel is hidden after the
		// box is added.
		panel.PlaceLeft();
		panel.Init(message, Singleton<StringsFactory>.Instance.GetString("UI_OK"), postRoutine, false);

		Singleton<GameManager>.Instance.viewManager.HideMissionsPanel();
	}
}
