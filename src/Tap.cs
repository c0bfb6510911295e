/*
 * Pooled tap effect that always plays the "tap2" Spine animation once. It forwards "Sound" events
 * to SFXManager and "Punch" to the callback given to PlayAnim. It despawns to the "Effects" pool
 * when the clip's duration elapses. OnSpawned must run before PlayAnim.
 */
using UnityEngine;

public class Tap : MonoBehaviour
{
    private SkeletonAnimation spineAnim;
    private CountdownTimer timer;

    /// <summary>
    /// Stops a respawned pooled instance from adding the event handler again.
    /// </summary>
    private bool hasEvent = false;
    private VoidDelegate attackRoutine;

    void OnSpawned()
    {
        this.spineAnim = this.GetComponent<SkeletonAnimation>();
        if (!this.hasEvent)
        {
            this.spineAnim.state.Event += (state, trackIndex, e) => 
            {
                if (e.Data.name == "Sound")
                {
                    SFXManager.Instance.Play(e.String.Trim());
                }
                else if (e.Data.name == "Punch")
                {
                    // The handler reads this field when the event fires, so it calls the latest
                    // callback given to PlayAnim.
                    if (attackRoutine != null)
                    {
                        attackRoutine.Invoke();
                    }
                }

            };
            this.hasEvent = true;
        }
    }

    public void PlayAnim(VoidDelegate postRoutine)
    {
        this.attackRoutine = postRoutine;
        float duration = this.spineAnim.Skeleton.Data.FindAnimation("tap2").Duration;
        this.spineAnim.state.SetAnimation(0, "tap2", false);
        timer = new CountdownTimer(duration);
    }

    void Update()
    {
        if (timer != null)
        {
            timer.Update();
            if (timer.HasElapsed())
            {
                // Clearing the timer first keeps later Update calls from despawning twice.
                timer = null;
                GameManager.Instance.Despawn("Effects", this.transform);
            }
        }
    }
}   
