/*
 * Builds a scrollable list of mission entries from EnemyFactory's mission list and greys, locks or
 * marks each entry by its cooldown, lock and raid state. Each frame it also rewrites the raid
 * countdown under each mission's name. Init clears old rows, clones the first template entry for
 * every further mission, and wires each thumbnail click. A click either ends a raid whose timer is
 * gone or opens MissionsPanel on that mission. Init then enables Update. ClearEntries runs first
 * so that entries and titleLabels stay aligned with the mission indices that Update and
 * DisplayRaidTime use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MissionSelectPanel : MonoBehaviour {
  public UIScrollView scrollview;
  public UIGrid grid;
  public List<Transform> entries;
  public List<UILabel> titleLabels;
  public MissionsPanel missionPanel;
  /// <summary>
  /// Gates Update. It is false while rows are being rebuilt, so DisplayRaidTime does not index
  /// titleLabels before they match the mission list again.
  /// </summary>
  private bool canUpdate = false;

  public void Init() {
    ClearEntries();
    List<MissionData> missionList = EnemyFactory.Instance.missions;
    for (int i = 0; i < missionList.Count; i++) {
      // Entry 0 is the scene's template row and is reused for the first mission. Every later
      // mission gets a clone of it added under the grid.
      Transform entryObj = entries[0];
      if (i > 0) {
        GameObject entryObjInit = NGUITools.AddChild(grid.gameObject, entryObj.gameObject);
        entries.Add(entryObjInit.transform);
        entryObj = entryObjInit.transform;
      }
      // Greys the entry when the mission is cooling down, locked or has a raid. The info box and
      // name take this grey only for some of those states, as the following lines choose.
      Color color = (missionList[i].cooldownTimer != null || missionList[i].locked || missionList[i].hasRaid)
                     ? new Color(0.43f,0.43f,0.43f) : Color.white;
      NGUITools.SetActiveSelf(entryObj.FindChild("LockSprite").gameObject, missionList[i].locked);
      entryObj.FindChild("Clock").gameObject.SetActive(missionList[i].cooldownTimer != null);
      UISprite infoBox = entryObj.FindChild("InfoBox").GetComponent<UISprite>();
      infoBox.color = (missionList[i].locked || missionList[i].hasRaid) ? color : Color.white;
      UILabel nameLabel = entryObj.FindChild("Name").GetComponent<UILabel>();
      nameLabel.text = missionList[i].name;
      nameLabel.color = missionList[i].locked ? color : Color.white;
      // The template's own name label is expected to be at titleLabels[0], so only cloned rows add
      // theirs. This keeps titleLabels[i] paired with mission i.
      if (i > 0) {
        titleLabels.Add(nameLabel);
      }
      UISprite thumbnail = entryObj.FindChild("BGIcon").GetComponent<UISprite>();
      string spriteName = IconSpriteManager.Instance.GetSprite(missionList[i].id);
      if (!string.IsNullOrEmpty(spriteName)) {
        thumbnail.spriteName = spriteName;
      }
      thumbnail.color = color;
      // Copy of i for the closure. Capturing the loop variable itself would make every handler see
      // the final value of i.
      int j = i;
      UIButton thumb = thumbnail.GetComponent<UIButton>();
      thumb.isEnabled = !missionList[i].locked;
      thumb.defaultColor = color;
      thumb.hover = color;
      thumb.pressed = color;
      UIEventListener thumbEvent = UIEventListener.Get(thumbnail.gameObject);
      if (thumbEvent) {
        thumbEvent.onClick = delegate(GameObject go) {
          // Clicks do nothing while a raid timer is running. A raid with no timer left is ended.
          // Otherwise the missions panel opens on page j, which equals the mission index because
          // MissionsPanel shows one mission per page.
          if (missionList[j].raidTimer != null) {
            return;
          }
          if (missionList[j].hasRaid) {
            RaidManager.Instance.EndRaid(missionList[j].id);
          } else {
            GameManager.Instance.viewManager.HideMissionsPanel();
            NGUITools.SetActiveSelf(missionPanel.gameObject, true);
            missionPanel.ShowMission(j);
          }
        };
      }

      // Connectors are cleared on the last entry and set back to white on all others. This way a
      // reused template row never keeps a state from an earlier build.
      if (i == missionList.Count - 1) {
        entryObj.FindChild("Connector1").GetComponent<UISprite>().color = Color.clear;
        entryObj.FindChild("Connector2").GetComponent<UISprite>().color = Color.clear;
      } else {
        entryObj.FindChild("Connector1").GetComponent<UISprite>().color = Color.white;
        entryObj.FindChild("Connector2").GetComponent<UISprite>().color = Color.white;        
      }
    }
    grid.Reposition();
    scrollview.ResetPosition();
    canUpdate = true;
  }

  void Update() {
    if (!canUpdate) {
      return;
    }
    // Reads the live mission list every frame, and only missions with a raid get their label
    // rewritten.
    for (int i = 0; i < EnemyFactory.Instance.missions.Count; i++) {
      if (EnemyFactory.Instance.missions[i].hasRaid) {
        DisplayRaidTime(i);
      }
    }
  }

  public void DisplayRaidTime(int index) {
    MissionData mission = EnemyFactory.Instance.missions[index];
    // Resets the label to the plain name first, so each frame's suffix replaces the previous one
    // instead of piling onto it.
    titleLabels[index].text = mission.name;
    if (mission.raidTimer == null) {
      titleLabels[index].text += "\n" + StringsFactory.Instance.GetString("MSG_RAID_COMPLETE");
      return;
    } 
    // Formats the remaining time as [days:]hh:mm:ss and drops leading fields that are zero. For
    // example, 65 s gives 01:05, 3725 s gives 01:02:05 and 90061 s gives 1:01:01:01.
    TimeSpan ts = TimeSpan.FromSeconds(mission.raidTimer.GetRemainingTime());
    string tts = string.Empty;
    if (ts.Days > 0) {
      tts += ts.Days.ToString();
    }
    if (ts.Hours > 0 || tts.Length > 0) {
      if (tts.Length > 0) {
        tts += ":";
      }
      tts += ts.Hours.ToString("D2");
    }
    if (tts.Length > 0) {
      tts += ":";
    }
    tts = tts + ts.Minutes.ToString("D2") + ":" + ts.Seconds.ToString("D2");
    titleLabels[index].text += "\n" + StringsFactory.Instance.GetString("MSG_RAID_PROGRESS") + ": " 
                    + tts;
  }

  public void ClearEntries() {
    canUpdate = false;
    // Keeps the template row at index 0 and removes every clone together with its label, leaving
    // one element in each list.
    while (entries.Count > 1) {
      NGUITools.Destroy(entries[1].gameObject);
      entries.RemoveAt(1);
      titleLabels.RemoveAt(1);
    }
    grid.Reposition();
    scrollview.ResetPosition();
  }
}
