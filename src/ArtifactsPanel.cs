/*
 * Lists the player's artifacts in a grid, four per page, with previous, next and close buttons.
 * Start reads the artifact list, wires the buttons and draws the first page. Each page change
 * updates the shared page counter and runs RefreshGrid, which rebuilds the grid from it. In
 * landscape the panel sits in the right pane with no close button; in portrait it hides the
 * missions panel while open and restores it on close.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArtifactsPanel : MonoBehaviour 
{
	private const int GRID_COUNT = 4;
	public GameObject windowBG;
	public UIGrid grid;
	public GameObject prevButton;
	public GameObject nextButton;
	public GameObject closeButton;
	public List<ArtifactEntry> entries;
	private int totalPage;
	private int page;
	private List<Artifact> artifacts;

	GameManager gm;

	void Start ()
	{
		gm = Singleton<GameManager>.Instance;
		artifacts = gm.playerManager.artifacts;
		page = 0;
		InitPrevButton();
		InitNextButton();
		InitCloseButton();
		RefreshGrid();
		if(gm.lansdscape)
		{
			gm.viewManager.PlaceRight(windowBG.transform);
			NGUITools.SetActiveSelf(closeButton, false);
			ViewManager.BringToFront(windowBG.gameObject, Singleton<GameManager>.Instance.viewManager.rightPopupPanel.gameObject, 1);
		}
		else
		{
			gm.viewManager.HideMissionsPanel();
		}
	}

	public void ClearEntries()
	{
		// The first entry is the template: it is kept and reused for each page's first slot, while
		// every clone made for an earlier page is destroyed.
		while(entries.Count > 1)
		{
			NGUITools.Destroy(entries[1].gameObject);
			entries.RemoveAt(1);
		}

		grid.repositionNow = true;
	}

	public void RefreshGrid()
	{
		ClearEntries();

		if(artifacts.Count == 0)
		{
			NGUITools.Destroy(entries[0].gameObject);
			prevButton.GetComponent<UIButton>().isEnabled = false;
			nextButton.GetComponent<UIButton>().isEnabled = false;
			return;
		}

		// This is ceiling division: 9 artifacts give 9 / 4 = 2, plus one for the remainder, so 3
		// pages.
		totalPage = artifacts.Count / GRID_COUNT;

		if(artifacts.Count % GRID_COUNT > 0)
		{
			totalPage++;
		}

		// Page 2 of 9 artifacts gives start 8 and end 12, clipped to 9, so only artifact 8 is
		// shown.
		int start = GRID_COUNT * page;
		int end = start + GRID_COUNT;
		
		if(end > artifacts.Count)
		{
			end = artifacts.Count;
		}

		for(int i = start; i < end; i++)
		{
			ArtifactEntry entry = entries[0];

			if(i > start)
			{
				GameObject clone = NGUITools.AddChild(grid.gameObject, entries[0].gameObject);
				entry = clone.GetComponent<ArtifactEntry>();
				entries.Add(entry);
			}
			
			entry.Init(artifacts[i]);
		}

		grid.repositionNow = true;
		
		prevButton.GetComponent<UIButton>().isEnabled = true;
		nextButton.GetComponent<UIButton>().isEnabled = true;

		// The page handlers change page without checks, so disabling the buttons on the first and
		// last page keeps page within 0 to totalPage - 1.
		if(page == 0)
		{
			prevButton.GetComponent<UIButton>().isEnabled = false;
		}

		if(page == totalPage - 1)
		{
			nextButton.GetComponent<UIButton>().isEnabled = false;
		}
	}

	public void InitPrevButton()
	{
		UIEventListener prevListener = UIEventListener.Get(prevButton);
		
		if(prevListener)
		{
			prevListener.onPress = delegate(GameObject go, bool pressed)
			{
				if(pressed)
				{
					// do nothing
				}
				else
				{
					page--;
					RefreshGrid();
				}
			};
		}
	}
	
	public void InitNextButton()
	{
		UIEventListener nextListener = UIEventListener.Get(nextButton);
		
		if(nextListener)
		{
			nextListener.onPress = delegate(GameObject go, bool pressed)
			{
				if(pressed)
				{
					// do nothing
				}
				else
				{
					page++;
					RefreshGrid();
				}
			};
		}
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
				if(!gm.lansdscape)
				{
					gm.viewManager.ShowMissionsPanel();
				}

				gm.viewManager.RemovePanel(gameObject);
			};
		}
	}
}
