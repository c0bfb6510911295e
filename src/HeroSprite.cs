/*
 * Drives one hero's on-screen sprite, a Spine skeleton whose bounding-box collider anchors a UI
 * lifebar and an optional countdown label, which Update re-projects from the world camera into the
 * UI camera every frame. MarkAsInactive swaps in a fixed skeleton with the enemy skin and shows
 * the countdown, while MarkAsActive reloads the stored skeleton and skin; both rebuild the
 * collider, reset the skeleton and re-read the attack timing. The shared tweener holds the current
 * punch or shake, and each new one completes the old one first. Punch events from the skeleton run
 * attackRoutine and Sound events play a sound.
 */
using UnityEngine;
using DG.Tweening;
using Spine;
using PathologicalGames;

public class HeroSprite : MonoBehaviour
{
    [HideInInspector]
    public SkeletonAnimation spineAnim;
    [HideInInspector]
    public float attackTime;
    [HideInInspector]
    public string attackEffect;
    [HideInInspector]
    public float attackDuration;
    public tk2dSprite shadowSprite;
    /// <summary>
    /// The running punch or shake; it is completed and killed before a replacement starts, so moves
    /// never stack.
    /// </summary>
    Tweener tweener;
    /// <summary>
    /// Run on each Punch event; while null, the event does nothing.
    /// </summary>
    public VoidDelegate attackRoutine;
    public CustomProgressBar lifebar;
    [HideInInspector]
    public UICamera uiCamera;
    /// <summary>
    /// Captured in Awake; Return tweens back to this point.
    /// </summary>
    Vector3 startPos;
    public UILabel deathTimeLabel;
    public CountdownTimer deathTimer;
    /// <summary>
    /// Name of the asset under Resources/SkeletonData that MarkAsActive loads back.
    /// </summary>
    [HideInInspector]
    public string origSpineAnim;
    /// <summary>
    /// Saved by MarkAsInactive before it switches to the enemy skin, and restored by MarkAsActive.
    /// </summary>
    [HideInInspector]
    public string origSkinName;
    /// <summary>
    /// Collider tracking the CharBounds slot; its bounds place the lifebar and spawned effects, and
    /// RefreshCollider replaces it.
    /// </summary>
    BoundingBoxFollower follower;
    [HideInInspector]
    public int index;
    // Use this for initialization
    void Awake()
    {
        spineAnim = GetComponent<SkeletonAnimation>();
        uiCamera = FindObjectOfType<UICamera>();
        startPos = transform.position;
        follower = GetComponent<BoundingBoxFollower>();
        HideTime();
    }

    void Start()
    {
        UpdateLifebarPos();
    }

    /// <summary>
    /// Undoes OnDisable: the lifebar shows again at full value, and the shadow gets its white
    /// colour and fixed offset back.
    /// </summary>
    void OnEnable()
    {
        UpdateLifebarPos();
        lifebar.SetValue(1,"Damage");
        NGUITools.SetActiveSelf(lifebar.gameObject, true);
        shadowSprite.color = Color.white;
        shadowSprite.transform.localPosition = new Vector3(0f, -0.1f, 0f);
    }

    void OnDisable()
    {
        NGUITools.SetActiveSelf(lifebar.gameObject, false);
        HideTime();
    }

    // Update is called once per frame
    void Update()
    {
        // Only the text depends on the timer; whether the label shows is set by ShowTime and
        // HideTime.
        if (deathTimer != null)
            UpdateTime();
        UpdateLifebarPos();
    }

    public void ShowTime()
    {
        if (deathTimeLabel != null)
            NGUITools.SetActiveSelf(deathTimeLabel.gameObject, true);
    }

    public void HideTime()
    {
        if (deathTimeLabel != null)
            NGUITools.SetActiveSelf(deathTimeLabel.gameObject, false);
    }

