using UnityEngine;

/// <summary>
/// The inventory's own entry for buying room: each use adds EXPAND_SLOTS to PlayerManager.invSlot.
/// ItemPanel charges (expandCount + 1) * 3 gold for it.
/// </summary>
public class InvExpansion : InventoryItem
{
	public const int EXPAND_SLOTS = 4;

	public int expandCount;

	public InvExpansion() : base("InvExpansion")
	{
		spriteName = "expand icon";
		ResolveRoutine = Expand;
	}

	public void Expand()
	{
		expandCount++;
		GameManager.Instance.playerManager.invSlot += EXPAND_SLOTS;
	}
}
