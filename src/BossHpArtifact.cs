/*
 * Adds reduction to MathUtil.bossHpReduction on resolve and takes it back on revert; resolving
 * twice without a revert in between counts it twice, since both calls only add.
 */
using UnityEngine;

public class BossHpArtifact : Artifact
{
	public float reduction;

	public BossHpArtifact(string id) : base(id)
	{
		ResolveRoutine = ResolveEffect;
		Revert = RevertEffect;
	}

	public void RevertEffect()
	{
		MathUtil.bossHpReduction -= reduction;
	}

	public void ResolveEffect()
	{
		description = Singleton<StringsFactory>.Instance.GetString(id + "_DESC", new string[]{ MathUtil.GetNumericString(reduction)});
		MathUtil.bossHpReduction += reduction;
	}

	public override void UpdateValues()
	{
		// The input is the current reduction, which LevelUp has already reverted from the total.
		reduction = MathUtil.GetArtifactScaledValue(this, reduction);
		cost = MathUtil.GetArtifactCost(this);
	}

	public override Artifact Copy()
	{
		BossHpArtifact copy = new BossHpArtifact(id);
		Artifact.CopyAttributes(this, copy);
		copy.reduction = reduction;

		return copy;
	}
}
