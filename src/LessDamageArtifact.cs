/*
 * Adds lessDamage to MathUtil.lessDamage on resolve and removes it on revert, so the shared total
 * is the sum of the amounts resolved and not reverted.
 */
using UnityEngine;

public class LessDamageArtifact : Artifact
{
	public float lessDamage;

	public LessDamageArtifact(string id) : base(id)
	{
		ResolveRoutine = ResolveEffect;
		Revert = RevertEffect;
	}

	public void RevertEffect()
	{
		MathUtil.lessDamage -= lessDamage;
	}

	public void ResolveEffect()
	{
		description = Singleton<StringsFactory>.Instance.GetString(id + "_DESC", new string[]{ MathUtil.GetNumericString(lessDamage)});
		MathUtil.lessDamage += lessDamage;
	}

	public override void UpdateValues()
	{
		// LevelUp calls this between revert and resolve, so the rescaled value is what goes back
		// into the total.
		lessDamage = MathUtil.GetArtifactScaledValue(this, lessDamage);
		cost = MathUtil.GetArtifactCost(this);
	}

	public override Artifact Copy()
	{
		LessDamageArtifact copy = new LessDamageArtifact(id);
		Artifact.CopyAttributes(this, copy);
		copy.lessDamage = lessDamage;

		return copy;
	}


}
