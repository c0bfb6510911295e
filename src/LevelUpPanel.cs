/*
 * Lists party members whose viewReference is not -1 as HeroEntry rows, five per page, and
 * refreshes their stats. PopulateEntries rebuilds the current page by reusing the first entry and
 * cloning it for the rest. The paging buttons change the page and repopulate. Closing re-enables
 * the view manager's level-up button before removing the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelUpPanel : MonoBehaviour
{
    private const int GRID_COUNT = 5;

    public GameObject windowBG;
    /// <summary>
    /// Element 0 is the template entry kept in the scene; clones are appended after it and
    /// destroyed by ClearEntries.
    /// </summary>
    public List<HeroEntry> entries;
    public UIGrid heroGrid;
    public GameObject closeButton;
    public UILabel noMemLabel;
    public GameObject prevButton;
    public GameObject nextButton;

    private int totalPage;
    private int page;

    private PartyManager pm;

    void Start()
    {
        pm = Singleton<GameManager>.Instance.partyManager;

        InitPrevButton();
        InitNextButton();
        InitCloseButton();

        PopulateEntries();
        // In landscape the panel is placed on the right and its close button is hidden.
        if (Singleton<GameManager>.Instance.lansdscape)
        {
            Singleton<GameManager>.Instance.viewManager.PlaceRight(windowBG.transform);
            NGUITools.SetActiveSelf(closeButton, false);
        }
    }

    public void ClearEntries()
    {
        while (entries.Count > 1)
        {
            NGUITools.Destroy(entries[1].gameObject);
            entries.RemoveAt(1);
        }

        heroGrid.Reposition();
    }

    public void PopulateEntries()
    {
        ClearEntries();

        List<PartyMember> listedMembers = new List<PartyMember>();
        foreach (PartyMember member in pm.members)
        {
            // Members whose viewReference is -1 are left out of the list.
            if (member.viewReference != -1)
            {
                listedMembers.Add(member);
            }
        }

        if (listedMembers.Count == 0)
        {
            noMemLabel.text = Singleton<StringsFactory>.Instance.GetString("MSG_NO_MEMBERS");
            NGUITools.SetActiveSelf(noMemLabel.gameObject, true);
            NGUITools.SetActiveSelf(heroGrid.gameObject, false);
            return;
        }

        NGUITools.SetActiveSelf(heroGrid.gameObject, true);

        // Pages round up: 11 listed members give 3 pages, and a page beyond that is moved back to
        // the last one, page 2.
        totalPage = listedMembers.Count / GRID_COUNT;
        if (listedMembers.Count % GRID_COUNT > 0)
        {
            totalPage++;
        }

        page = page >= totalPage ? totalPage - 1 : page;

        int start = GRID_COUNT * page;
        int end = start + GRID_COUNT;

        if (end > listedMembers.Count)
        {
            end = listedMembers.Count;
        }

        for (int i = start; i < end; i++)
        {
            GameObject entryObject = entries[0].gameObject;
            if (i > start)
            {
                entryObject = NGUITools.AddChild(heroGrid.gameObject, entries[0].gameObject);
            }

            // Each entry is initialised with its member and this panel; clones join entries only
            // after Init.
            HeroEntry entry = entryObject.GetComponent<HeroEntry>();
            entry.Init(listedMembers[i], this);

            if (i > start)
            {
                entries.Add(entry);
            }
        }

        heroGrid.Reposition();

        NGUITools.SetActiveSelf(noMemLabel.gameObject, false);

        RefreshEntries();

        prevButton.GetComponent<UIButton>().isEnabled = true;
        nextButton.GetComponent<UIButton>().isEnabled = true;

        if (page == 0)
        {
            prevButton.GetComponent<UIButton>().isEnabled = false;
        }

        if (page == totalPage - 1)
        {
            nextButton.GetComponent<UIButton>().isEnabled = false;
        }
    }

    /// <summary>
    /// Calls RefreshStat on every HeroEntry under the grid, including the template. It returns
    /// early only when the party has no members at all.
    /// </summary>
    public void RefreshEntries()
    {
        PartyManager pm = Singleton<GameManager>.Instance.partyManager;
        if (pm.members.Count == 0)
        {
            return;
        }

        foreach (Transform t in heroGrid.transform)
        {
            HeroEntry entry = t.GetComponent<HeroEntry>();
            entry.RefreshStat();
        }
    }

    public void InitCloseButton()
    {
        closeButton.GetComponentInChildren<UILabel>().text = Singleton<StringsFactory>.Instance.GetString("UI_CLOSE");
        UIEventListener listener = UIEventListener.Get(closeButton);
        if (listener)
        {
            listener.onClick = delegate(GameObject go)
            {
                Singleton<GameManager>.Instance.viewManager.levelUpButton.GetComponent<UIButton>().isEnabled = true;
                Singleton<GameManager>.Instance.viewManager.RemovePanel(this.gameObject);
            };
        }
    }

    public void InitPrevButton()
    {
        UIEventListener listener = UIEventListener.Get(prevButton);

        if (listener)
        {
            listener.onPress = delegate(GameObject go, bool pressed)
            {
                if (!pressed)
                {
                    page--;
                    PopulateEntries();
                }
            };
        }
    }

    public void InitNextButton()
    {
        UIEventListener listener = UIEventListener.Get(nextButton);

        if (listener)
        {
            listener.onPress = delegate(GameObject go, bool pressed)
            {
                if (!pressed)
                {
                    page++;
                    PopulateEntries();
                }
            };
        }
    }
}
