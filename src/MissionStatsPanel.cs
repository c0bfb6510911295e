/*
 * Shows the current mission's running totals from PlayerManager in a stats window with a localised
 * close button. The totals are boost experience gained and spent, gold, taps, DPS, damage, monster
 * and boss kills, and hero boosts. Start fills the labels, wires the close button and registers
 * the panel as the view manager's missionStats. In landscape, the window is instead docked to the
 * right, drawn in front of the right popup panel, and shown without its close button.
 */
using UnityEngine;

public class MissionStatsPanel : MonoBehaviour {
  public UISprite windowBG;
  public UILabel missionLabel;
  public UILabel boostExpLabel;
  public UILabel boostExpValue;
  public UILabel boostExpSpentLabel;
  public UILabel boostExpSpentValue;
  public UILabel goldLabel;
  public UILabel goldValue;
  public UILabel tapLabel;
  public UILabel tapValue;
  public UILabel dpsLabel;
  public UILabel dpsValue;
  public UILabel damageLabel;
  public UILabel damageValue;
  public UILabel mKillLabel;
  public UILabel mKillValue;
  public UILabel bKillLabel;
  public UILabel bKillValue;
  public UILabel heroBoostLabel;
  public UILabel heroBoostValue;
  public GameObject closeButton;

  private void Start() {
    UpdateStats();
    InitCloseButton();
    // Stored on the view manager, so the panel can be reached through it later, for example to
    // call UpdateStats again.
    GameManager.Instance.viewManager.missionStats = this;

    // Dock to right if landscape
    if (GameManager.Instance.lansdscape) {
      GameManager.Instance.viewManager.PlaceRight(windowBG.transform);
      NGUITools.SetActiveSelf(closeButton, false);
      // Raises the window relative to the right popup panel so that it shows in front of that
      // panel while docked.
      ViewManager.BringToFront(windowBG.gameObject,
                     GameManager.Instance.viewManager.rightPopupPanel.gameObject, 1);
    }
  }

  /// <summary>
  /// Rewrites every label from PlayerManager's mission counters and can be called again to refresh
  /// them. Large amounts go through MathUtil.GetNumericString, while tap, kill and hero-boost
  /// counts use plain ToString. GameManager.currentMission must be set, because its name is read
  /// first.
  /// </summary>
  public void UpdateStats() {
    PlayerManager pm = GameManager.Instance.playerManager;
    missionLabel.text = GameManager.Instance.currentMission.name;
    boostExpLabel.text = StringsFactory.Instance.GetString("UI_BOOST_EXP") + ": ";
    boostExpValue.text = MathUtil.GetNumericString(pm.missionBoost);
    boostExpSpentLabel.text = StringsFactory.Instance.GetString("UI_BOOST_SPENT") + ": ";
    boostExpSpentValue.text = MathUtil.GetNumericString(pm.missionBoostSpent);
    goldLabel.text = StringsFactory.Instance.GetString("UI_GOLD") + ": ";
    goldValue.text = MathUtil.GetNumericString(pm.missionGold);
    tapLabel.text = StringsFactory.Instance.GetString("UI_TAP") + ": ";
    tapValue.text = pm.missionTap.ToString();
    dpsLabel.text = StringsFactory.Instance.GetString("UI_DPS") + ": ";
    dpsValue.text = MathUtil.GetNumericString(pm.missionDps);
    damageLabel.text = StringsFactory.Instance.GetString("UI_DAMAGE") + ": ";
    damageValue.text = MathUtil.GetNumericString(pm.missionDamage);
    mKillLabel.text = StringsFactory.Instance.GetString("UI_MKILL") + ": ";
    mKillValue.text = pm.missionMonsterKill.ToString();
    bKillLabel.text = StringsFactory.Instance.GetString("UI_BKILL") + ": ";
    bKillValue.text = pm.missionBossKill.ToString();
    heroBoostLabel.text = StringsFactory.Instance.GetString("UI_HERO_BOOST") + ": ";
    heroBoostValue.text = pm.missionHeroBoost.ToString();
  }

  public void InitCloseButton() {
    closeButton.GetComponentInChildren<UILabel>().text 
                  = StringsFactory.Instance.GetString("UI_CLOSE");
    UIEventListener closeEvent = UIEventListener.Get(closeButton);
    if (closeEvent) {
      // Closing re-enables the view manager's statButton1 and removes this panel through the view
      // manager.
      closeEvent.onClick = delegate (GameObject go) {
  GameManager.Instance.viewManager.statButton1.GetComponent<UIButton>().isEnabled = true;
  GameManager.Instance.viewManager.RemovePanel(gameObject); };
    }
  }
}