    /// <summary>
    /// Formats the remaining seconds as [days:][hh:]mm:ss, and hours appear whenever days do; e.g.
    /// 125 s gives 02:05, 3725 s gives 01:02:05, and 90061 s gives 1:01:01:01.
    /// </summary>
    public void UpdateTime()
    {

        deathTimeLabel.text = string.Empty;
        System.TimeSpan t = System.TimeSpan.FromSeconds(deathTimer.GetRemainingTime());
        string answer = string.Empty;
        if (t.Days > 0)
        {
            answer += t.Days.ToString();
        }
        if ((t.Hours > 0) || (answer.Length > 0))
        {
            if (answer.Length > 0)
            {
                answer += ":";
            }
            answer += t.Hours.ToString("D2");
        }
        // The separator is added only after a days or hours part was written.
        if (answer.Length > 0)
        {
            answer += ":";
        }
        answer += t.Minutes.ToString("D2") + ":" + t.Seconds.ToString("D2");
        deathTimeLabel.text = answer;
    }

    /// <summary>
    /// The new follower targets the CharBounds slot, so the collider matches the skeleton now
    /// assigned.
    /// </summary>
    public void RefreshCollider()
    {
        if (follower != null)
            Destroy(follower);
        BoundingBoxFollower newFollower = gameObject.AddComponent<BoundingBoxFollower>();
        newFollower.slotName = "CharBounds";
        follower = newFollower;
    }

    /// <summary>
    /// Puts the bar above the top centre of the collider: world point to screen through the main
    /// camera, then screen to UI space, with z set to 0. E.g. bounds x from 1 to 3 with top 2 give
    /// (2, 2, 0). With no collider, nothing moves.
    /// </summary>
    public void UpdateLifebarPos()
    {
        if (follower != null && follower.CurrentCollider != null)
        {
            var bounds = follower.CurrentCollider.bounds;
            Vector3 barPos = new Vector3((bounds.min.x + bounds.max.x)/2f, bounds.max.y, 0f);
            Vector3 screenPos = Camera.main.WorldToScreenPoint(barPos);
            Vector3 uiPos = uiCamera.cachedCamera.ScreenToWorldPoint(screenPos);
            uiPos.z = 0;
            lifebar.transform.position = uiPos + new Vector3(0,0.05f,0f);
            if (deathTimeLabel != null)
            {
                deathTimeLabel.transform.position = lifebar.transform.position;
            }
        }
    }

    public void Return()
    {
        // Curves back to startPos through a point up and left of the current position over 0.3 s,
        // then restores normal animation speed.
        transform.DOPath(new Vector3[2] { transform.position + new Vector3(-0.4f,0.6f,0), startPos }, 0.3f, PathType.CatmullRom, PathMode.TopDown2D).SetEase(Ease.OutBack).OnComplete(()=>{
            spineAnim.state.TimeScale = 1f;

        });
    }

    public void MarkAsInactive()
    {
        if (tweener != null)
            tweener.Kill(true);
        spineAnim.skeletonDataAsset = Resources.Load("SkeletonData/WillowispSkeleton") as SkeletonDataAsset;
        // Read before the next line overwrites it, so MarkAsActive can restore the skin.
        origSkinName = spineAnim.initialSkinName;
        spineAnim.initialSkinName = "enemy";
        RefreshCollider();
        spineAnim.Reset();
        spineAnim.state.SetAnimation(0, "idle",true);
        // Comes after Reset because it reads the attack animation from the skeleton just loaded.
        AddAnimEvent();
        ShowTime();
    }

