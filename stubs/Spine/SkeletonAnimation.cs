// Stand-in for spine-unity's SkeletonAnimation: a skeleton component that plays its animations on the game's clock.
using UnityEngine;

/// <summary>
/// Advances its AnimationState every frame by Time.deltaTime times timeScale. AnimationName plays an
/// animation on track 0 with the loop flag.
/// </summary>
public class SkeletonAnimation : Spine.Unity.SkeletonRenderer
{
	public float timeScale = 1f;
	public bool loop;
	[SerializeField]
	string _animationName;
	Spine.AnimationState stateInstance;

	public Spine.AnimationState state
	{
		get
		{
			Initialize(false);
			return stateInstance;
		}
	}

	public string AnimationName
	{
		get
		{
			Spine.TrackEntry entry = state.GetCurrent(0);
			return entry == null ? null : entry.Animation.Name;
		}
		set
		{
			if (value == AnimationName)
				return;
			_animationName = value;
			if (string.IsNullOrEmpty(value))
				state.ClearTrack(0);
			else
				state.SetAnimation(0, value, loop);
		}
	}

	/// <summary>
	/// A rebuilt skeleton gets a new AnimationState, so handlers added to the old one are dropped.
	/// </summary>
	public override void Initialize(bool overwrite)
	{
		if (valid && !overwrite)
			return;
		base.Initialize(overwrite);
		stateInstance = new Spine.AnimationState(skeleton.Data);
		if (!string.IsNullOrEmpty(_animationName))
			stateInstance.SetAnimation(0, _animationName, loop);
	}

	void Update()
	{
		state.Update(Time.deltaTime * timeScale);
	}
}
