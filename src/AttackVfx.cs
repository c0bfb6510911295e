/*
 * Pooled effect that plays one named Spine animation once. It forwards the animation's "Sound"
 * events to SFXManager and its "Punch" event to the callback given to PlayAnim. It despawns itself
 * to the "Effects" pool once the animation's duration has elapsed. OnSpawned must run before
 * PlayAnim, since it fetches the skeleton component.
 */
using UnityEngine;

public class AttackVfx : MonoBehaviour
{
    public string anim;

    private SkeletonAnimation spineAnim;
    private CountdownTimer timer;
    /// <summary>
    /// Pooled instances are respawned, so this flag keeps the event handler from being added again
    /// on each spawn.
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
                    // The handler reads the field when the event fires, so a reused instance calls
                    // the latest callback.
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
        // The duration is read from the skeleton data so the despawn timer matches the clip's
        // length.
        float duration = this.spineAnim.Skeleton.Data.FindAnimation(anim).Duration;
        this.spineAnim.state.SetAnimation(0, anim, false);
        timer = new CountdownTimer(duration);
    }

    void Update()
    {
        if (timer != null)
        {
            timer.Update();
            if (timer.HasElapsed())
            {
                // Clearing the timer before despawning keeps later Update calls from despawning
                // again.
                timer = null;
                GameManager.Instance.Despawn("Effects", this.transform);
            }
        }
    }
}   
