using UnityEngine;

/// <summary>
/// A hero's figure inside a panel: Refresh swaps in the hero's skeleton and skin and plays idle.
/// </summary>
public class SpineSnapper : MonoBehaviour
{
	public SkeletonAnimation spineAnim;

	public void Refresh(string spineName, string skin)
	{
		SkeletonDataAsset skeleton = Singleton<PartyFactory>.Instance.GetSkeleton(spineName);
		spineAnim.skeletonDataAsset = skeleton;
		// Same fallback as the profile: a skin the skeleton lacks would fail on Reset.
		spineAnim.initialSkinName = skeleton.GetSkeletonData(true).FindSkin(skin) != null ? skin : "default";
		spineAnim.Reset();
		spineAnim.state.SetAnimation(0, "idle", true);
	}
}
