/*
 * Offers a prayer that trades gold for an IAP skill. Start wires the pray and close buttons and
 * places the window on the right in landscape, where the close button is hidden. It then fills in
 * the cost, the description and the blessing list. Pressing pray checks the player's gold; if
 * there is not enough, ShowErrorMessage replaces this panel with a message box whose OK reopens
 * the skill panel.
 */
using UnityEngine;

public class GoldSkillPanel : MonoBehaviour {
	public UIWidget windowBG;
	public GameObject prayButton;
	public GameObject closeButton;
	public UILabel costLabel;
	public UILabel descLabel;
	public UILabel blessingsLabel;

	private GameManager gm;

	private void Start () {
		this.gm = Singleton<GameManager>.Instance;

		this.InitPrayButton();
		this.InitCloseButton();

		if(this.gm.lansdscape) {
			this.gm.viewManager.PlaceRight(this.windowBG.transform);
			NGUITools.SetActiveSelf(this.closeButton, false);
		}

		// The shown cost matches the 20 gold that the pray handler checks and spends, so both must
		// change together.
		this.costLabel.text = "20";
		this.descLabel.text = Singleton<StringsFactory>.Instance.GetString("UI_CALL_GODS");
		this.blessingsLabel.text = Singleton<StringsFactory>.Instance.GetString("UI_ACTIVE_BLESSINGS") + ":\n\n";
		this.blessingsLabel.text += Singleton<StringsFactory>.Instance.GetString("IAP_SKILL_3XBOOST_NAME") + "\n";
		this.blessingsLabel.text += Singleton<StringsFactory>.Instance.GetString("IAP_SKILL_3XGOLD_NAME") + "\n";
		this.blessingsLabel.text += Singleton<StringsFactory>.Instance.GetString("IAP_SKILL_MONSTER_DEDUCT_NAME") + "\n";
	}

	public void InitPrayButton () {
		UILabel label = this.prayButton.GetComponentInChildren<UILabel>();
		label.text = Singleton<StringsFactory>.Instance.GetString("UI_PRAY");

		UIEventListener el = UIEventListener.Get(this.prayButton);
        if (el) {
            el.onPress = (GameObject go, bool pressed) => {
                if (!pressed) {
                    // Disabled before the gold check so a second release cannot pay twice. On
                    // success it stays disabled, which matches the rule at the end of
                    // InitPrayButton.
                    this.prayButton.GetComponent<UIButton>().isEnabled = false;

                    if(this.gm.playerManager.GetResourceCount("Gold") >= 20f) {
                        this.gm.playerManager.UseResource("Gold", 20f);
                        this.gm.playerManager.GetIAPSkill();
                    }
                    else {
                        this.ShowErrorMessage(Singleton<StringsFactory>.Instance.GetString("MSG_NO_GOLD"));
                    }
                }
            };
        }

		// Pray is available only while the player holds no IAP skill.
		this.prayButton.GetComponent<UIButton>().isEnabled = this.gm.playerManager.iapSkill == null;
	}

	public void InitCloseButton () {
		UILabel label = this.closeButton.GetComponentInChildren<UILabel>();
		label.text = Singleton<StringsFactory>.Instance.GetString("UI_CLOSE");

		UIEventListener el = UIEventListener.Get(this.closeButton);
        if (el) {
            el.onPress = (GameObject go, bool pressed) => {
                if (!pressed) {
                    this.gm.viewManager.RemovePanel(this.gameObject);
                }
            };
        }
	}

	public void ShowErrorMessage (string message) {
		GameObject prefab = Resources.Load("Prefabs/GUI/CustomMessageBox") as GameObject;
		GameObject obj = Singleton<GameManager>.Instance.viewManager.AddPanel(prefab, false, true);
		CustomMessageBox panel = obj.GetComponent<CustomMessageBox>();
		panel.PlaceRight();
		
		panel.Init(message, Singleton<StringsFactory>.Instance.GetString("UI_OK"), delegate() {
			Singleton<GameManager>.Instance.viewManager.ShowIAPSkillPanel();
		}, false);
		
		// The panel removes itself after opening the box, so the box's OK callback opens a new
		// skill panel rather than returning to this one.
		Singleton<GameManager>.Instance.viewManager.RemovePanel(this.gameObject);
	}
}
