using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lists PartyFactory's summon groups with their gold costs; a group the player can pay for opens
/// CrystalPanel, which comes back here when done. summonButtons[0] is the template for the others.
/// </summary>
public class SummonPanel : MonoBehaviour
{
	/// <summary>
	/// Costs by group order in PartyFactory.summonGroups.
	/// </summary>
	private static readonly float[] COSTS = { Constants.LOW_SUMMON_COST, Constants.MID_SUMMON_COST };

	public UIWidget windowBG;
	public UIGrid grid;
	public List<GameObject> summonButtons;
	public UILabel goldLabel;
	public GameObject buyGoldButton;
	public GameObject closeButton;

	private GameManager gm;

	void Start()
	{
		gm = Singleton<GameManager>.Instance;

		goldLabel.text = MathUtil.GetNumericString(gm.playerManager.GetResourceCount("Gold")) + " " + Singleton<StringsFactory>.Instance.GetString("UI_GOLD");

		int index = 0;
		foreach(string group in Singleton<PartyFactory>.Instance.summonGroups.Keys)
		{
			GameObject button = summonButtons[0];
			if(index > 0)
			{
				button = NGUITools.AddChild(grid.gameObject, summonButtons[0]);
				summonButtons.Add(button);
			}
			InitSummonButton(button, group, (int)COSTS[index]);
			index++;
		}
		grid.repositionNow = true;

		buyGoldButton.GetComponentInChildren<UILabel>().text = Singleton<StringsFactory>.Instance.GetString("UI_BUY_GOLD");
		UIEventListener.Get(buyGoldButton).onClick = delegate(GameObject go)
		{
			gm.viewManager.ShowBuyGoldPanel();
		};
		InitCloseButton();

		if(gm.lansdscape)
		{
			gm.viewManager.PlaceRight(windowBG.transform);
			NGUITools.SetActiveSelf(closeButton, false);
		}
	}

	public void InitSummonButton(GameObject button, string group, int goldCost)
	{
		button.name = group;
		button.GetComponentInChildren<UILabel>().text = Singleton<StringsFactory>.Instance.GetString(group) + " - " + goldCost + " " + Singleton<StringsFactory>.Instance.GetString("UI_GOLD");

		UIEventListener.Get(button).onClick = delegate(GameObject go)
		{
			if(gm.playerManager.GetResourceCount("Gold") < goldCost)
			{
				ShowErrorMessage(Singleton<StringsFactory>.Instance.GetString("MSG_NO_GOLD"));
				return;
			}

			GameObject prefab = Resources.Load("Prefabs/GUI/CrystalPanel") as GameObject;
			GameObject crystal = gm.viewManager.AddPanel(prefab, false, false);
			crystal.GetComponent<CrystalPanel>().Init(group, null, goldCost);
			// The window goes back from the right pane first, so that the pane outlives this panel.
			if(gm.lansdscape)
			{
				gm.viewManager.EmptyRightPane();
			}
			gm.viewManager.RemovePanel(gameObject);
		};
	}

	/// <summary>
	/// Too little gold: the box's OK leads to the gold shop, which returns here.
	/// </summary>
	public void ShowErrorMessage(string message)
	{
		GameObject prefab = Resources.Load("Prefabs/GUI/CustomMessageBox") as GameObject;
		GameObject obj = gm.viewManager.AddPanel(prefab, false, true);
		CustomMessageBox msgBox = obj.GetComponent<CustomMessageBox>();
		msgBox.PlaceRight();
		msgBox.Init(message, Singleton<StringsFactory>.Instance.GetString("UI_OK"), delegate() {
			gm.viewManager.ShowBuyGoldPanel();
		}, false);
		gm.viewManager.RemovePanel(gameObject);
	}

	public void InitCloseButton()
	{
		closeButton.GetComponentInChildren<UILabel>().text = Singleton<StringsFactory>.Instance.GetString("UI_CLOSE");
		UIEventListener.Get(closeButton).onClick = delegate(GameObject go)
		{
			if(!gm.lansdscape)
			{
				gm.viewManager.ShowMissionsPanel();
			}
			gm.viewManager.RemovePanel(gameObject);
		};
	}
}
