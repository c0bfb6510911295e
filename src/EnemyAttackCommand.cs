using UnityEngine;

/// <summary>
/// An enemy's repeating attack on a random living hero. The monster plays "attack", the hit lands
/// on its Spine Punch event through MonsterSprite.attackRoutine: MIN to MAX_ATTACK_PERCENTAGE of
/// the hero's own damage per second, less the artifacts' lessDamage share; then the party is
/// checked for a wipe.
/// GameManager re-arms it every 2 to 4 seconds until the enemy is dead.
/// </summary>
public class EnemyAttackCommand : TimedCommand
{
	public Enemy enemy;

	public override void Execute()
	{
		GameManager gm = GameManager.Instance;
		if(enemy.dead)
			return;

		PartyMember target = gm.partyManager.GetRandomMember();
		if(target == null)
			return;

		MonsterSprite monster = gm.viewManager.monsterView.monsters[enemy.viewReference];
		monster.attackRoutine = delegate()
		{
			monster.attackRoutine = null;
			if(enemy.dead || target.dead || gm.currentEncounter == null)
				return;

			float damage = target.GetCurrentDPS() * Random.Range(Constants.MIN_ATTACK_PERCENTAGE, Constants.MAX_ATTACK_PERCENTAGE) * Mathf.Max(0, 1 - MathUtil.lessDamage);

			HeroSprite sprite = gm.viewManager.partyView.members[target.viewReference];
			if(!string.IsNullOrEmpty(monster.attackEffect))
			{
				AttackVfx vfx = sprite.AddCenterEffect(monster.attackEffect).GetComponent<AttackVfx>();
				if(vfx != null)
					vfx.PlayAnim(null);
			}
			sprite.PunchSprite(monster.transform.position);
			target.ApplyDamage(damage);
			gm.partyManager.CheckAlive();
		};

		monster.spineAnim.state.SetAnimation(0, "attack", false);
		monster.spineAnim.state.AddAnimation(0, "idle", true, 0);
	}
}
