/*
 * Adds reduction to the shared MathUtil.speedReduction total on resolve and subtracts the same
 * amount on revert, so the two cancel only if reduction is unchanged between them.
 */
using UnityEngine;

public class AttackSpeedArtifact : Artifact
{
	public float reduction;

	public AttackSpeedArtifact(string id) : base(id)
	{
		ResolveRoutine = ResolveEffect;
		Revert = RevertEffect;
	}

	public void RevertEffect()
	{
		MathUtil.speedReduction -= reduction;
	}

	public void ResolveEffect()
	{
		// The text shows reduction as a truncated percent, e.g. 0.25 gives "25".
		description = Singleton<StringsFactory>.Instance.GetString(id + "_DESC", new string[]{ ((int)(reduction*100)).ToString() });
		MathUtil.speedReduction += reduction;
	}

	public override void UpdateValues()
	{
		reduction = MathUtil.GetArtifactScaledValue(this, reduction);
		cost = MathUtil.GetArtifactCost(this);
	}

	public override Artifact Copy()
	{
		AttackSpeedArtifact copy = new AttackSpeedArtifact(id);
		Artifact.CopyAttributes(this, copy);
		copy.reduction = reduction;

		return copy;
	}
}
