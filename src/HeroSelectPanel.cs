/*
 * Lists bench heroes in pages of ITEM_SELECT_NUM cards, with prev and next paging. selection[0] is
 * a template that stays in the grid. InitEntries destroys the other cards, clones the template for
 * the rest of the page and repositions the grid. page and totalPage are shared by InitEntries and
 * the paging handlers.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroSelectPanel : MonoBehaviour {
	public const int ITEM_SELECT_NUM = 4;

	public GameObject windowBG;
	public GameObject closeButton;
	public GameObject prevButton;
	public GameObject nextButton;
	public List<HeroSelection> selection;
	public UIGrid grid;

	private PartyManager partyManager;
	private int totalPage;
	private int page;

	private void Start() {
		partyManager = Singleton<GameManager>.Instance.partyManager;
		page = 0;

		// Landscape docks the panel on the right, in front of the right popup, with no close
		// button. Portrait hides the missions panel and uses the close button instead.
		if (Singleton<GameManager>.Instance.lansdscape) {
			Singleton<GameManager>.Instance.viewManager.PlaceRight(windowBG.transform);
			NGUITools.SetActiveSelf(closeButton, false);
			ViewManager.BringToFront(windowBG.gameObject, 
					Singleton<GameManager>.Instance.viewManager.rightPopupPanel.gameObject, 1);
		} else {
			Singleton<GameManager>.Instance.viewManager.HideMissionsPanel();
			InitCloseButton();
		}

		
		InitPrevButton();
		InitNextButton();
		InitEntries();
	}

	public void InitEntries() {
		// With an empty bench, both paging buttons are disabled and the template is hidden.
		if (partyManager.memberBench.Count == 0) {
			prevButton.GetComponent<UIButton>().isEnabled = false;
			nextButton.GetComponent<UIButton>().isEnabled = false;
			NGUITools.SetActiveSelf(selection[0].gameObject, false);
			return;
		}

		NGUITools.SetActiveSelf(selection[0].gameObject, true);

		// Page count rounds up: 9 heroes give 2 full pages plus 1.
		totalPage = partyManager.memberBench.Count/ITEM_SELECT_NUM;
		if (partyManager.memberBench.Count % ITEM_SELECT_NUM > 0) {
			totalPage++;
		}

		// If the bench shrank so that the current page no longer exists, steps back one page.
		if (page == totalPage) {
			page--;
		}

		for (int i = 1; i < selection.Count; ++i) {
			NGUITools.Destroy(selection[i].gameObject);
		}

		// Removes the cloned cards from the list, leaving only the template at 0. A page holds at
		// most ITEM_SELECT_NUM - 1 clones.
		for (int i = 1; i < ITEM_SELECT_NUM; ++i) {
			if (selection.Count > 1)
				selection.RemoveAt(1);
		}

		// For example, page 2 with 9 heroes covers index 8 only.
		int start = ITEM_SELECT_NUM * page;
		int end = start + ITEM_SELECT_NUM;

		if (end > partyManager.memberBench.Count) {
			end = partyManager.memberBench.Count;
		}

		int j = 0;

		for (int i = start; i < end; ++i) {
			// The template shows the page's first hero; later ones are clones added to the grid.
			if (i == start) {
				selection[j].Init(i, this);
			} else {
				GameObject obj = NGUITools.AddChild(grid.gameObject, selection[0].gameObject);

				HeroSelection current = obj.GetComponent<HeroSelection>();
				current.Init(i, this);

				selection.Add(current);
			}

			j++;
		}

		grid.Reposition();

		// j is the number of cards filled on this page.
		RefreshAvatars(j);
		Singleton<GameManager>.Instance.viewManager.partyView.RefreshPartyStats();

		prevButton.GetComponent<UIButton>().isEnabled = true;
		nextButton.GetComponent<UIButton>().isEnabled = true;

		// Prev is disabled on the first page and next on the last; with a single page, both are
		// disabled.
		if (page == 0) {
			prevButton.GetComponent<UIButton>().isEnabled = false;
		}
		if (page == totalPage-1) {
			nextButton.GetComponent<UIButton>().isEnabled = false;
		}
	}

	public void RefreshAvatars(int count) {
		for (int i = 0; i < count; ++i) {
			 selection[i].RefreshAvatar();
		}
	}

	public void InitPrevButton() {
		prevButton.GetComponentInChildren<UILabel>().text = Singleton<StringsFactory>.Instance.GetString("UI_PREV");

		UIEventListener uiListener = UIEventListener.Get(prevButton);
		if (uiListener) {
			uiListener.onPress = delegate (GameObject go, bool pressed) {
				if (!pressed) {
					// The buttons are disabled at the ends, so page stays in range.
					page--;
					InitEntries();
				}
			};
		}
	}

	public void InitNextButton() {
		nextButton.GetComponentInChildren<UILabel>().text = Singleton<StringsFactory>.Instance.GetString("UI_NEXT");
		
		UIEventListener uiListener = UIEventListener.Get(nextButton);
		if (uiListener) {
			uiListener.onPress = delegate (GameObject go, bool pressed) {
				if (!pressed) {
					page++;
					InitEntries();
				}
			};
		}
	}

	public void InitCloseButton() {
		closeButton.GetComponentInChildren<UILabel>().text = Singleton<StringsFactory>.Instance.GetString("UI_CLOSE");

		UIEventListener uiListener = UIEventListener.Get(closeButton);
		if (uiListener) {
			uiListener.onClick = delegate (GameObject go) {
				// Re-enables the party button, restores the missions panel in portrait, then
				// removes this panel.
				GameManager gm = Singleton<GameManager>.Instance;
				gm.viewManager.partyButton.GetComponent<UIButton>().isEnabled = true;

				if (!gm.lansdscape) {
					gm.viewManager.ShowMissionsPanel();
				}
				
				gm.viewManager.RemovePanel(gameObject);
			};
		}
	}
}
