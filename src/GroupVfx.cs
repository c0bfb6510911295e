/*
 * Pooled skill effect that plays one named Spine animation once and despawns to the "Effects" pool
 * when it ends. Its animation events drive four actions. "Sound" plays through SFXManager, and
 * "Punch" calls the callback given to PlayAnim. "Effect" spawns an effect on one character, and
 * "Shake" shakes one character. The party flag decides whether character slots refer to party
 * members or monsters. OnSpawned must run before PlayAnim because it fetches the skeleton.
 */
using UnityEngine;
using PathologicalGames;

public class GroupVfx : MonoBehaviour
{
    public string anim;
    /// <summary>
    /// True targets partyView.members and false targets monsterView.monsters; it is hidden in the
    /// Inspector, so the spawner sets it.
    /// </summary>
    [HideInInspector]
    public bool party = false;
    /// <summary>
    /// Appended to the effect name from each "Effect" event, so " Spark " with suffix "Red" becomes
    /// "SparkRed".
    /// </summary>
    [HideInInspector]
    public string effectSuffix;

    private SkeletonAnimation spineAnim;
    private CountdownTimer timer;
    /// <summary>
    /// Pooled instances are respawned, so this flag keeps the event handler from being added more
    /// than once.
    /// </summary>
    private bool hasEvent = false;
    private VoidDelegate skillRoutine;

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
                    if (skillRoutine != null)
                    {
                        skillRoutine();
                    }
                }
                else if( e.Data.name == "Effect")
                {
                    // The event's Int is a 1-based slot: Int 2 targets index 1, and Int 0 gives
                    // -1, which is ignored.
                    int index = e.Int - 1;
                    string effectName = e.String.Trim() + effectSuffix;
                    if (index >= 0)
                    {
                        SpawnCharEffect(effectName, index);
                    }
                }
                else if (e.Data.name == "Shake")
                {
                    int index = e.Int - 1;
                    if (index >= 0)
                    {
                        ShakeChar(index);
                    }
                }

            };
            this.hasEvent = true;
        }
    }

    public void SpawnCharEffect(string effectName, int index)
    {
        // Falls back to "BuffVFXDefault" when the Effects pool has no prefab with that name.
        effectName = PoolManager.Pools["Effects"].prefabs.ContainsKey(effectName) ? effectName : "BuffVFXDefault";
        if (party)
        {
            // An index beyond the list is silently ignored rather than throwing.
            if (index >= GameManager.Instance.viewManager.partyView.members.Count)
            {
                return;
            }
            HeroSprite member = GameManager.Instance.viewManager.partyView.members[index];
            // Members that are disabled or inactive get no effect.
            if (member.isActiveAndEnabled)
            {
                PoolManager.Pools["Effects"].Spawn(effectName, member.transform.position, Quaternion.identity);
            }
        }
        else 
        {
            if (index >= GameManager.Instance.viewManager.monsterView.monsters.Count)
            {
                return;
            }
            MonsterSprite monster = GameManager.Instance.viewManager.monsterView.monsters[index];
            if (monster.isActiveAndEnabled)
            {
                PoolManager.Pools["Effects"].Spawn(effectName, monster.transform.position, Quaternion.identity);
            }
        }
    }

    public void ShakeChar(int index)
    {
        if (party)
        {
            if (index >= GameManager.Instance.viewManager.partyView.members.Count)
            {
                return;
            }
            GameManager.Instance.viewManager.partyView.members[index].ShakeSprite();                    
        }
        else 
        {
            // Same bounds rule as SpawnCharEffect, applied to the monster list.
            if (index >= GameManager.Instance.viewManager.monsterView.monsters.Count)
            {
                return;
            }
            GameManager.Instance.viewManager.monsterView.monsters[index].ShakeSprite();                    
        }
    }

    public void PlayAnim(VoidDelegate postRoutine)
    {
        this.skillRoutine = postRoutine;
        // The duration comes from the skeleton data so the despawn timer matches the clip.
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
                // Clearing the timer first keeps later Update calls from despawning twice.
                timer = null;
                GameManager.Instance.Despawn("Effects", this.transform);
            }
        }
    }
}   
