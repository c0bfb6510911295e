/*
 * Adds encounterCoef to MathUtil.encounterLevelCoef on resolve and removes it on revert, following
 * the base LevelUp order of revert, rescale, resolve.
 */
using UnityEngine;

public class EncounterArtifact : Artifact
{
	public float encounterCoef;

	public EncounterArtifact(string id) : base(id)
	{
		ResolveRoutine = ResolveEffect;
		Revert = RevertEffect;
	}

	public void RevertEffect()
	{
		MathUtil.encounterLevelCoef -= encounterCoef;
	}

	public void ResolveEffect()
	{
		// Unlike the other artifacts, the description takes no arguments, so the text does not
		// show encounterCoef.
		description = Singleton<StringsFactory>.Instance.GetString(id + "_DESC");
		MathUtil.encounterLevelCoef += encounterCoef;
	}

	public override void UpdateValues()
	{
		encounterCoef = MathUtil.GetArtifactScaledValue(this, encounterCoef);
		cost = MathUtil.GetArtifactCost(this);
	}

	public override Artifact Copy()
	{
		EncounterArtifact copy = new EncounterArtifact(id);
		Artifact.CopyAttributes(this, copy);
		copy.encounterCoef = encounterCoef;

		return copy;
	}
}
