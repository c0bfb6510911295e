// Stand-in for spine-unity's SkeletonRenderer: the component that holds a skeleton made from a SkeletonDataAsset.
using System;
using UnityEngine;

namespace Spine.Unity
{
	/// <summary>
	/// Builds its skeleton on first use (or on Reset) from skeletonDataAsset, the placeholder
	/// default skeleton when none is set, with initialSkinName as its skin.
	/// </summary>
	public class SkeletonRenderer : MonoBehaviour
	{
		public SkeletonDataAsset skeletonDataAsset;
		public string initialSkinName = "default";
		[NonSerialized]
		public bool valid;
		Skeleton skeletonInstance;

		public Skeleton skeleton
		{
			get
			{
				Initialize(false);
				return skeletonInstance;
			}
		}

		public Skeleton Skeleton
		{
			get { return skeleton; }
		}

		/// <summary>
		/// Rebuilds the skeleton, e.g. after skeletonDataAsset or initialSkinName changed.
		/// </summary>
		public virtual void Reset()
		{
			Initialize(true);
		}

		public virtual void Initialize(bool overwrite)
		{
			if (valid && !overwrite)
				return;
			SkeletonDataAsset asset = skeletonDataAsset != null ? skeletonDataAsset : SkeletonDataAsset.Load("SkeletonData/Default");
			skeletonInstance = new Skeleton(asset.GetSkeletonData(false));
			if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default")
				skeletonInstance.SetSkin(initialSkinName);
			valid = true;
		}
	}
}