    public void MarkAsActive()
    {
        // The as-cast yields null if the loaded object is not a SkeletonDataAsset.
        SkeletonDataAsset heroDataAsset = Resources.Load("SkeletonData/" + origSpineAnim) as SkeletonDataAsset;
        spineAnim.skeletonDataAsset = heroDataAsset;
        spineAnim.initialSkinName = origSkinName;
        RefreshCollider();
        spineAnim.Reset();
        AddAnimEvent();
        HideTime();
        if(GameManager.battleMode)
            spineAnim.state.SetAnimation(0, "idle", true);
        else
            spineAnim.state.SetAnimation(0, "walk", true);
        transform.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// The angle towards the source plus π points directly away from it, so the punch is one unit
    /// away; e.g. a source straight to the right (angle 0) gives the vector (-1, 0, 0).
    /// </summary>
    public void PunchSprite(Vector3 sourcePos, int distance = 5)
    {
        if (tweener != null)
            tweener.Kill(true);
        Vector3 sPos = transform.position;
        float rotation = Mathf.PI + Mathf.Atan2(sourcePos.y - sPos.y, sourcePos.x - sPos.x);
        float x = Mathf.Cos(rotation);
        float y = Mathf.Sin(rotation);
        Vector3 movePoint = new Vector3(x,y, 0f);
        tweener = transform.DOPunchPosition(movePoint, 0.3f, 30, 4, false);
    }

    /// <summary>
    /// Needs a current collider, because both effect methods read its bounds.
    /// </summary>
    public Transform AddCenterEffect(string prefabName)
    {
        Vector3 boundsCenter = follower.CurrentCollider.bounds.center;
        return GameManager.Instance.Spawn("Effects", prefabName, boundsCenter, Quaternion.identity);
    }

    public Transform AddFrontEffect(string prefabName)
    {
        var bounds = follower.CurrentCollider.bounds;
        // Right edge of the collider, at mid height.
        Vector3 spawnPoint = new Vector3(bounds.max.x, bounds.center.y, bounds.center.z);
        return GameManager.Instance.Spawn("Effects", prefabName, spawnPoint, Quaternion.identity);
    }

    public void RemoveAnimEvent()
    {
        spineAnim.state.Event -= AnimEvent;
        attackTime = 0f;
        attackDuration = 0f;
        attackEffect = null;
    }

    /// <summary>
    /// Subscribes AnimEvent and reads the attack's length, then scans its event timelines for Punch
    /// events, keeping the last one found. Frames holds each event's key time at the same index.
    /// When Int is 1, the trimmed string gets the Player suffix, e.g. " Slash " becomes
    /// SlashPlayer.
    /// </summary>
    public void AddAnimEvent()
    {
        spineAnim.state.Event += AnimEvent;
        Spine.Animation attackAnimation = spineAnim.Skeleton.Data.FindAnimation("attack");
        attackDuration = attackAnimation.Duration;
        foreach (Spine.Timeline timeline in attackAnimation.timelines)
        {
            if (timeline is Spine.EventTimeline)
            {
                Spine.EventTimeline eventTimeline = (Spine.EventTimeline)timeline;
                Spine.Event e;
                
                for (int i = 0; i < eventTimeline.Events.Length; i++)
                {
                    e = eventTimeline.Events[i];
                    if(e != null && e.Data.Name == "Punch")
                    {
                        if(e.Int == 1)
                            attackEffect = string.Concat(e.String.Trim(), "Player");
                        else
                            attackEffect = e.String == null? null : e.String.Trim();
                        attackTime = eventTimeline.Frames[i];
                    }
                }
            }
        }
    }

    public void ShakeSprite()
    {
        if (tweener != null)
            tweener.Kill(true);
        tweener = transform.DOShakePosition(0.5f, 1f, 10, 90, false);
    }

    public void AnimEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if(e.Data.name == "Sound")
        {
            SFXManager.Instance.Play(e.String.Trim(), 1f);
        }
        else if(e.Data.name == "Punch")
        {
            if(attackRoutine != null)
                attackRoutine.Invoke();
        }
        else if (e.Data.name == "Effect")
        {
        }
    }

    /// <summary>
    /// Spawns the boost effect as a child at this transform's origin, then tints the skeleton from
    /// white to blue over 0.5 s. Only when that finishes does a second 0.5 s tween bring it back to
    /// white.
    /// </summary>
    public void AnimateBoost()
    {
        Transform burstEffect = PoolManager.Pools["Effects"].Spawn("VFXBoost", transform);
        burstEffect.localPosition = Vector3.zero;
        Color newCol = Color.white;
        spineAnim.Skeleton.SetColor( newCol );
        DOTween.To( ()=>newCol, c=>newCol = c, new Color(0.45f,0.45f,1f,1f), 0.5f).SetEase(Ease.InQuad).OnUpdate(()=>{
             spineAnim.Skeleton.SetColor( newCol );
        }).OnComplete(()=>{
            DOTween.To( ()=>newCol, c=>newCol = c, Color.white, 0.5f).SetEase(Ease.InQuad).OnUpdate(()=>{
                 spineAnim.Skeleton.SetColor( newCol );
            });
        });
    }
}
