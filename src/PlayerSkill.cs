using UnityEngine;

/// <summary>
/// A hero's active skill, used from its button in the party view: Activate applies the effect for
/// duration seconds of game time (timer set while it runs), then Revert takes it back. It can be used
/// again once cooldown seconds have passed since it was used.
/// </summary>
public class PlayerSkill : PartySkill
{
	public string spriteName;
	public float duration;
	public float cooldown;
	public CountdownTimer timer;
	public CountdownTimer cooldownTimer;

	private EnemyGroup deducted;

	public bool IsReady()
	{
		return timer == null && cooldownTimer == null && !member.dead;
	}

	public void Activate()
	{
		if(!IsReady())
		{
			return;
		}
		Resolve();
		timer = new CountdownTimer(duration, false);
		cooldownTimer = new CountdownTimer(cooldown, false);
		CustomLogger.LogBattle("Skill: " + name + " Hero: " + member.name);
	}

	public void Update()
	{
		if(cooldownTimer != null)
		{
			cooldownTimer.Update();
			if(cooldownTimer.HasElapsed())
			{
				cooldownTimer = null;
			}
		}
		// A deduction takes its share of hp from each encounter fought while the skill runs.
		if(timer != null && effect == "Deduct" && GameManager.battleMode && GameManager.Instance.currentEncounter != deducted)
		{
			deducted = GameManager.Instance.currentEncounter;
			deducted.ApplyDeduction(value);
		}
		if(timer != null)
		{
			timer.Update();
			if(timer.HasElapsed())
			{
				Revert();
			}
		}
	}

	/// <summary>
	/// Takes the effect back if it is running; PartyManager.ResetSkills calls it for every hero.
	/// </summary>
	public void Revert()
	{
		if(timer == null)
		{
			return;
		}
		timer = null;
		Unresolve();
	}
}
