/*
 * Heals every active party member and the player by baseHeal each time a non-repeating waitTime
 * timer elapses, then restarts the timer. Ticks happen only while a mission is set.
 */
using UnityEngine;

public class RegenArtifact : Artifact 
{
	public float baseHeal; //based on energy
	public float waitTime;
	CountdownTimer timer;

	public RegenArtifact(string id) : base(id)
	{
		ResolveRoutine = ResolveEffect;
		Revert = RevertEffect;
	}

	public void RevertEffect()
	{
		// Dropping the timer stops healing; during LevelUp the resolve then builds a new one, so
		// the wait starts over.
		timer = null;
	}

	public void ResolveEffect()
	{
		description = Singleton<StringsFactory>.Instance.GetString(id + "_DESC", new string[]{ MathUtil.GetNumericString(baseHeal), waitTime.ToString()});
		timer = new CountdownTimer(waitTime, false);
	}

	public override void Update()
	{
		if(timer == null || GameManager.Instance.currentMission == null)
			return;

		timer.Update();
		if(timer.HasElapsed())
		{
			foreach(PartyMember p in GameManager.Instance.partyManager.members)
			{
				p.Heal(baseHeal);
			}

			GameManager.Instance.playerManager.Heal(baseHeal);
			timer.Reset();
		}
	}

	public override void UpdateValues()
	{
		baseHeal = MathUtil.GetArtifactScaledValue(this, baseHeal);
		cost = MathUtil.GetArtifactCost(this);
	}

	public override Artifact Copy()
	{
		RegenArtifact copy = new RegenArtifact(id);
		Artifact.CopyAttributes(this, copy);
		copy.baseHeal = baseHeal;
		// waitTime is copied too, since ResolveEffect needs it for the timer.
		copy.waitTime = waitTime;

		return copy;
	}
}
