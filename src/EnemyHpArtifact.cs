/*
 * Adds reduction to MathUtil.enemyHpReduction on resolve and subtracts it on revert; the total is
 * a static shared by every artifact of this kind, so each instance adds its own share.
 */
using UnityEngine;

public class EnemyHpArtifact : Artifact
{
	public float reduction;

	public EnemyHpArtifact(string id) : base(id)
	{
		ResolveRoutine = ResolveEffect;
		Revert = RevertEffect;
	}

	public void RevertEffect()
	{
		MathUtil.enemyHpReduction -= reduction;
	}

	public void ResolveEffect()
	{
		description = Singleton<StringsFactory>.Instance.GetString(id + "_DESC", new string[]{ MathUtil.GetNumericString(reduction)});
		MathUtil.enemyHpReduction += reduction;
	}

	public override void UpdateValues()
	{
		reduction = MathUtil.GetArtifactScaledValue(this, reduction);
		cost = MathUtil.GetArtifactCost(this);
	}

	public override Artifact Copy()
	{
		// Copy brings reduction along with the base fields.
		EnemyHpArtifact copy = new EnemyHpArtifact(id);
		Artifact.CopyAttributes(this, copy);
		copy.reduction = reduction;

		return copy;
	}
}
