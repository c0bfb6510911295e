/*
 * Shows missions one page at a time with previous, next and close controls, building MissionButton
 * entries from EnemyFactory's mission list. Init works out the page count and fills buttons for
 * the current page from the template at missionButtons[0]. It then enables the paging buttons by
 * position. ShowMission and the page buttons change the page and call Init again. Awake wires all
 * three buttons once and starts with prev and next hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionsPanel : MonoBehaviour {
  /// <summary>
  /// Missions per page. At 1, a page number equals a mission index, which lets ShowMission take a
  /// mission index as its page.
  /// </summary>
  const int ITEM_SELECT_NUM = 1;
  public List<MissionButton> missionButtons;
  public GameObject prevButton;
  public GameObject nextButton;
  public UITable buttonsTable;
  public GameObject closeButton;
  private EnemyFactory enemyFactory = null;
  private int totalPage = 0;
  private int page = 0;

  private void Awake() {
    InitPrevButton();  
    InitNextButton();
    InitCloseButton();
    NGUITools.SetActiveSelf(prevButton, false);
    NGUITools.SetActiveSelf(nextButton, false);
  }

  /// <summary>
  /// Re-fetches the factory and returns to the first page, so the next Init rebuilds from page 0.
  /// </summary>
  public void Reset() {
    enemyFactory = Singleton<EnemyFactory>.Instance;
    page = 0;
  }

  public void Init() {
    if (enemyFactory == null) {
      enemyFactory = Singleton<EnemyFactory>.Instance;
    }
    ClearEntries();
    // Ceiling division. With 5 missions and 1 per page, totalPage is 5; with no missions it stays
    // 0.
    totalPage = enemyFactory.missions.Count / ITEM_SELECT_NUM;
    if (enemyFactory.missions.Count % ITEM_SELECT_NUM > 0) {
      totalPage++;
    }
    // Page 2 covers missions from index 2 up to but not including 3. endPos is capped at the list
    // size for a short final page.
    int startPos = ITEM_SELECT_NUM * page;
    int endPos = startPos + ITEM_SELECT_NUM;
    if (endPos > enemyFactory.missions.Count) {
      endPos = enemyFactory.missions.Count;
    }
    // Build item choices menu as a table
    int i = 0;
    for (int x = startPos; x < endPos; x++, i++) {
      // The first slot reuses the template button. Further slots are cloned into the table, which
      // only happens when ITEM_SELECT_NUM is above 1.
      if (i == 0) {
        missionButtons[i].Init(enemyFactory.missions[x], this);
      } else {
        GameObject btn = NGUITools.AddChild(buttonsTable.gameObject,
                                            missionButtons[0].gameObject);
        btn.GetComponent<MissionButton>().Init(enemyFactory.missions[x], this);
        missionButtons.Add(btn.GetComponent<MissionButton>());
      }
    }
    buttonsTable.repositionNow = true;

    // Page button logic
    prevButton.GetComponent<UIButton>().isEnabled = true;
    nextButton.GetComponent<UIButton>().isEnabled = true;
    // Both page buttons start enabled. Prev is then switched off on page 0 and next on page
    // totalPage - 1.
    if (page == 0) {
      prevButton.GetComponent<UIButton>().isEnabled = false;
    }
    if (page == totalPage - 1) {
      nextButton.GetComponent<UIButton>().isEnabled = false;
    }

    FuseHelper.Instance.PreloadAd("YOUR_AD_ZONE_ID");
  }

  public void ShowMission(int page) {
    this.page = page;
    Init();
  }

  public void ClearEntries() {
    while (missionButtons.Count > 1) {
      Destroy(missionButtons[1].gameObject);
      missionButtons.RemoveAt(1);
    }
    buttonsTable.repositionNow = true;
  }

  public void InitPrevButton() {
    UIEventListener listener = UIEventListener.Get(prevButton);
    if (listener) {
      // Acts on release only, stepping back one page and rebuilding through Init.
      listener.onPress = delegate(GameObject go, bool pressed) {
        if (pressed) {
          return; 
        } else {
          page--;
          Init();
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
          Init();
        }
      };
    }
  }

  public void InitCloseButton() {
    UIEventListener listener = UIEventListener.Get(closeButton);
    if (listener) {
      // On release, shows the missions panel through the view manager and deactivates this one.
      listener.onPress = delegate(GameObject go, bool pressed) {
        if (pressed) {
          return; 
        } else {
          GameManager.Instance.viewManager.ShowMissionsPanel();
          NGUITools.SetActiveSelf(gameObject, false);
        }
      };
    }
  }
}
