/*
 * Shows a modal prompt with a connect button and a cancel button. Start marks the view as modal,
 * and both buttons leave through Close, which clears that mark and removes the panel. Connecting
 * only sets the save manager's login flag, while cancelling reopens the option window first.
 */
using UnityEngine;

public class FbConnectPanel : MonoBehaviour {
	public UISprite windowBG;
	public UILabel messageLabel;
	public GameObject connectButton;
	public GameObject cancelButton;

	private GameManager gm;

	private void Start () {
		this.gm = Singleton<GameManager>.Instance;

		this.messageLabel.text = Singleton<StringsFactory>.Instance.GetString("MSG_SAVE");

		// Paired with NotifyModal(false) in Close, so every exit path must go through Close or the
		// view stays modal.
		this.gm.viewManager.NotifyModal(true);

		this.InitConnectButton();
		this.InitCancelButton();
	}

	public void InitConnectButton () {
		UILabel label = this.connectButton.GetComponentInChildren<UILabel>();
		label.text = Singleton<StringsFactory>.Instance.GetString("UI_CONNECT");

		UIEventListener el = UIEventListener.Get(this.connectButton);
        if (el) {
            el.onPress = (GameObject go, bool pressed) => {
                // Handlers act on release, not on the initial press.
                if (!pressed) {
                    Singleton<SaveManager>.Instance.login = true;
					this.Close();
                }
            };
        }
	}

	public void InitCancelButton () {
		UILabel label = this.cancelButton.GetComponentInChildren<UILabel>();
		label.text = Singleton<StringsFactory>.Instance.GetString("UI_CANCEL");

		UIEventListener el = UIEventListener.Get(this.cancelButton);
        if (el) {
            el.onPress = (GameObject go, bool pressed) => {
                if (!pressed) {
                    this.gm.viewManager.ShowOptionWindow();
					this.Close();
                }
            };
        }
	}

	public void Close () {
		this.gm.viewManager.NotifyModal(false);
		this.gm.viewManager.RemovePanel(this.gameObject);
	}
}
