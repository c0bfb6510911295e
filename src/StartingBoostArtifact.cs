/*
 * Adds startingBoost to the player's startingBoost on resolve and removes it on revert.
 * StartMission copies that player value into boostExp only for a mission not started from a save,
 * so a change affects the next new mission.
 */
using UnityEngine;

public class StartingBoostArtifact : Artifact 
{
	public float startingBoost;

	public StartingBoostArtifact(string id) : base(id)
	{
		ResolveRoutine = ResolveEffect;
		Revert = RevertEffect;
	}

	public void RevertEffect()
	{
		GameManager.Instance.playerManager.startingBoost -= startingBoost;
	}

	public void ResolveEffect()
	{
		description = Singleton<StringsFactory>.Instance.GetString(id + "_DESC", new string[]{ MathUtil.GetNumericString(startingBoost)});
		GameManager.Instance.playerManager.startingBoost += startingBoost;
	}

	public override void UpdateValues()
	{
		startingBoost = MathUtil.GetArtifactScaledValue(this, startingBoost);
		cost = MathUtil.GetArtifactCost(this);
	}

	public override Artifact Copy()
	{
		StartingBoostArtifact copy = new StartingBoostArtifact(id);
		Artifact.CopyAttributes(this, copy);
		copy.startingBoost = startingBoost;

		return copy;
	}
}
