/*
 * Manages a fixed row of MonsterSprite slots for each encounter. AddNormalMonster loads an enemy's
 * skeleton into a slot, picks a skin and sizes it by boss tier. It also wires up the animation
 * events, labels bosses and records the slot in Enemy.viewReference. ClearMonsters resets every
 * slot. StartMove slides the whole view in from the right and starts combat when it arrives, and
 * StopMove jumps to the end of that slide. GetLeastHpMonster maps the living enemy with the lowest
 * hp back to its slot through viewReference.
 */
using UnityEngine;
using DG.Tweening;
using TreeExtensions;
using System.Collections.Generic;

public class MonsterView : MonoBehaviour {
	public const string NORMAL_MONSTER_PREFAB = "Prefabs/Monsters/NormalMonster";

	public List<MonsterSprite> monsters;

	Tween moveTween;

	void Awake() {
		// Gives each slot its list position, which AddNormalMonster later copies into the enemy's
		// viewReference.
		for(int i = 0; i < monsters.Count; i++) {
			monsters[i].index = i;
		}
	}

	public void AddNormalMonster(int index, Enemy enemy) {
		SkeletonDataAsset skeletonData = Singleton<EnemyFactory>.Instance.GetSkeleton(enemy.spineAnim);
		monsters[index].spineAnim.skeletonDataAsset = skeletonData;
		// Tries the enemy's own skin first, then "enemy", then "default".
		if(skeletonData.GetSkeletonData(true).FindSkin(enemy.skin) != null) {
			monsters[index].spineAnim.initialSkinName = enemy.skin;
		}else if(skeletonData.GetSkeletonData(true).FindSkin("enemy") != null){
			monsters[index].spineAnim.initialSkinName = "enemy";
		}else {
			monsters[index].spineAnim.initialSkinName = "default";
		}
		monsters[index].spineAnim.skeleton.SetColor(Color.white);
		// Swaps the skeleton data, rebuilds the collider follower, then resets the animation so
		// the skeleton is rebuilt from the new asset.
		monsters[index].RefreshCollider();
		monsters[index].spineAnim.Reset();
		// The last enemy is sized by an exact float match against each tier's multiplier: 0.7,
		// 0.975 or 1.25. A multiplier that matches no tier leaves the slot's previous scale. Every
		// other enemy is 0.5.
		if(GameManager.Instance.currentMission.IsLastEnemy()) {
			float multiplier = GameManager.Instance.currentMission.GetBossMultiplier();
			if (multiplier == Mission.GetBossHpMultiplier (BossEncounter.MINI_BOSS)) {
				monsters [index].transform.localScale = new Vector3 (0.7f, 0.7f, 1f);
			} else if (multiplier == Mission.GetBossHpMultiplier (BossEncounter.NORMAL)) {
				monsters [index].transform.localScale = new Vector3 (0.975f, 0.975f, 1f);
			} else if (multiplier == Mission.GetBossHpMultiplier (BossEncounter.SUPER_BOSS)) {
				monsters [index].transform.localScale = new Vector3 (1.25f, 1.25f, 1f);
			}
		}else {
			monsters[index].transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		}

		monsters[index].spineAnim.state.SetAnimation(0, "idle", true);
		// Pairs with RemoveAnimEvent in ClearMonsters; filling a slot twice without clearing it
		// subscribes twice.
		monsters[index].AddAnimEvent();
		monsters[index].ResetPos();
		if(GameManager.Instance.currentMission.IsLastEnemy()) {
			string name = Singleton<StringsFactory>.Instance.GetString(enemy.name);
			string sizeName = string.Empty;
			Mission m = GameManager.Instance.currentMission;
			float multiplier = m.bossMultipliers[m.currentStage];

			if(multiplier == Mission.GetBossHpMultiplier(BossEncounter.MINI_BOSS)) {
				sizeName = Singleton<StringsFactory>.Instance.GetString("UI_LARGE");
			}else if(multiplier == Mission.GetBossHpMultiplier(BossEncounter.NORMAL)) {
				sizeName = Singleton<StringsFactory>.Instance.GetString("UI_HUGE");
			}else if(multiplier == Mission.GetBossHpMultiplier(BossEncounter.SUPER_BOSS)) {
				sizeName = Singleton<StringsFactory>.Instance.GetString("UI_GIANT");
			}

			// Combines the size word, a space and the localised name, falling back to the raw
			// enemy.name when the lookup is empty. An unmatched multiplier leaves just the leading
			// space.
			monsters[index].nameLabel.text = sizeName + " ";
			monsters[index].nameLabel.text += string.IsNullOrEmpty(name) ? enemy.name : name;
			monsters[index].boss = true;
		}
		monsters[index].gameObject.SetActive(true);
		// Lets GetLeastHpMonster turn a model enemy back into its sprite slot.
		enemy.viewReference = index;
	}

	public void ClearMonsters() {
		foreach(MonsterSprite m in monsters) {
			m.ClearBossStatus();
			m.gameObject.SetActive(false);
			m.RemoveAnimEvent();
		}
	}

	public void Show() {
		gameObject.SetActive(true);
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	public void StartMove(float travelTime) {
		float runTime = 0;
		float delayTime = 0;
		// The total time always equals travelTime. With an entry time of 2, a travelTime of 5
		// waits 3 and then slides for 2, while a travelTime of 1 slides for 1 with no wait.
		if(travelTime < Constants.ENEMY_ENTRY_TIME) {
			runTime = travelTime;
		}else {
			runTime = Constants.ENEMY_ENTRY_TIME;
			delayTime = travelTime - Constants.ENEMY_ENTRY_TIME;
		}
		Vector3 pos = transform.position;
		// Jumps 20 world units to the right, then tweens linearly back to the original spot.
		transform.position = transform.position + new Vector3(20, 0, 0);
		moveTween = transform.DOMove(pos, runTime).SetDelay(delayTime).SetEase(Ease.Linear).OnComplete(() => {
			GameManager.Instance.enemyManager.StartCombat();
		});
	}

	public void StopMove() {
		if(moveTween != null) {
			// DOTween's Complete also fires OnComplete, so stopping early still starts combat.
			moveTween.Complete();
			moveTween = null;
		}
	}

	public MonsterSprite GetLeastHpMonster() {
		EnemyGroup e = GameManager.Instance.currentEncounter;
		if(e == null || e.IsEliminated()) {
			return null;
		}

		// A lowestHp of 0 means no candidate yet. With hp values of 0, 30 and 12, the first is
		// skipped, 30 is taken, then 12 replaces it. The result is null if there is no encounter,
		// the encounter is eliminated, or no enemy has positive hp.
		int leastHpId = -1;
		float lowestHp = 0f;
		for(int i = 0; i < e.enemies.Count; i++) {
			Enemy enemy = e.enemies[i];
			float hp = enemy.hp;
			if(enemy.hp > 0) {
				if(lowestHp == 0 || hp < lowestHp) {
					lowestHp = hp;
					leastHpId = enemy.viewReference;
				}
			}
		}

		if(leastHpId == -1) {
			return null;
		}else {
			return monsters[leastHpId];
		}
	}
}
