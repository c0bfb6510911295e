/*
 * Draws mission progress on a bar. The party marker moves from the bar's left end in equal steps,
 * one per encounter, and a highlight sprite's draw region widens with it. Init places a boss
 * marker at the end of each boss stage. Positions depend on left and distance from
 * CalculateEndPoints and on encounterCount from Init, so Init must run before UpdateProgress or
 * GetEncounterPos.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;

public class LocationBar : MonoBehaviour 
{
	public UISprite partyMarker;
	public UISprite bar;
	public UIBasicSprite highlightSprite;

	private List<GameObject> bossMarkers;

	private Vector3 left;
	private Vector3 right;
	private float distance;

	private int encounterCount;

    private Tween markerTween;
    private Tween highlightTween;

	void Awake () 
	{
		bossMarkers = new List<GameObject>();
		CalculateEndPoints();
		Reset();
	}

	public void CalculateEndPoints()
	{
		Vector3[] corners = bar.GetComponent<UIWidget>().worldCorners;
		//corners order: { bottom-left, top-left, top-right, bottom-right };
		Vector3 lowerLeft = corners[0];
		Vector3 upperLeft = corners[1];
		Vector3 upperRight = corners[2];
		Vector3 lowerRight = corners[3];

		// The endpoints sit halfway up the bar's left and right edges; only x varies along the
		// bar.
		left = new Vector3(lowerLeft.x, ((lowerLeft.y + upperLeft.y) / 2), lowerLeft.z);
		right = new Vector3(lowerRight.x, ((lowerRight.y + upperRight.y) / 2), lowerRight.z);
		distance = (right.x - left.x);
	}

	public void Init(Mission mission)
	{
		// Anchors are refreshed first so that the corners read next match the bar's current
		// layout.
		bar.GetComponent<UIWidget>().ResetAndUpdateAnchors();
		CalculateEndPoints();

		encounterCount = 0;
		foreach (int count in mission.encounterCounts)
		{
			encounterCount += count;
		}

		//init party marker
		partyMarker.GetComponent<UIWidget>().SetAnchor(null);
		// With its anchor cleared, the marker can be placed directly; depth 41 draws it above the
		// boss markers at depth 40.
		partyMarker.transform.position = left;
		partyMarker.GetComponent<UIWidget>().depth = 41;

		int counter = 0;
		for (int i=0; i<mission.encounterCounts.Count; i++)
		{
			counter += mission.encounterCounts[i];
			// Stage ends are cumulative: counts [3, 2] on a bar 10 units wide put markers 6 and 10
			// units from left.
			float offset = (distance/encounterCount) * counter;

			Vector3 markerPos = left + new Vector3(offset, 0, 0);
			
			//init boss markers
			GameObject prefab = null;
			// The stage's boss HP multiplier picks the prefab; any other value adds no marker for
			// that stage.
			if (mission.bossMultipliers[i] == Mission.GetBossHpMultiplier(BossEncounter.MINI_BOSS))
			{
				prefab = Resources.Load("Prefabs/GUI/MiniBossMarker") as GameObject;
			}	
			else if (mission.bossMultipliers[i] == Mission.GetBossHpMultiplier(BossEncounter.NORMAL))
			{
				prefab = Resources.Load("Prefabs/GUI/BossMarker") as GameObject;
			}
			else if (mission.bossMultipliers[i] == Mission.GetBossHpMultiplier(BossEncounter.SUPER_BOSS))
			{
				prefab = Resources.Load("Prefabs/GUI/SuperBossMarker") as GameObject;
			}
			else //not boss encounter
				continue;

			GameObject bossMarker = NGUITools.AddChild(gameObject, prefab);
			bossMarker.transform.position = markerPos;
			bossMarker.GetComponent<UIWidget>().depth = 40;
			bossMarkers.Add(bossMarker);
		}
	}

	public void UpdateProgress(Mission mission, float duration=0)
	{
		Vector3 pos = GetEncounterPos(mission.overallCounter);
		float barValue = (float)mission.overallCounter / encounterCount;
		// The marker restarts from the previous encounter's spot, so each call animates exactly
		// one step over duration.
		partyMarker.transform.position = GetEncounterPos(mission.overallCounter - 1);
		markerTween = partyMarker.transform.DOMove(pos, duration).SetEase(Ease.Linear);

        var highlightValue = (float)(mission.overallCounter - 1) / encounterCount;
        // The highlight width goes from (counter-1)/total to counter/total, for example 0.4 to 0.6
        // for counter 3 of 5, and is written as the draw-region width on every update.
        highlightTween = DOTween.To(() => highlightValue, h => highlightValue = h, barValue, duration)
            .OnUpdate(()=>
            {
                highlightSprite.drawRegion = new Vector4(0, 0, highlightValue, 1);
            })
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                highlightSprite.drawRegion = new Vector4(0, 0, highlightValue, 1);
            });
	}

	public Vector3 GetEncounterPos(int overallCounter)
	{
		float offset = overallCounter * (distance/encounterCount);
		return left + new Vector3(offset, 0, 0);
	}

	public void Reset() 
	{
		// Completing the tweens, rather than killing them, leaves them at their end values before
		// the marker returns to left.
		if(markerTween != null)
        {
            markerTween.Complete();
            markerTween = null;
        }

        if (highlightTween != null)
        {
            highlightTween.Complete();
            highlightTween = null;
        }

        partyMarker.transform.position = left;
		for (int i=0; i<bossMarkers.Count; i++)
		{
			NGUITools.Destroy(bossMarkers[i]);
		}
		bossMarkers.Clear();
	}
}
