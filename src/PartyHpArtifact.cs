/*
 * Adds addHp to MathUtil.addHp. On both resolve and revert it makes every benched and active party
 * member recompute stats, so the change shows at once.
 */
using UnityEngine;

public class PartyHpArtifact : Artifact
{
	public float addHp;

	public PartyHpArtifact(string id) : base(id)
	{
		ResolveRoutine = ResolveEffect;
		Revert = RevertEffect;
	}

	public void RevertEffect()
	{
		MathUtil.addHp -= addHp;
		// After this recompute during LevelUp, members hold stats without this bonus until
		// ResolveEffect adds the rescaled one.
		UpdatePartyStats();
	}

	public void ResolveEffect()
	{
		description = Singleton<StringsFactory>.Instance.GetString(id + "_DESC", new string[]{ MathUtil.GetNumericString(addHp)});
		MathUtil.addHp += addHp;
		UpdatePartyStats();
	}

	public void UpdatePartyStats(){
		PartyManager partyManager = GameManager.Instance.partyManager;

		foreach(PartyMember member in partyManager.memberBench)
		{
			member.ResolveStatUpgrade();
		}

		foreach(PartyMember member in partyManager.members)
		{
			member.ResolveStatUpgrade();
		}
	}

	public override void UpdateValues()
	{
		addHp = MathUtil.GetArtifactScaledValue(this, addHp);
		cost = MathUtil.GetArtifactCost(this);
	}

	public override Artifact Copy()
	{
		PartyHpArtifact copy = new PartyHpArtifact(id);
		Artifact.CopyAttributes(this, copy);
		copy.addHp = addHp;

		return copy;
	}


}
