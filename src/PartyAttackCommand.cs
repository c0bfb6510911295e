using UnityEngine;

/// <summary>
/// A hero's repeating attack on the encounter's current enemy. The hero plays "attack", the hit
/// lands on the Spine Punch event through HeroSprite.attackRoutine, then the hero goes back to
/// idle. The command's timer is also the hero's attackTimer: once the hero holds another timer (a
/// newer command, or none after going to the bench) this command drops out of the queue.
/// </summary>
public class PartyAttackCommand : TimedCommand
{
	public PartyMember partyMember;

	/// <summary>
	/// Attacks every attackSpeed seconds, less the artifacts' speed reduction share; the first
	/// attack comes after firstDelay.
	/// </summary>
	public void Init(PartyMember member, float firstDelay)
	{
		partyMember = member;
		float interval = GetInterval();
		timer = new CountdownTimer(interval, false);
		timer.AddTime(interval - firstDelay);
		member.attackTimer = timer;
		reset = true;
	}

	public override void Update()
	{
		if(partyMember.attackTimer != timer)
		{
			timer = null;
			return;
		}
		base.Update();
	}

	private float GetInterval()
	{
		return partyMember.attackSpeed * (1 - MathUtil.speedReduction);
	}

	public override void Execute()
	{
		GameManager gm = GameManager.Instance;
		// The speed reduction may have changed since the last attack (skills, artifacts): the run
		// out timer that GameManager re-arms then carries the interval that holds now.
		float interval = GetInterval();
		if(interval != timer.GetDuration())
		{
			timer = new CountdownTimer(interval, false);
			timer.AddTime(interval);
			partyMember.attackTimer = timer;
		}

		// A dead hero skips its turns until revived.
		if(partyMember.dead || partyMember.viewReference == -1 || gm.currentEncounter == null)
			return;

		Enemy target = gm.currentEncounter.GetNextEnemy();
		if(target == null)
			return;

		HeroSprite sprite = gm.viewManager.partyView.members[partyMember.viewReference];
		PartyMember member = partyMember;
		sprite.attackRoutine = delegate()
		{
			sprite.attackRoutine = null;
			// The target may have died or the encounter ended while the swing played.
			if(gm.currentEncounter == null || target.dead || member.dead)
				return;

			float damage = member.GetCurrentDPS() * member.attackSpeed;
			bool crit = Random.value < member.critChance;
			if(crit)
			{
				damage *= Random.Range(Constants.HERO_MIN_CRIT, Constants.HERO_MAX_CRIT) + gm.playerManager.critBuff;
			}

			MonsterSprite monster = gm.viewManager.monsterView.monsters[target.viewReference];
			if(!string.IsNullOrEmpty(sprite.attackEffect))
			{
				AttackVfx vfx = monster.AddCenterEffect(sprite.attackEffect).GetComponent<AttackVfx>();
				if(vfx != null)
					vfx.PlayAnim(null);
			}
			monster.PromptText(MathUtil.GetNumericString(damage), "Damage", crit);
			monster.PunchSprite(sprite.transform.position);
			target.ApplyDamage(damage);
		};

		sprite.spineAnim.state.SetAnimation(0, "attack", false);
		sprite.spineAnim.state.AddAnimation(0, "idle", true, 0);
	}
}
