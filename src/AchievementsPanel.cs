using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lists AchievementManager's achievements, one row each copied from entry (a Label and a
/// ClaimButton): the progress towards the first unclaimed tier, and its reward on a claim button
/// that shows only while that tier is reached.
/// </summary>
public class AchievementsPanel : MonoBehaviour
{
	public UIWidget windowBG;
	public UILabel titleLabel;
	public UIGrid grid;
	public GameObject entry;
	public GameObject closeButton;

	private Dictionary<GameAchievement, GameObject> rows = new Dictionary<GameAchievement, GameObject>();
	private GameManager gm;

	void Start()
	{
		gm = Singleton<GameManager>.Instance;
		titleLabel.text = Singleton<StringsFactory>.Instance.GetString("UI_FEATS");

		foreach(GameAchievement achievement in AchievementManager.Instance.achievements.Values)
		{
			GameObject row = rows.Count == 0 ? entry : NGUITools.AddChild(grid.gameObject, entry);
			row.name = achievement.name;
			rows.Add(achievement, row);

			UIEventListener.Get(row.transform.Find("ClaimButton").gameObject).onClick = delegate(GameObject go)
			{
				achievement.ClaimResource();
				// A Boost reward goes to the boost exp, which the party view shows.
				gm.viewManager.partyView.RefreshExp(0);
				Refresh();
			};
		}
		grid.repositionNow = true;
		Refresh();

		closeButton.GetComponentInChildren<UILabel>().text = Singleton<StringsFactory>.Instance.GetString("UI_CLOSE");
		UIEventListener.Get(closeButton).onClick = delegate(GameObject go)
		{
			gm.viewManager.RemovePanel(gameObject);
		};

		if(gm.lansdscape)
		{
			gm.viewManager.PlaceRight(windowBG.transform);
			NGUITools.SetActiveSelf(closeButton, false);
		}
	}

	/// <summary>
	/// Each row: name, progress / goal of the first unclaimed tier, or the goal of the last tier
	/// once every tier is claimed.
	/// </summary>
	public void Refresh()
	{
		StringsFactory strings = Singleton<StringsFactory>.Instance;
		foreach(KeyValuePair<GameAchievement, GameObject> row in rows)
		{
			GameAchievement achievement = row.Key;
			int tier = achievement.claimed.IndexOf(false);
			float goal = achievement.goals[tier == -1 ? achievement.goals.Count - 1 : tier];
			row.Value.transform.Find("Label").GetComponent<UILabel>().text = achievement.name + ": " + MathUtil.GetNumericString(Mathf.Min(achievement.progress, goal)) + " / " + MathUtil.GetNumericString(goal);

			GameObject claimButton = row.Value.transform.Find("ClaimButton").gameObject;
			int index = achievement.GetClaimIndex();
			NGUITools.SetActiveSelf(claimButton, index != -1);
			if(index != -1)
			{
				claimButton.GetComponentInChildren<UILabel>().text = "+" + MathUtil.GetNumericString(achievement.resourceCounts[index]) + " " + strings.GetString(achievement.resourceNames[index] + "_NAME");
			}
		}
	}
}
