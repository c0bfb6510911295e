/*
 * Adds addTapdamage to MathUtil.addTapDamage on resolve and subtracts it on revert, keeping the
 * static total equal to the sum of resolved amounts.
 */
using UnityEngine;

public class TapDamageArtifact : Artifact
{
	public float addTapdamage;

	public TapDamageArtifact(string id) : base(id)
	{
		ResolveRoutine = ResolveEffect;
		Revert = RevertEffect;
	}

	public void RevertEffect()
	{
		MathUtil.addTapDamage -= addTapdamage;
	}

	public void ResolveEffect()
	{
		description = Singleton<StringsFactory>.Instance.GetString(id + "_DESC", new string[]{ MathUtil.GetNumericString(addTapdamage)});
		MathUtil.addTapDamage += addTapdamage;
	}

	public override void UpdateValues()
	{
		// LevelUp calls this after the old value is reverted, so the new value replaces it in the
		// total.
		addTapdamage = MathUtil.GetArtifactScaledValue(this, addTapdamage);
		cost = MathUtil.GetArtifactCost(this);
	}

	public override Artifact Copy()
	{
		TapDamageArtifact copy = new TapDamageArtifact(id);
		Artifact.CopyAttributes(this, copy);
		copy.addTapdamage = addTapdamage;

		return copy;
	}
}
