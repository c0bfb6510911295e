/*
 * Adds addRegen to the shared MathUtil.addRegen total on resolve and removes it on revert;
 * LevelUp's revert-before-rescale order keeps an old level's value out of the total.
 */
using UnityEngine;

public class BattleHealArtifact : Artifact
{
	public float addRegen;

	public BattleHealArtifact(string id) : base(id)
	{
		ResolveRoutine = ResolveEffect;
		Revert = RevertEffect;
	}

	public void RevertEffect()
	{
		MathUtil.addRegen -= addRegen;
	}

	public void ResolveEffect()
	{
		// The description is rebuilt on each resolve, so it shows the value after the latest
		// rescale.
		description = Singleton<StringsFactory>.Instance.GetString(id + "_DESC", new string[]{ MathUtil.GetNumericString(addRegen)});
		MathUtil.addRegen += addRegen;
	}

	public override void UpdateValues()
	{
		addRegen = MathUtil.GetArtifactScaledValue(this, addRegen);
		cost = MathUtil.GetArtifactCost(this);
	}

	public override Artifact Copy()
	{
		BattleHealArtifact copy = new BattleHealArtifact(id);
		Artifact.CopyAttributes(this, copy);
		copy.addRegen = addRegen;

		return copy;
	}
}
