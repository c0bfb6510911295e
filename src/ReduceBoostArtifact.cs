/*
 * Adds reduction to MathUtil.boostReduction on resolve and removes it on revert.
 */
using UnityEngine;

public class ReduceBoostArtifact : Artifact 
{
	public float reduction;

	public ReduceBoostArtifact(string id) : base(id)
	{
		ResolveRoutine = ResolveEffect;
		Revert = RevertEffect;
	}

	public void RevertEffect()
	{
		MathUtil.boostReduction -= reduction;
	}

	public void ResolveEffect()
	{
		// The text shows reduction as a truncated percent: 0.1 gives 10, and 0.125 gives 12
		// because the cast drops the fraction.
		description = Singleton<StringsFactory>.Instance.GetString(id + "_DESC", new string[]{ ((int)(reduction*100)).ToString() });
		MathUtil.boostReduction += reduction;
	}

	public override void UpdateValues()
	{
		reduction = MathUtil.GetArtifactScaledValue(this, reduction);
		cost = MathUtil.GetArtifactCost(this);
	}

	public override Artifact Copy()
	{
		ReduceBoostArtifact copy = new ReduceBoostArtifact(id);
		Artifact.CopyAttributes(this, copy);
		copy.reduction = reduction;

		return copy;
	}
}
