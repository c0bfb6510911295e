/*
 * Offers four fixed gold packs plus a close button, and each pack button is bound to a store
 * product ID and a gold count. Releasing a pack button passes its ID to the in-app purchase helper
 * and switches to the summon panel; in the editor it shows an error box instead. Closing
 * re-enables the summon button and, in portrait, restores the missions panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyGoldPanel : MonoBehaviour {

	public UIWidget windowBG;
	public List<GameObject> buyButtons;
	public List<UILabel> countLabels;
	public List<UILabel> goldLabels;
	public GameObject closeButton;
	public UILabel titleLabel;
	
	void Start ()
	{
		titleLabel.text = Singleton<StringsFactory>.Instance.GetString("UI_BUY_GOLD");
		
		// Each index selects the matching item in buyButtons, countLabels and goldLabels, so all
		// three lists need at least four items in the same order.
		InitBuyButton(0, "incrpg_20_gold", 20);
		InitBuyButton(1, "incrpg_50_gold", 50);
		InitBuyButton(2, "incrpg_250_gold", 250);
		InitBuyButton(3, "incrpg_1000_gold", 1000);
		InitCloseButton();

		if(Singleton<GameManager>.Instance.lansdscape)
		{
			Singleton<GameManager>.Instance.viewManager.PlaceRight(windowBG.transform);
			NGUITools.SetActiveSelf(closeButton, false);
		}
	}

	public void InitBuyButton(int index, string SKU, int count)
	{
		countLabels[index].text = count.ToString();
		goldLabels[index].text = Singleton<StringsFactory>.Instance.GetString("UI_GOLD");
		UILabel label = buyButtons[index].GetComponentInChildren<UILabel>();
		label.text = count.ToString();

		UIEventListener buyListener = UIEventListener.Get(buyButtons[index]);
		
		if(buyListener)
		{
			buyListener.onPress = delegate(GameObject go, bool pressed)
			{
				if(pressed)
				{
					// do nothing
				}
				else
				{
					Purchase(SKU);
				}
			};
		}
	}

	public void Purchase(string SKU)
	{
		// In the Windows or macOS editor no purchase is attempted, and only the error box appears.
		if(Application.platform == RuntimePlatform.WindowsEditor ||
		   Application.platform == RuntimePlatform.OSXEditor)
		{
			ShowErrorMessage("Transactions not implemented for this platform!");
			return;
		}

		Singleton<IAPHelper>.Instance.Purchase(SKU);
		Singleton<GameManager>.Instance.viewManager.ShowSummonPanel();
	}

	public void ShowErrorMessage(string message)
	{
		// The message box is placed in the right pane and made modal, and its OK returns to the
		// summon panel. This panel is removed at once, not when OK is pressed.
		GameObject msgBox = Resources.Load("Prefabs/GUI/CustomMessageBox") as GameObject;
		GameObject dialog = Singleton<GameManager>.Instance.viewManager.AddPanel(msgBox, false, true);
		CustomMessageBox cmb = dialog.GetComponent<CustomMessageBox>();
		cmb.PlaceRight();
		cmb.Init(message,
		         Singleton<StringsFactory>.Instance.GetString("UI_OK"),
		         delegate() {
			Singleton<GameManager>.Instance.viewManager.ShowSummonPanel();
		},
		         true);
		Singleton<GameManager>.Instance.viewManager.RemovePanel(gameObject);
	}
	
	public void InitCloseButton()
	{
		UILabel label = closeButton.GetComponentInChildren<UILabel>();
		label.text = Singleton<StringsFactory>.Instance.GetString("UI_CLOSE");
		UIEventListener closeListener = UIEventListener.Get(closeButton);
		
		if(closeListener)
		{
			closeListener.onClick = delegate(GameObject go)
			{
				GameManager gm = Singleton<GameManager>.Instance;
				gm.viewManager.summonButton.GetComponent<UIButton>().isEnabled = true;

				if(!gm.lansdscape)
				{
					gm.viewManager.ShowMissionsPanel();
				}

				gm.viewManager.RemovePanel(gameObject);
			};
		}
	}
}
