using UnityEngine;

/// <summary>
/// Adds a Gold multiplier. Remove and add both use the same value, so they cancel as long as
/// resourceMultiplier does not change in between.
/// </summary>
public class ResourceArtifact : Artifact
{
	public string resourcName;
	public float resourceMultiplier;

	public ResourceArtifact(string id) : base(id)
	{
		ResolveRoutine = ResolveEffect;
		Revert = RevertEffect;
	}

	public void RevertEffect()
	{
		// Always targets "Gold"; resourcName is not read here.
		GameManager.Instance.playerManager.RemoveResourceMultiplier("Gold", resourceMultiplier);
	}

	public void ResolveEffect()
	{
		// The description shows the applied value as a percent, e.g. 1.5 shows "150".
		description = Singleton<StringsFactory>.Instance.GetString(id + "_DESC", new string[]{ ((int)(resourceMultiplier*100)).ToString() });
		GameManager.Instance.playerManager.AddResourceMultiplier("Gold", resourceMultiplier);
	}

	public override void UpdateValues()
	{
		resourceMultiplier = MathUtil.GetArtifactScaledValue(this, resourceMultiplier);
		cost = MathUtil.GetArtifactCost(this);
	}

	public override Artifact Copy()
	{
		ResourceArtifact copy = new ResourceArtifact(id);
		Artifact.CopyAttributes(this, copy);
		copy.resourcName = resourcName;
		copy.resourceMultiplier = resourceMultiplier;

		return copy;
	}

}
