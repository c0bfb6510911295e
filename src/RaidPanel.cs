/*
 * Lets the player choose benched heroes for a raid on one mission, twelve to a page, with a
 * running estimate of the raid time. Init stores the parent panel and mission and collects bench
 * members with a parallel list of selection flags. It then wires the buttons and draws the grid,
 * time label and begin state. Tapping a hero toggles its selection, up to
 * Constants.MAX_RAID_MEMBER heroes. Begin passes the selected members to RaidManager. Both close
 * and begin clear the left pane and remove this panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RaidPanel : MonoBehaviour {
  const int GRID_COUNT = 12;

  public GameObject windowBG;
  public UIGrid grid;

  public GameObject prevButton;
  public GameObject nextButton;
  public GameObject closeButton;
  public GameObject beginButton;
  public List<GameObject> gridButtons;
  public UILabel timeLabel;
  public UILabel emptyLabel;
  private MissionsPanel missionsPanel;
  private MissionData mission;

  private int totalPage;
  private int page;
  
  /// <summary>
  /// Number of heroes currently selected. It is checked against Constants.MAX_RAID_MEMBER before a
  /// new selection is allowed.
  /// </summary>
  private int memCount;
  private PartyManager pm;
  private GameManager gm;
  /// <summary>
  /// Pairs each benched hero's index in pm.memberBench with the member. selectStates holds one flag
  /// per pair at the same position.
  /// </summary>
  private List<KeyValuePair<int, PartyMember>> members;
  private List<bool> selectStates;

  public void Init(MissionsPanel parent, MissionData mission) {
    this.missionsPanel = parent;
    this.mission = mission;
    gm = GameManager.Instance;
    pm = gm.partyManager;
    page = 0;
    memCount = 0;
    SetupMembers();
    InitPrevButton();
    InitNextButton();
    InitCloseButton();
    InitBeginButton();
    RefreshGrid();
    RefreshTime();
    RefreshBeginButton();

    if (gm.lansdscape) {
      gm.viewManager.PlaceLeft(windowBG.transform);
    }
  }

  /// <summary>
  /// Only heroes placed on the bench are listed, and every flag starts cleared, matching memCount
  /// being reset to 0 in Init.
  /// </summary>
  public void SetupMembers() {
    members = new List<KeyValuePair<int, PartyMember>>();   
    for (int i = 0; i < pm.memberBench.Count; i++) {
      if (pm.memberBench[i].placement == HeroPlacement.BENCH) {
        members.Add(new KeyValuePair<int, PartyMember>(i, pm.memberBench[i]));
      }
    }   
    selectStates = new List<bool>();
    for (int i = 0; i < members.Count; i++) {
      selectStates.Add(false);
    }
  }

  public void ClearEntries() {
    // Keeps gridButtons[0] as the template and destroys every clone.
    while (gridButtons.Count > 1) {
      NGUITools.Destroy(gridButtons[1].gameObject);
      gridButtons.RemoveAt(1);
    }
    grid.repositionNow = true;
  }

  public void RefreshGrid() {
    ClearEntries();  
    // With no benched heroes the grid is hidden and the empty message shown. The paging code below
    // still runs, with totalPage 0.
    if (members.Count == 0) {
      NGUITools.SetActiveSelf(grid.gameObject, false);
      emptyLabel.text = StringsFactory.Instance.GetString("MSG_NO_HEROES");
    } else {
      NGUITools.SetActiveSelf(emptyLabel.gameObject, false);
    }

    // Ceiling division by 12. For example, 25 heroes give 3 pages, and page 2 starts at 24 with
    // endPos capped at 25, so it shows only entry 24.
    totalPage = members.Count / GRID_COUNT;
    if (members.Count % GRID_COUNT > 0) {
      totalPage++;
    }
    int startPos = GRID_COUNT * page;
    int endPos = startPos + GRID_COUNT;
    if (endPos > members.Count) {
      endPos = members.Count;
    }

    // Build item choices menu as a table
    for (int i = startPos; i < endPos; i++) {
      GameObject buttonObj = gridButtons[0]; 
      // The first slot on a page reuses the template and each later slot is a clone, so a full
      // page has 12 buttons.
      if (i > startPos) {  
        buttonObj = NGUITools.AddChild(grid.gameObject, gridButtons[0].gameObject);
        gridButtons.Add(buttonObj);
      }
      // Icon
      UISprite icon = buttonObj.transform.FindChild("HeroIcon").GetComponent<UISprite>();
      icon.spriteName = members[i].Value.icon;

      // Select mark
      SelectButton(buttonObj, selectStates[i]);

      // Select button listener
      UIEventListener btnEvent = UIEventListener.Get(buttonObj);
      // j holds this entry's index in members and selectStates. The captured buttonObj is the slot
      // this handler belongs to.
      int j = i;
      if (btnEvent) {
        btnEvent.onPress = delegate(GameObject go, bool pressed) {
          if (pressed) { 
            return; 
          } else {
            // A new selection is refused once the limit is reached, but deselecting is always
            // allowed. Flags live in selectStates, so choices survive the page changes that
            // rebuild the buttons.
            if (!selectStates[j] && memCount == Constants.MAX_RAID_MEMBER) {
              return;
            }
            selectStates[j] = !selectStates[j];
            SelectButton(buttonObj, selectStates[j]);
            RefreshTime();
            RefreshBeginButton();
            // memCount is updated after the two refreshes. Neither refresh reads memCount, since
            // both count from selectStates.
            if (selectStates[j]) {
              memCount++;
            } else {
              memCount--;
            }
          }
        };
      }
    }
    grid.repositionNow = true;

    // Page button logic
    prevButton.GetComponent<UIButton>().isEnabled = true;
    nextButton.GetComponent<UIButton>().isEnabled = true;
    if (page == 0) {
      prevButton.GetComponent<UIButton>().isEnabled = false;
    }
    // The >= comparison means that with no heroes (totalPage 0, so last page -1) next is still
    // disabled.
    if (page >= totalPage - 1) {
      nextButton.GetComponent<UIButton>().isEnabled = false;
    }
  }

  /// <summary>
  /// Shows or hides both the darkening overlay and the check mark to match the selected flag.
  /// </summary>
  public void SelectButton(GameObject button, bool selected) {   
    Transform darken = button.transform.Find("SelectDarken");
    NGUITools.SetActiveSelf(darken.gameObject, selected);
    Transform mark = button.transform.Find("SelectMark");
    NGUITools.SetActiveSelf(mark.gameObject, selected);
  }

  public void InitPrevButton() {
    UIEventListener listener = UIEventListener.Get(prevButton);
    if (listener) {
      listener.onPress = delegate(GameObject go, bool pressed) {
        if (pressed) {
          return; 
        } else {
          page--;
          RefreshGrid();
        }
      };
    }
  }

  public void InitNextButton() {
    UIEventListener listener = UIEventListener.Get(nextButton);
    if (listener) {
      listener.onPress = delegate(GameObject go, bool pressed) {
        if (pressed) {
          return; 
        } else {
          page++;
          RefreshGrid();
        }
      };
    }
  }

  public void InitCloseButton() {
    UIEventListener listener = UIEventListener.Get(closeButton);
    if (listener) {
      listener.onPress = delegate(GameObject go, bool pressed) {
        if (pressed) {
          return; 
        } else {
          // Cancelling clears the left pane, removes this panel and reactivates the missions panel
          // passed to Init.
          gm.viewManager.EmptyLeftPane();
          gm.viewManager.RemovePanel(gameObject);
          NGUITools.SetActiveSelf(missionsPanel.gameObject, true);
        }
      };
    }
  }

  public void InitBeginButton() {
    beginButton.GetComponentInChildren<UILabel>().text = StringsFactory.Instance.GetString("UI_BEGIN");
    UIEventListener listener = UIEventListener.Get(beginButton);
    if (listener) {
      listener.onPress = delegate(GameObject go, bool pressed) {
        if (pressed) {
          return; 
        } else {
          // Registers the raid with the selected members before the panel is removed and the
          // missions panel is shown again.
          RaidManager.Instance.AddRaid(mission, GetRaidMembers());

          gm.viewManager.EmptyLeftPane();
          gm.viewManager.RemovePanel(gameObject);
          gm.viewManager.ShowMissionsPanel();
        }
      };
    }
  }

  /// <summary>
  /// Collects the members whose flag is set, in bench order.
  /// </summary>
  public List<PartyMember> GetRaidMembers() {
    List<PartyMember> raidParty = new List<PartyMember>();   
    for (int i = 0; i < selectStates.Count; i++) {
      if (selectStates[i]) {
        raidParty.Add(members[i].Value);
      }
    }   
    return raidParty;
  }

  /// <summary>
  /// Clears the label and returns early when nothing is selected. Otherwise the seconds from
  /// Raid.GetRaidTime are formatted as [days:]hh:mm:ss with zero leading fields dropped. For
  /// example, 3725 gives 01:02:05 and 65 gives 01:05.
  /// </summary>
  public void RefreshTime() {
    timeLabel.text = string.Empty;
    List<PartyMember> raidParty = new List<PartyMember>();   
    for (int i = 0; i < selectStates.Count; i++) {
      if (selectStates[i]) {
        raidParty.Add(members[i].Value);
      }
    }
    if (raidParty.Count == 0) {
      return;
    }    
    float time = Raid.GetRaidTime(mission, raidParty);
    TimeSpan ts = TimeSpan.FromSeconds(time);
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
    timeLabel.text += StringsFactory.Instance.GetString("MSG_TIME_COMPLETE") + ": " + tts;
  }

  /// <summary>
  /// Begin is enabled only while at least one hero is selected.
  /// </summary>
  public void RefreshBeginButton() {
    bool enabled = false;
    for (int i = 0; i < selectStates.Count; i++) {
      if (selectStates[i]) {
        enabled = true;
      }
    }
    beginButton.GetComponent<UIButton>().isEnabled = enabled;
  }
}
