/*
 * Draws a hero's level and exp on a reward row and animates a gained amount of exp into it. Init
 * shows the current state. Animate rewinds by the gain, tweens it back over 2 seconds while
 * carrying over levels, and finally calls postRoutine.
 */
using UnityEngine;
using DG.Tweening;

public class HeroRewardEntry : MonoBehaviour {
	public UISprite icon;
	public UILabel nameValue;

	public UILabel levelValue;
	public UIProgressBar expProgress;
	public UILabel expValue;

	private PartyMember member;

	public void Init(PartyMember member) {
		this.member = member;
		nameValue.text = member.name;
		icon.spriteName = member.icon;
		UpdateExpProgress(this.member.level, this.member.levelExp, MathUtil.GetHeroLevelCost(this.member));
	}

	public void Animate(float exp, VoidDelegate postRoutine) {
		int level = member.level;
		float levelExp = member.levelExp - exp;
		float cost = MathUtil.GetHeroLevelCost(member);

		// When the gain is larger than the exp held in the current level, display starts one level
		// lower, taking that level's cost as half the current one. For example, levelExp 30, gain
		// 50 and cost 200 give 80 of 100.
		if (levelExp < 0f) {
			level--;
			cost/=2f;
			levelExp = cost + levelExp;
		} else if (level == member.maxLevel) {
			UpdateExpProgress(level, 0f, 0f);
			return;
		}


		UpdateExpProgress(level, levelExp, cost);

		float lastExp = exp;
		DOTween.To(() => exp, 
			    e => exp = e, 
			    0f, 2f)
			.OnUpdate( () => {
					// Adds the exp used since the last update. Reaching the cost levels up once,
					// keeps the remainder and doubles the cost.
					levelExp += lastExp - exp;
					lastExp = exp;

					 if (levelExp >= cost) {
					 	level++;
					 	levelExp -= cost;
					 	cost*=2;
					 }

					UpdateExpProgress(level, levelExp, cost);
		 	})     			
			.OnComplete(
	 			() => {
				 	levelExp += lastExp - exp;
					lastExp = exp;

					 if (levelExp >= cost) {
					 	level++;
					 	levelExp -= cost;
					 	cost*=2;
					 }

				 	UpdateExpProgress(level, levelExp, cost);

			 		if (postRoutine != null) {
			 			postRoutine();
			 		}
			 	}
			 );   
	}

	public void UpdateExpProgress(int level, float levelExp, float cost) {
		if (level == member.maxLevel) {
			levelValue.text = Singleton<StringsFactory>.Instance.GetString("UI_LEVEL") + " " + member.maxLevel.ToString();
			expProgress.value = 0f;
			expValue.text = Singleton<StringsFactory>.Instance.GetString("UI_MAX");
		} else {
			levelValue.text = Singleton<StringsFactory>.Instance.GetString("UI_LEVEL") + " " + level.ToString();
			expProgress.value = levelExp / cost;
			expValue.text = MathUtil.GetNumericString(levelExp) + " / " + MathUtil.GetNumericString(cost);
		}
	}

}
