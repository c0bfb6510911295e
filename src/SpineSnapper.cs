using UnityEngine;

/// <summary>
/// A hero's figure inside a panel: Refresh swaps in the hero's skeleton and skin and plays idle.
/// </summary>
public class SpineSnapper : MonoBehaviour
{
	public SkeletonAnimation spineAnim;

	public void Refresh(string spineName, string skin)
	{
		spineAnim.skeletonDataAsset = Singleton<PartyFactory>.Instance.GetSkeleton(spineName);
		spineAnim.initialSkinName = skin;
		spineAnim.Reset();
		spineAnim.state.SetAnimation(0, "idle", true);
	}
}
