using UnityEngine;

/// <summary>
/// The battlefield's touch area, switched on by TimeManager once a mission's travel ramp ends. A
/// touch that no button took hits the current enemy for the party's tap damage, may crit with the
/// player's crit, and plays the Tap effect; the hit lands on the effect's Punch event.
/// </summary>
public class TapArea : MonoBehaviour
{
	void Update()
	{
		GameManager gm = Singleton<GameManager>.Instance;

		if(!Input.GetMouseButtonDown(0) || UICamera.isOverUI || !GameManager.battleMode || ViewManager.GUI_INPUT_MODE || gm.currentEncounter == null)
			return;

		Enemy enemy = gm.currentEncounter.GetNextEnemy();
		if(enemy == null)
			return;

		float damage = gm.partyManager.GetTapDamage();
		bool crit = Random.value < Constants.BASE_CRIT_CHANCE;
		if(crit)
		{
			damage *= Random.Range(Constants.PLAYER_MIN_CRIT, Constants.PLAYER_MAX_CRIT) + gm.playerManager.critBuff;
		}

		gm.playerManager.missionTap++;

		MonsterSprite sprite = gm.viewManager.monsterView.monsters[enemy.viewReference];
		Transform fx = sprite.AddCenterEffect("Tap");
		fx.GetComponent<Tap>().PlayAnim(delegate()
		{
			// An enemy killed before the punch takes no more hits, which would repeat its loot roll.
			if(enemy.dead)
				return;

			enemy.ApplyDamage(damage);
			sprite.PromptText(MathUtil.GetNumericString(damage), "Tap", crit);
			sprite.ShakeSprite();
		});
	}
}
