/*
 * Contributes addBoost to the shared MathUtil.addBoost total: ResolveEffect adds it and
 * RevertEffect subtracts the same field, so the field must not change between the two except
 * through LevelUp.
 */
using UnityEngine;

public class BoostExpArtifact : Artifact
{
	public float addBoost;

	public BoostExpArtifact(string id) : base(id)
	{
		ResolveRoutine = ResolveEffect;
		Revert = RevertEffect;
	}

	public void RevertEffect()
	{
		MathUtil.addBoost -= addBoost;
	}

	public void ResolveEffect()
	{
		description = Singleton<StringsFactory>.Instance.GetString(id + "_DESC", new string[]{ MathUtil.GetNumericString(addBoost) });
		MathUtil.addBoost += addBoost;
	}

	public override void UpdateValues()
	{
		addBoost = MathUtil.GetArtifactScaledValue(this, addBoost);
		cost = MathUtil.GetArtifactCost(this);
	}

	public override Artifact Copy()
	{
		BoostExpArtifact copy = new BoostExpArtifact(id);
		Artifact.CopyAttributes(this, copy);
		// Copy carries addBoost over; level stays at the constructor's 1.
		copy.addBoost = addBoost;

		return copy;
	}
}
