using UnityEngine;

/// <summary>
/// A hero's skill effect from the Skills table: effect names what it changes and value by how much.
/// Resolve applies it; Unresolve takes it back. Effects: Dps (party dps multiplier), Crit (the
/// hero's crit chance), Heal (share of max hp, once), Tap (tap damage), Guard (less damage taken),
/// Speed (attack speed reduction), Deduct (monsters' hp, see PlayerSkill.Update); any other effect
/// names a resource whose gains it multiplies (Gold 2 triples gold).
/// </summary>
public class PartySkill
{
	public string name;
	public string effect;
	public float value;
	public PartyMember member;

	public void Resolve()
	{
		Apply(value);
	}

	public void Unresolve()
	{
		// A heal or a deduction cannot be taken back.
		if(effect != "Heal" && effect != "Deduct")
		{
			Apply(-value);
		}
	}

	private void Apply(float amount)
	{
		GameManager gm = GameManager.Instance;
		switch(effect)
		{
			case "Dps":
			gm.partyManager.dpsMultiplier += amount;
			gm.playerManager.UpdateMissionDps();
			gm.viewManager.partyView.RefreshPartyStats();
			break;

			case "Crit":
			member.critChance += amount;
			break;

			case "Heal":
			gm.partyManager.Regen(amount);
			break;

			case "Tap":
			MathUtil.addTapDamage += amount;
			gm.viewManager.partyView.RefreshPartyStats();
			break;

			case "Guard":
			MathUtil.lessDamage += amount;
			break;

			case "Speed":
			MathUtil.speedReduction += amount;
			break;

			case "Deduct":
			break;

			default:
			gm.playerManager.AddResourceMultiplier(effect, amount);
			// An open reward panel tells what its OK now credits.
			gm.enemyManager.RefreshRewards();
			break;
		}
	}
}
