/*
 * Shows the player's items as a paged grid of 16 buttons, with an action pane beside it that
 * depends on the selected item's type: inventory expansion, artifact, equipment, or consumable for
 * anything else. RefreshGrid rebuilds the current page from pm.items by reusing the first grid
 * button and cloning it for the rest. Releasing a grid button moves the highlight and calls
 * ShowActions with the item's list position. Each action handler changes the player's items or
 * gold, then calls RefreshGrid and restores a highlight, because RefreshGrid clears it through
 * ClearEntries. The fields start, end and highlighted are shared state the handlers read to map
 * list positions to grid slots.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ItemPanel : MonoBehaviour
{
    /// <summary>
    /// Buttons per page; list position i appears in slot i - GRID_COUNT * page.
    /// </summary>
    private const int GRID_COUNT = 16;

    [Header("Grid Area")]
    public GameObject windowBG;
    public GameObject closeButton;
    public UIGrid grid;
    public GameObject prevButton;
    public GameObject nextButton;
    /// <summary>
    /// Element 0 is the template button kept in the scene; RefreshGrid appends clones after it and
    /// ClearEntries destroys all but it.
    /// </summary>
    public List<GameObject> gridButtons;
    public int selected;
    public UILabel itemCountLabel;
    public GameObject expandPane;
    public GameObject conPane;
    public GameObject artPane;
    public GameObject equipPane;

    [Header("Expand Pane")]
    public UILabel expandNameLabel;
    public UILabel expandDescLabel;
    public GameObject expandButton;

    [Header("Consumable Pane")]
    public GameObject conUseButton;
    public GameObject conBreakButton;
    public UIWidget conIcon;
    public UILabel conNameLabel;
    public UILabel conDescLabel;

    [Header("Artifact Pane")]
    public GameObject artUpgradeButton;
    public GameObject artBreakButton;
    public UIWidget artIcon;
    public UILabel artNameLabel;
    public UILabel artDescLabel;

    [Header("Equipment Pane")]
    public UILabel equipNameLabel;
    public UILabel equipDescLabel;
    public GameObject equipBreakButton;

    private int totalPage;
    private int page;

    private GameManager gm;
    private PlayerManager pm;

    /// <summary>
    /// Slot on the current page drawn in the selected colour; only SetHighlightColor with selected
    /// true sets it, and ClearEntries resets it to 0.
    /// </summary>
    private int highlighted;

    /// <summary>
    /// First list position on the current page and one past the last, as left by the latest
    /// RefreshGrid; handlers read them after a refresh to turn list positions into slots.
    /// </summary>
    private int start;
    private int end;

    void Start()
    {
        gm = Singleton<GameManager>.Instance;
        pm = gm.playerManager;

        page = 0;

        InitPrevButton();
        InitNextButton();
        InitCloseButton();

        // The grid must be built before slot 0 is highlighted, since SetHighlightColor indexes
        // gridButtons.
        RefreshGrid();
        SetHighlightColor(0, true);
        ShowActions(0);

        // In landscape layout the window is centred through the view manager.
        if (gm.lansdscape)
        {
            gm.viewManager.PlaceMid(windowBG.transform);
        }
    }

    /// <summary>
    /// Callers must set a highlight afterwards, because ClearEntries resets highlighted and every
    /// built slot is painted unselected.
    /// </summary>
    public void RefreshGrid()
    {
        ClearEntries();
        NGUITools.SetActiveSelf(gridButtons[0].gameObject, true);

        // The page count is the item count divided by GRID_COUNT, rounded up: 37 items give 37 /
        // 16 = 2 with remainder 5, so 3 pages.
        totalPage = pm.items.Count / GRID_COUNT;
        if (pm.items.Count % GRID_COUNT > 0)
        {
            totalPage++;
        }

        // Keeps page in range after removals; e.g. deleting the only item on the third of 3 pages
        // leaves 2 pages and moves to page 1.
        if (page >= totalPage)
        {
            page = totalPage - 1;
        }

        start = GRID_COUNT * page;
        end = start + GRID_COUNT;

        // The last page may be partial: on page 2 with 37 items, start is 32 and end is capped
        // from 48 to 37, giving 5 slots.
        if (end > pm.items.Count)
        {
            end = pm.items.Count;
        }

        for (int i = start; i < end; i++)
        {
            int slot = i - start;
            // The first item reuses the template. Each later item gets a clone added under the
            // grid and appended to gridButtons, so gridButtons[slot] matches the slot.
            GameObject button = gridButtons[0];
            if (i > start)
            {
                button = NGUITools.AddChild(grid.gameObject, gridButtons[0].gameObject);
                gridButtons.Add(button);
            }

            // A reused or cloned button still carries the previous icon, so it is removed before a
            // new one named "Icon" is added for the next lookup.
            Transform oldIcon = button.transform.Find("Icon");
            if (oldIcon != null)
            {
                NGUITools.Destroy(oldIcon.gameObject);
            }

            string sprite = pm.items[i].spriteName;
            GameObject icon = Singleton<ItemFactory>.Instance.AddIcon(sprite, button, 1f, 1f);
            icon.name = "Icon";

            // Clones copy the template's background colour, so each slot is reset to unselected.
            SetHighlightColor(slot, false);

            UILabel countLabel = button.transform.FindChild("Count").GetComponent<UILabel>();
            // Only stackable items show a count, read from pm.itemStackCount by item id.
            if (pm.items[i].stackable)
            {
                countLabel.text = pm.itemStackCount[pm.items[i].id].ToString();
            }
            else
            {
                countLabel.text = string.Empty;
            }

            UIEventListener listener = UIEventListener.Get(button);
            // index (position in pm.items) and slot (on this page) are copied per loop pass
            // so each handler keeps its own values.
            int index = i;
            if (listener)
            {
                // Assigning onPress replaces any handler left on the reused template, so handlers
                // do not pile up across refreshes. Acting only on release keeps one selection per
                // tap.
                listener.onPress = delegate(GameObject go, bool pressed)
                {
                    if (!pressed)
                    {
                        SetHighlightColor(highlighted, false);
                        SetHighlightColor(slot, true);
                        ShowActions(index);
                    }
                };
            }
        }

        // Asks the grid to lay out the buttons that were added and removed.
        grid.repositionNow = true;

        prevButton.GetComponent<UIButton>().isEnabled = true;
        nextButton.GetComponent<UIButton>().isEnabled = true;

        // Previous is disabled on the first page and next on the last; with a single page both are
        // disabled.
        if (page == 0)
        {
            prevButton.GetComponent<UIButton>().isEnabled = false;
        }

        if (page == totalPage - 1)
        {
            nextButton.GetComponent<UIButton>().isEnabled = false;
        }

        // Shows the item count over pm.invSlot.
        itemCountLabel.text = pm.items.Count.ToString() + " / " + pm.invSlot.ToString();
    }

    /// <summary>
    /// Tests the runtime type of pm.items[index] in this order; anything matching none of the three
    /// checks gets the consumable pane.
    /// </summary>
    public void ShowActions(int index)
    {
        InventoryItem item = pm.items[index];
        if (item is InvExpansion)
        {
            ShowExpandPane(item);
        }
        else if (item is Artifact)
        {
            ShowArtPane(item);
        }
        else if (item is Equipment)
        {
            ShowEquipPane(item);
        }
        else
        {
            ShowConPane(item);
        }
    }

    public void ShowExpandPane(InventoryItem item)
    {
        NGUITools.SetActiveSelf(expandPane, true);
        NGUITools.SetActiveSelf(conPane, false);
        NGUITools.SetActiveSelf(artPane, false);
        NGUITools.SetActiveSelf(equipPane, false);

        // The price grows with expandCount: with expandCount 2 it is 3 *
        // Constants.INV_EXPAND_COST. The handler below captures this cost, and redrawing the pane
        // after a purchase reassigns the handler with a recomputed one.
        float cost = (((InvExpansion)item).expandCount + 1) * Constants.INV_EXPAND_COST;

        expandNameLabel.text = item.name;
        expandDescLabel.text = item.description;
        expandButton.GetComponentInChildren<UILabel>().text = Singleton<StringsFactory>.Instance.GetString("UI_BUY");
        expandButton.transform.FindChild("CostLabel").GetComponent<UILabel>().text = cost.ToString();

        UIEventListener listener = UIEventListener.Get(expandButton);
        if (listener)
        {
            listener.onPress = delegate(GameObject go, bool pressed)
            {
                if (!pressed)
                {
                    // Without enough gold an error box is shown with ShowItemPanel as its routine;
                    // ShowErrorMessage also removes this panel.
                    if (pm.GetResourceCount("Gold") < cost)
                    {

                        ShowErrorMessage(Singleton<StringsFactory>.Instance.GetString("MSG_NO_GOLD"), Singleton<GameManager>.Instance.viewManager.ShowItemPanel);
                    }
                    else
                    {
                        GoogleAnalyticsHelper.ExpandInventoryEvent();

                        // Gold is taken before item.ResolveRoutine runs; the grid is then rebuilt,
                        // slot 0 highlighted and the pane redrawn for the same item.
                        pm.UseResource("Gold", cost);
                        item.ResolveRoutine();
                        RefreshGrid();
                        SetHighlightColor(0, true);
                        ShowExpandPane(item);
                    }
                }
            };
        }
    }

    public void ShowConPane(InventoryItem item)
    {
        NGUITools.SetActiveSelf(conPane, true);
        NGUITools.SetActiveSelf(expandPane, false);
        NGUITools.SetActiveSelf(artPane, false);
        NGUITools.SetActiveSelf(equipPane, false);

        conNameLabel.text = item.name;
        conDescLabel.text = item.description;

        // Replaces the pane's previous icon the same way the grid buttons do.
        Transform oldIcon = conIcon.transform.Find("Icon");
        if (oldIcon != null)
        {
            NGUITools.Destroy(oldIcon.gameObject);
        }

        string sprite = item.spriteName;
        GameObject icon = Singleton<ItemFactory>.Instance.AddIcon(sprite, conIcon.gameObject, 0.58f, 0.58f);
        icon.name = "Icon";

        conUseButton.transform.Find("Label").GetComponent<UILabel>().text = Singleton<StringsFactory>.Instance.GetString("UI_USE");
        UIEventListener listener = UIEventListener.Get(conUseButton);
        if (listener)
        {
            listener.onPress = delegate(GameObject go, bool pressed)
            {
                if (!pressed)
                {
                    // ResolveRoutine is skipped when null; the item is then consumed one unit at a
                    // time through pm.ConsumeItem.
                    if (item.ResolveRoutine != null)
                    {
                        item.ResolveRoutine();
                    }

                    pm.ConsumeItem(item.id, 1, true);
                    RefreshGrid();

                    // item.index is read after the refresh, and start belongs to the refreshed
                    // page.
                    int itemIndex = item.index;
                    int slot = itemIndex - start;

                    // While the stack still exists the same item stays selected; its grid slot is
                    // its place in the list less the page's start.
                    if (item.stackable && pm.itemStackCount.ContainsKey(item.id))
                    {
                        SetHighlightColor(item.index - start, true);
                        ShowActions(item.index);
                    }
                    else
                    {
                        // If the consumed item was last in the list, its position now equals the
                        // count, so the selection moves to the new last item in the page's last
                        // slot. With 17 items, consuming position 16 leaves 16, the refresh moves
                        // to page 0, and slot becomes 16 - 0 - 1 = 15. Otherwise the same position
                        // and slot stay selected, showing whatever now sits there.
                        if (itemIndex == pm.items.Count)
                        {
                            itemIndex--;
                            slot = end - start - 1;
                        }

                        SetHighlightColor(slot, true);
                        ShowActions(itemIndex);
                    }
                }
            };
        }

        // Breaking a consumable pays a fixed 1 gold.
        float breakCost = 1f;
        conBreakButton.GetComponentInChildren<UILabel>().text = Singleton<StringsFactory>.Instance.GetString("UI_BREAK");
        conBreakButton.transform.FindChild("CostLabel").GetComponent<UILabel>().text = breakCost.ToString();
        listener = UIEventListener.Get(conBreakButton);
        if (listener)
        {
            listener.onPress = delegate(GameObject go, bool pressed)
            {
                if (!pressed)
                {
                    int itemIndex = item.index;
                    // The slot is captured before RefreshGrid, which resets highlighted to 0.
                    int slot = highlighted;

                    pm.AddResource("Gold", breakCost);
                    pm.RemoveItem(itemIndex);
                    RefreshGrid();

                    // Follows the same selection rules as the use handler: the same item if its
                    // stack remains, otherwise the same position, or the new last item if it was
                    // last.
                    if (item.stackable && pm.itemStackCount.ContainsKey(item.id))
                    {
                        SetHighlightColor(itemIndex - start, true);
                        ShowActions(itemIndex);
                    }
                    else
                    {
                        if (itemIndex == pm.items.Count)
                        {
                            itemIndex--;
                            slot = end - start - 1;
                        }

                        SetHighlightColor(slot, true);
                        ShowActions(itemIndex);
                    }
                }
            };
        }
    }

    public void ShowArtPane(InventoryItem item)
    {
        NGUITools.SetActiveSelf(artPane, true);
        NGUITools.SetActiveSelf(conPane, false);
        NGUITools.SetActiveSelf(expandPane, false);
        NGUITools.SetActiveSelf(equipPane, false);

        artNameLabel.text = item.name;
        artDescLabel.text = item.description;

        Artifact artifact = (Artifact)item;
        // artifact.cost is the upgrade price, formatted with MathUtil.GetNumericString; breaking
        // pays a fixed 1 gold.
        float upgradeCost = artifact.cost;
        float breakCost = 1f;

        artUpgradeButton.GetComponentInChildren<UILabel>().text = Singleton<StringsFactory>.Instance.GetString("UI_UPGRADE");
        artUpgradeButton.transform.FindChild("CostLabel").GetComponent<UILabel>().text = MathUtil.GetNumericString(upgradeCost);

        Transform oldIcon = artIcon.transform.Find("Icon");
        if (oldIcon != null)
        {
            NGUITools.Destroy(oldIcon.gameObject);
        }

        string sprite = item.spriteName;
        GameObject icon = Singleton<ItemFactory>.Instance.AddIcon(sprite, artIcon.gameObject, 0.58f, 0.58f);
        icon.name = "Icon";

        // A tap on the artifact's icon lists every artifact held; their details return here.
        UIEventListener.Get(artIcon.gameObject).onClick = delegate(GameObject go)
        {
            gm.viewManager.ShowArtifactsPanel();
        };

        UIEventListener listener = UIEventListener.Get(artUpgradeButton);
        if (listener)
        {
            listener.onPress = delegate(GameObject go, bool pressed)
            {
                if (!pressed)
                {
                    if (pm.GetResourceCount("Gold") < upgradeCost)
                    {
                        ShowErrorMessage(Singleton<StringsFactory>.Instance.GetString("MSG_NO_GOLD"), Singleton<GameManager>.Instance.viewManager.ShowItemPanel);
                    }
                    else
                    {
                        // Captured before RefreshGrid resets highlighted.
                        int slot = highlighted;
                        pm.UseResource("Gold", upgradeCost);
                        artifact.LevelUp();
                        // The pane is redrawn first, so its labels and handlers read the artifact
                        // after LevelUp; the refresh then rebuilds the grid and the same slot is
                        // highlighted again.
                        ShowArtPane(item);
                        RefreshGrid();
                        SetHighlightColor(slot, true);
                    }
                }
            };
        }

        artBreakButton.GetComponentInChildren<UILabel>().text = Singleton<StringsFactory>.Instance.GetString("UI_BREAK");
        artBreakButton.transform.FindChild("CostLabel").GetComponent<UILabel>().text = breakCost.ToString();
        listener = UIEventListener.Get(artBreakButton);
        if (listener)
        {
            listener.onPress = delegate(GameObject go, bool pressed)
            {
                if (!pressed)
                {

                    int itemIndex = item.index;
                    int slot = highlighted;

                    // artifact.Revert runs before the item leaves the list. There is no stackable
                    // branch here, so the selection stays on the same position and slot unless the
                    // item was last.
                    artifact.Revert();
                    pm.AddResource("Gold", breakCost);
                    pm.RemoveItem(itemIndex);
                    RefreshGrid();
                    if (pm.items.Count == itemIndex)
                    {
                        itemIndex--;
                        slot = end - start - 1;
                    }

                    SetHighlightColor(slot, true);
                    ShowActions(itemIndex);
                }
            };
        }
    }

    public void ShowEquipPane(InventoryItem item)
    {
        NGUITools.SetActiveSelf(equipPane, true);
        NGUITools.SetActiveSelf(artPane, false);
        NGUITools.SetActiveSelf(conPane, false);
        NGUITools.SetActiveSelf(expandPane, false);

        equipNameLabel.text = item.name;
        equipDescLabel.text = item.description;

        Equipment equip = (Equipment)item;

        // A blank line separates the description from the bonus lines. Each bonus adds "+value "
        // and a localized stat name; e.g. a bonus of 10 for "Hp" appends "\n+10 " and the UI_HP
        // string. Keys other than Hp, Tap and Dps get the number only.
        if (equip.bonus.Count > 0)
        {
            equipDescLabel.text += "\n";
        }

        foreach (KeyValuePair<string, float> pair in equip.bonus)
        {
            equipDescLabel.text += "\n" + "+" + pair.Value.ToString() + " ";

            switch (pair.Key)
            {
                case "Hp":
                    equipDescLabel.text += Singleton<StringsFactory>.Instance.GetString("UI_HP");
                    break;
                case "Tap":
                    equipDescLabel.text += Singleton<StringsFactory>.Instance.GetString("UI_TAP");
                    break;
                case "Dps":
                    equipDescLabel.text += Singleton<StringsFactory>.Instance.GetString("UI_DPS");
                    break;
            }
        }

        // Breaking equipment pays no gold, and no cost label is set for this button.
        equipBreakButton.GetComponentInChildren<UILabel>().text = Singleton<StringsFactory>.Instance.GetString("UI_BREAK");
        UIEventListener listener = UIEventListener.Get(equipBreakButton);
        if (listener)
        {
            listener.onPress = delegate(GameObject go, bool pressed)
            {
                if (!pressed)
                {
                    int itemIndex = item.index;
                    // Captured before RefreshGrid resets highlighted.
                    int slot = highlighted;

                    pm.RemoveItem(itemIndex);
                    RefreshGrid();
                    if (item.stackable && pm.itemStackCount.ContainsKey(item.id))
                    {
                        SetHighlightColor(itemIndex - start, true);
                        ShowActions(itemIndex);
                    }
                    else
                    {
                        if (itemIndex == pm.items.Count)
                        {
                            itemIndex--;
                            slot = end - start - 1;
                        }

                        SetHighlightColor(slot, true);
                        ShowActions(itemIndex);
                    }
                }
            };
        }
    }

    /// <summary>
    /// Paints the background of slot index in one of two colours. Only the selected colour records
    /// the slot in highlighted, so unselecting a slot leaves highlighted unchanged.
    /// </summary>
    public void SetHighlightColor(int index, bool selected)
    {
        Color color = new Color(0.6f, 0.3f, 0.56f, 1f);

        if (selected)
        {
            color = new Color(0, 1, 0.94f, 1);
            highlighted = index;
        }

        UISprite sprite = gridButtons[index].transform.FindChild("BG").GetComponent<UISprite>();
        sprite.color = color;
    }

    /// <summary>
    /// Keeps the template at element 0 and destroys every clone after it, so the next RefreshGrid
    /// starts from a single button.
    /// </summary>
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


    public void InitPrevButton()
    {
        UIEventListener listener = UIEventListener.Get(prevButton);

        if (listener)
        {
            listener.onPress = delegate(GameObject go, bool pressed)
            {
                if (!pressed)
                {
                    // Moves back one page, rebuilds it, selects slot 0 and shows the page's first
                    // item; e.g. page 1 shows position 16.
                    page--;
                    RefreshGrid();
                    SetHighlightColor(0, true);
                    ShowActions(GRID_COUNT * page);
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
                    // Moves forward one page and, as with the previous button, selects slot 0 and
                    // shows position GRID_COUNT * page.
                    page++;
                    RefreshGrid();
                    SetHighlightColor(0, true);
                    ShowActions(GRID_COUNT * page);
                }
            };
        }
    }

    public void InitCloseButton()
    {
        UIEventListener listener = UIEventListener.Get(closeButton);
        if (listener)
        {
            // In landscape the middle pane this window occupied is emptied; otherwise the missions
            // panel is shown. Either way this panel is removed.
            listener.onClick = delegate(GameObject go)
            {
                if (gm.lansdscape)
                {
                    gm.viewManager.EmptyMidPane();
                }
                else
                {
                    gm.viewManager.ShowMissionsPanel();
                }
                gm.viewManager.RemovePanel(gameObject);
            };
        }
    }

    public void ShowErrorMessage(string message, VoidDelegate postRoutine)
    {
        // Loads the message box prefab from Resources and adds it as a centred panel with an OK
        // label and the given routine, then removes this panel.
        GameObject prefab = Resources.Load("Prefabs/GUI/CustomMessageBox") as GameObject;
        GameObject panel = Singleton<GameManager>.Instance.viewManager.AddPanel(prefab, false, true);
        CustomMessageBox customMessageBox = panel.GetComponent<CustomMessageBox>();
        customMessageBox.PlaceMid();
        customMessageBox.Init(message, Singleton<StringsFactory>.Instance.GetString("UI_OK"), postRoutine, false);
        Singleton<GameManager>.Instance.viewManager.RemovePanel(this.gameObject);
    }
}
