using UnityEngine;

/// <summary>
/// Pooled Spine effect that plays its animation once, calls punchDelegate on the "Punch" event and
/// then despawns itself, like AttackVfx. GroundRingCall uses it to land a called hero.
/// </summary>
public class SpineAnimHandler : MonoBehaviour
{
	public string anim = "animation";
	public VoidDelegate punchDelegate;

	private SkeletonAnimation spineAnim;
	private CountdownTimer timer;
	private bool hasEvent = false;

	void OnSpawned()
	{
		spineAnim = GetComponent<SkeletonAnimation>();
		if(!hasEvent)
		{
			spineAnim.state.Event += (state, trackIndex, e) =>
			{
				if(e.Data.name == "Punch" && punchDelegate != null)
				{
					// Cleared first so the routine runs once per spawn.
					VoidDelegate routine = punchDelegate;
					punchDelegate = null;
					routine();
				}
			};
			hasEvent = true;
		}

		spineAnim.state.SetAnimation(0, anim, false);
		timer = new CountdownTimer(spineAnim.Skeleton.Data.FindAnimation(anim).Duration);
	}

	void Update()
	{
		if(timer != null)
		{
			timer.Update();
			if(timer.HasElapsed())
			{
				timer = null;
				GameManager.Instance.Despawn("Effects", transform);
			}
		}
	}
}
