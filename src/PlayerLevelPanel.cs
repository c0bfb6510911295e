/*
 * Fills a level-up window that compares the previous level with the current one for level, energy,
 * tap and HP. It also shows the experience still needed and runs a routine supplied by the caller
 * once the player confirms.
 */
using UnityEngine;

public class PlayerLevelPanel : MonoBehaviour {
  public UIWidget windowBG;
  public UILabel titleLabel;
  public UILabel levelLabel;
  public UILabel levelValue;
  public UILabel energyLabel;
  public UILabel energyValue;
  public UILabel tapLabel;
  public UILabel tapValue;
  public UILabel hpLabel;
  public UILabel hpValue;
  public UILabel nextExp;
  public GameObject confirmButton;

  public void Init(VoidDelegate postRoutine) {
    PlayerManager pm = GameManager.Instance.playerManager;
    titleLabel.text = StringsFactory.Instance.GetString("UI_LEVEL_UP");
    levelLabel.text = StringsFactory.Instance.GetString("UI_LEVEL");
    // Expects pm.level to be already raised. At level 5 this reads 4 → 5, and the energy, tap and
    // HP rows compare MathUtil's values for 4 and 5 the same way.
    levelValue.text = (pm.level - 1).ToString() + " → " + pm.level.ToString();
    energyLabel.text = StringsFactory.Instance.GetString("UI_ENERGY");
    energyValue.text = MathUtil.GetPlayerEnergy(pm.level - 1).ToString() + " → " +
                       MathUtil.GetPlayerEnergy(pm.level).ToString();
    tapLabel.text = StringsFactory.Instance.GetString("UI_TAP");
    tapValue.text = MathUtil.GetPlayerTap(pm.level - 1).ToString() + " → " +
                       MathUtil.GetPlayerTap(pm.level).ToString();
    hpLabel.text = StringsFactory.Instance.GetString("UI_HP");
    hpValue.text = MathUtil.GetPlayerHp(pm.level - 1).ToString() + " → " +
                       MathUtil.GetPlayerHp(pm.level).ToString();    
    // Experience still needed is the requirement for the current level minus levelExp. For
    // example, 500 required with 320 held shows 180.
    nextExp.text = StringsFactory.Instance.GetString("UI_NEXT_LEVEL") + ": " + (MathUtil.GetPlayerExpReq(pm.level) - pm.levelExp).ToString();

    confirmButton.transform.Find("Label").GetComponent<UILabel>().text = StringsFactory.Instance.GetString("UI_OK");
    // The confirm handler acts on release only.
    UIEventListener listener = UIEventListener.Get(confirmButton);
    if (listener) {
      listener.onPress = delegate(GameObject go, bool pressed) {
        if (pressed) {
          return; 
        } else {
          // Removal of the panel is requested before postRoutine is invoked.
          GameManager.Instance.viewManager.RemovePanel(gameObject);
          postRoutine.Invoke();
        }
      };
    }
  }
}
