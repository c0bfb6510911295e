using System;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Singleton that owns the global time scale; timeCurr is copied into Time.timeScale every frame,
/// so tweens should drive timeCurr, not Time.timeScale.
/// </summary>
public class TimeManager : Singleton<TimeManager> 
{
    public float timeCurr { get; set; }
    public float timeGoal;
    public bool timeLock;
    public Tween timeTween;

    GameManager gm;
    HeroSprite playerSprite;

    void Awake() 
    {
        timeCurr = 1.0f;
        timeLock = false;
        gm = Singleton<GameManager>.Instance;
        playerSprite = gm.viewManager.partyView.playerSprite;
    }

    void Update()
    {
        // Runs every frame, so any direct write to Time.timeScale elsewhere is overwritten here.
        Time.timeScale = timeCurr;
    }

    public void SetTapEnabled(bool enabled)
    {
        NGUITools.SetActiveSelf(gm.viewManager.tapArea.gameObject, enabled);
    }

    public void StartMission(float travelTime)
    {
        // Held for the whole mission ramp so SpeedChange calls without force are ignored until the
        // slow-down finishes.
        timeLock = true;
        SetTapEnabled(false);
        float halfTime = travelTime / 2.0F;

        float playerTime = 0.1f;

        // The player's Spine animation starts at a tenth of its speed, which offsets the game
        // speeding up to 15x while the ramp runs.
        playerSprite.spineAnim.state.TimeScale = playerTime;

        // First half eases game time up to 15x; only the first stage is stored in timeTween, and
        // the stages started in its OnComplete have this as their target, so Reset kills them all.
        timeTween = DOTween.To(()=> timeCurr, t => timeCurr = t, 15f, halfTime).SetEase(Ease.OutExpo).OnComplete(() => 
            {
                DOTween.To(()=> timeCurr, t => timeCurr = t, 1f, halfTime).SetEase(Ease.InQuint).SetTarget(this).OnComplete(() =>
                    {
                        SetTapEnabled(true);
                        timeLock = false;
                    });
                // Runs a quarter longer than the time ramp, e.g. travelTime 4 gives 2s down to 1x
                // but 2.5s for the player to reach normal speed.
                DOTween.To(()=> playerTime, p => playerTime = p, 1f, halfTime * 1.25f).SetEase(Ease.InExpo).SetTarget(this).OnUpdate(() =>
                    {
                        playerSprite.spineAnim.state.TimeScale = playerTime;
                    });
            });

        // The overlay fades from opaque black to clear over the same 1.25 x halfTime.
        Color overCol = new Color(0f,0f,0f,1f);
        DOTween.To(()=> overCol, c => overCol = c, new Color(0f, 0f, 0f, 0f), halfTime * 1.25f).OnUpdate(() =>
            {
                Singleton<GameManager>.Instance.viewManager.overlay.color = overCol;
            }).SetEase(Ease.OutQuad);
    }

    /// <summary>
    /// With force, a running SpeedChange tween is killed so two tweens never fight over timeCurr.
    /// </summary>
    public void SpeedChange(float speed, float duration = 1.0f, bool force = false)
    {
        if(timeLock && !force)
        {
            return;
        }
        else if(force)
        {
            // A killed tween never runs its OnComplete, so the lock it held is released here.
            if(DOTween.Kill("SpeedChange") > 0)
            {
                timeLock = false;
            }
        }
        // Zero duration sets the speed at once and leaves timeLock untouched.
        if(duration == 0)
        {
            timeCurr = speed;
        }
        else
        {
            timeLock = true;
            DOTween.To(()=> timeCurr, t => timeCurr = t, speed, duration).SetId("SpeedChange").SetEase(Ease.OutQuint).OnComplete(() =>
                {
                    timeLock = false;
                });
        }
    }

    public void Reset()
    {
        if(timeTween != null)
        {
            timeTween.Kill();
            timeTween = null;
        }
        // The ramp's later stages go too, and what its end sets is set here: taps and the
        // player's speed.
        DOTween.Kill(this);
        SetTapEnabled(true);
        playerSprite.spineAnim.state.TimeScale = 1f;
        // Unlocks and restores normal speed even if a tween was midway.
        timeCurr = 1.0f;
        timeLock = false;
    }
}
