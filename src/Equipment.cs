/*
 * Applies equipment bonuses to a party member by key. Hp raises max hp and refills hp to it, Tap
 * and Dps add to their stats, and any other key is skipped.
 */
using UnityEngine;
using System.Collections.Generic;

public class Equipment : InventoryItem 
{
	public string equipType;
	public float tier;
	public Dictionary<string, float> bonus;

	private static Dictionary<string,int> abf;

	public Equipment()
	{}	

	public void Resolve(PartyMember member)
	{
		foreach(KeyValuePair<string, float> entry in bonus)
		{
			switch(entry.Key)
			{
				case "Hp":
				member.maxHp += entry.Value;
				member.hp = member.maxHp;
				break;

				case "Tap":
				member.tapDamage += entry.Value;
				break;

				case "Dps":
				member.dps += entry.Value;
				break;
			}
		}
	}
}
