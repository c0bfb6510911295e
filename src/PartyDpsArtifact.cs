/*
 * Adds addDps to MathUtil.addDps on resolve and removes it on revert; the description uses the
 * value as formatted by GetNumericString.
 */
using UnityEngine;

public class PartyDpsArtifact : Artifact
{
	public float addDps;

	public PartyDpsArtifact(string id) : base(id)
	{
		ResolveRoutine = ResolveEffect;
		Revert = RevertEffect;
	}

	public void RevertEffect()
	{
		MathUtil.addDps -= addDps;
	}

	public void ResolveEffect()
	{
		description = Singleton<StringsFactory>.Instance.GetString(id + "_DESC", new string[]{ MathUtil.GetNumericString(addDps)});
		MathUtil.addDps += addDps;
	}

	public override void UpdateValues()
	{
		addDps = MathUtil.GetArtifactScaledValue(this, addDps);
		cost = MathUtil.GetArtifactCost(this);
	}

	public override Artifact Copy()
	{
		PartyDpsArtifact copy = new PartyDpsArtifact(id);
		Artifact.CopyAttributes(this, copy);
		// The copy carries addDps along with the base fields set by CopyAttributes.
		copy.addDps = addDps;

		return copy;
	}
}
