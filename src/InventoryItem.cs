using UnityEngine;

/// <summary>
/// An item held in PlayerManager.items; index is its position in that list. Name and description
/// come from the strings table by id ("id_NAME", "id_DESC").
/// </summary>
public class InventoryItem
{
	public string id;
	public string name;
	public string description;
	public string spriteName;
	public int index;
	public bool stackable;
	/// <summary>
	/// What using the item does; null for items that are only held (summon materials).
	/// </summary>
	public VoidDelegate ResolveRoutine;

	public InventoryItem()
	{
	}

	public InventoryItem(string id)
	{
		this.id = id;
		name = Singleton<StringsFactory>.Instance.GetString(id + "_NAME");
		description = Singleton<StringsFactory>.Instance.GetString(id + "_DESC");
	}
}
