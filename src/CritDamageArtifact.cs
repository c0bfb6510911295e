/*
 * Adds addCrit to the player's critBuff, reached through GameManager.Instance, so it can only
 * resolve or revert after Start has created playerManager.
 */
using UnityEngine;

public class CritDamageArtifact : Artifact
{
	public float addCrit;

	public CritDamageArtifact(string id) : base(id)
	{
		ResolveRoutine = ResolveEffect;
		Revert = RevertEffect;
	}

	public void RevertEffect()
	{
		GameManager.Instance.playerManager.critBuff -= addCrit;
	}

	public void ResolveEffect()
	{
		// GetNumericString formats addCrit for the localized id_DESC text, which is rebuilt
		// whenever the effect resolves.
		description = Singleton<StringsFactory>.Instance.GetString(id + "_DESC", new string[]{ MathUtil.GetNumericString(addCrit)});
		GameManager.Instance.playerManager.critBuff += addCrit;
	}

	public override void UpdateValues()
	{
		addCrit = MathUtil.GetArtifactScaledValue(this, addCrit);
		cost = MathUtil.GetArtifactCost(this);
	}

	public override Artifact Copy()
	{
		CritDamageArtifact copy = new CritDamageArtifact(id);
		Artifact.CopyAttributes(this, copy);
		copy.addCrit = addCrit;

		return copy;
	}
}
