/*
 * Lets the player choose a piece of equipment for one slot of a party member. Init must be called
 * before use: it stores the member, profile panel, slot and filter, then builds a paged grid of 9
 * buttons from the matching equipment in the player's items. Pressing a button shows a tooltip,
 * and releasing it moves the highlight and records the choice in selected. The use button equips
 * that choice, re-initialises the profile panel and closes the popup. items holds only the
 * filtered equipment, so its indices differ from positions in the player's list, and item.index
 * links the two.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ItemPopupPanel : MonoBehaviour
{
    private const int GRID_COUNT = 9;

    public GameObject windowBG;
    public UIGrid grid;
    public GameObject prevButton;
    public GameObject nextButton;
    public GameObject closeButton;
    public GameObject useButton;
    public List<GameObject> gridButtons;
    public UILabel titleLabel;
    public UILabel emptyLabel;
    public GameObject tooltipPrefab;

    private int totalPage;
    private int page;

    /// <summary>
    /// Filtered list rebuilt by each RefreshGrid; selected and each button's index point into it.
    /// </summary>
    private List<InventoryItem> items;
    private GameManager gm;

    private PartyMember member;
    private HeroProfilePanel profilePanel;

    private int highlighted;
    private int selected;
    /// <summary>
    /// Member slot passed to PlayerManager.Equip.
    /// </summary>
    private int equipIndex;

    private string type;
    private float tier;

    private Tooltip tooltip;

    public void Init(PartyMember member, HeroProfilePanel profilePanel, int equipIndex, string type, float tier)
    {
        gm = Singleton<GameManager>.Instance;
        this.member = member;
        this.profilePanel = profilePanel;
        this.equipIndex = equipIndex;

        this.type = type;
        this.tier = tier;

        items = new List<InventoryItem>();

        titleLabel.text = Singleton<StringsFactory>.Instance.GetString("UI_EQUIPMENT");

        RefreshGrid();

        // With no matching equipment nothing is highlighted and selected keeps its default.
        if (items.Count > 0)
        {
            SetHighlightColor(0, Color.white);
            selected = 0;
        }

        InitUseButton();
        InitCloseButton();

        InitPrevButton();
        InitNextButton();
    }

    public void ClearEntries()
    {
        while (gridButtons.Count > 1)
        {
            NGUITools.Destroy(gridButtons[1].gameObject);
            gridButtons.RemoveAt(1);
        }

        grid.repositionNow = true;

        highlighted = 0;
    }

    public void RefreshGrid()
    {
        ClearEntries();
        items.Clear();

        foreach (InventoryItem i in gm.playerManager.items)
        {
            if (i is Equipment)
            {
                Equipment equip = (Equipment)i;
                // A null or empty type lists every piece. Otherwise only pieces of that type with
                // at least the given tier are listed; e.g. tier 2 accepts tiers 2 and 3 but not 1.
                if (string.IsNullOrEmpty(type) || (equip.equipType == type && equip.tier >= tier))
                {
                    items.Add(equip);
                }
            }
        }

        // With nothing to show, the grid is hidden, the message text is set and all three buttons
        // are disabled; the method returns before paging is computed.
        if (items.Count == 0)
        {
            NGUITools.SetActiveSelf(grid.gameObject, false);
            emptyLabel.text = Singleton<StringsFactory>.Instance.GetString("MSG_NO_EQUIPMENT");

            prevButton.GetComponent<UIButton>().isEnabled = false;
            nextButton.GetComponent<UIButton>().isEnabled = false;
            useButton.GetComponent<UIButton>().isEnabled = false;

            return;
        }

        NGUITools.SetActiveSelf(emptyLabel.gameObject, false);

        // Pages round up: 10 pieces give 2 pages, the second holding one button.
        totalPage = items.Count / GRID_COUNT;
        if (items.Count % GRID_COUNT > 0)
        {
            totalPage++;
        }

        int start = GRID_COUNT * page;
        int end = start + GRID_COUNT;

        if (end > items.Count)
        {
            end = items.Count;
        }

        for (int i = start; i < end; i++)
        {
            int slot = i - start;
            GameObject button = gridButtons[0];
            if (i > start)
            {
                button = NGUITools.AddChild(grid.gameObject, gridButtons[0].gameObject);
                gridButtons.Add(button);
            }

            UIEventListener listener = UIEventListener.Get(button);
            // index points into the filtered items list, slot into the page's grid.
            int index = i;
            if (listener)
            {
                listener.onPress = delegate(GameObject go, bool pressed)
                {
                    // Holding a button replaces any open tooltip with a new one at the button's
                    // position. Releasing it removes the tooltip, moves the highlight and stores
                    // the list index as the choice.
                    if (pressed)
                    {
                        if (tooltip != null)
                        {
                            gm.viewManager.RemovePanel(tooltip.gameObject);
                        }

                        GameObject tooltipObject = gm.viewManager.AddPanel(tooltipPrefab, false, false);
                        tooltip = tooltipObject.GetComponent<Tooltip>();
                        // Tooltip texts are looked up by index in the filtered list, the button by
                        // its slot on the page.
                        tooltip.Init(gridButtons[slot].transform.position, GetTooltipTexts(index));
                    }
                    else
                    {
                        if (tooltip != null)
                        {
                            gm.viewManager.RemovePanel(tooltip.gameObject);
                        }
                        SetHighlightColor(highlighted, Color.clear);
                        SetHighlightColor(slot, Color.white);
                        selected = index;
                    }
                };
            }
            // Clones copy the template's highlight, so each slot starts hidden.
            SetHighlightColor(slot, Color.clear);

            Transform oldIcon = button.transform.Find("Icon");
            if (oldIcon != null)
            {
                NGUITools.Destroy(oldIcon.gameObject);
            }

            string sprite = items[i].spriteName;
            GameObject icon = Singleton<ItemFactory>.Instance.AddIcon(sprite, button, 0.65f, 0.65f);
            icon.name = "Icon";
        }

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
    /// Returns the title first and then the description with one line per bonus, built the same way
    /// as in the item panel's equipment pane.
    /// </summary>
    public List<string> GetTooltipTexts(int index)
    {
        List<string> texts = new List<string>();

        Equipment equip = (Equipment)items[index];

        string title = equip.name;
        string description = equip.description;

        if (equip.bonus.Count > 0)
        {
            description += "\n";
        }

        foreach (KeyValuePair<string, float> pair in equip.bonus)
        {
            description += "\n" + "+" + pair.Value.ToString() + " ";

            switch (pair.Key)
            {
                case "Hp":
                    description += Singleton<StringsFactory>.Instance.GetString("UI_HP");
                    break;
                case "Tap":
                    description += Singleton<StringsFactory>.Instance.GetString("UI_TAP");
                    break;
                case "Dps":
                    description += Singleton<StringsFactory>.Instance.GetString("UI_DPS");
                    break;
            }
        }

        texts.Add(title);
        texts.Add(description);
        return texts;
    }

    public void InitUseButton()
    {
        useButton.GetComponentInChildren<UILabel>().text = Singleton<StringsFactory>.Instance.GetString("UI_USE");
        UIEventListener listener = UIEventListener.Get(useButton);
        if (listener)
        {
            listener.onPress = delegate(GameObject go, bool pressed)
            {
                if (!pressed)
                {
                    // selected indexes the filtered list; the chosen item's index is the
                    // player-list position handed to Equip.
                    int itemIndex = items[selected].index;
                    gm.playerManager.Equip(itemIndex, equipIndex, member);
                    profilePanel.Init(member, false);
                    Close();
                }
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
                    // Paging only rebuilds the grid; no highlight is set, and selected keeps its
                    // value.
                    page--;
                    RefreshGrid();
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
                    RefreshGrid();
                }
            };
        }
    }

    public void InitCloseButton()
    {
        UIEventListener listener = UIEventListener.Get(closeButton);

        if (listener)
        {
            listener.onPress = delegate(GameObject go, bool pressed)
            {
                if (!pressed)
                {
                    Close();
                }
            };
        }
    }

    public void Close()
    {
        gm.viewManager.RemovePanel(gameObject);
    }

    /// <summary>
    /// Does nothing when the filtered list is empty. Color.clear hides a slot's highlight without
    /// changing highlighted; any other colour records the slot.
    /// </summary>
    public void SetHighlightColor(int index, Color color)
    {
        if (items.Count == 0)
        {
            return;
        }

        if (color != Color.clear)
        {
            highlighted = index;
        }

        UISprite sprite = gridButtons[index].transform.FindChild("Highlight").GetComponent<UISprite>();
        sprite.color = color;
    }
}
