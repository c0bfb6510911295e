/*
 * Drives one mission pin on a scrollable map. Start looks up the pin's mission data and index.
 * UpdateLockState then shows the pin when its mission is unlocked or the previous one is, and
 * UpdateRaidState swaps between an in-progress and a completed raid marker. Each frame, Update
 * refreshes the raid marker. On a mouse release over a selected pin while the map is not being
 * dragged, it either ends a completed raid or opens the mission panel.
 */
using UnityEngine;

public class MapPin : MonoBehaviour 
{
	public string missionId;
	public GameObject lockObj;
	public GameObject unlockObj;
	public MissionData missionData;
	[HideInInspector]
	public bool selected = false;
	[HideInInspector]
	public int missionIndex;

	private ScrollableMap scrollableMap;

	private GameObject raidMarker;
	private GameObject latestMarker;

	private bool raidUpdated = false;

	// Use this for initialization
	void Start() 
	{
		raidUpdated = false;
		selected = false;
		scrollableMap = transform.parent.GetComponent<ScrollableMap>();
		missionData = Singleton<EnemyFactory>.Instance.GetMissionData(missionId);
		missionIndex = Singleton<EnemyFactory>.Instance.GetMissionIndex(missionId);
		UpdateLockState();
		UpdateRaidState();
	}

	public void UpdateLockState()
	{
		if (missionData == null)
			return;

		if (latestMarker != null)
			Destroy(latestMarker);

		if (missionData.locked)
		{
			// A locked pin stays visible, showing its lock, only when the mission before it is
			// unlocked; a locked first mission (index 0) is hidden.
			if (missionIndex > 0 && !(Singleton<EnemyFactory>.Instance.missions[missionIndex - 1].locked))
				gameObject.SetActive(true);
			else
				gameObject.SetActive(false);

			lockObj.SetActive(true);
			unlockObj.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);

			lockObj.SetActive(false);
			unlockObj.SetActive(true);

			if (missionId == EnemyFactory.misionUnlocked)
			{
				scrollableMap.CenterToPos(transform.position);

				latestMarker = Instantiate(scrollableMap.raidLatestMarker);
				latestMarker.transform.parent = transform;
				latestMarker.transform.localPosition = new Vector3(0, 0, -1);
			}
		}
	}

	public void UpdateRaidState()
	{
		if (missionData == null)
			return;
		
		if (missionData.hasRaid)
		{
			// raidUpdated makes the completed marker get created once; without it, that marker
			// would be destroyed and re-created every frame.
			if (missionData.raidTimer == null && !raidUpdated) //raid complete and still not updated
			{
				if (raidMarker != null)
				{
					Destroy(raidMarker);
				}

				raidUpdated = true;

				raidMarker = Instantiate(scrollableMap.raidCompleteMarker);
				raidMarker.transform.parent = transform;
				raidMarker.transform.localPosition = new Vector3(0, 0, -1);
			}
			else if (raidMarker == null)
			{
				raidUpdated = false;

				raidMarker = Instantiate(scrollableMap.raidMarker);
				raidMarker.transform.parent = transform;
				raidMarker.transform.localPosition = new Vector3(0, 0, -1);
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		UpdateRaidState();

		if (Input.GetMouseButtonUp(0))
		{
			if (selected && !scrollableMap.dragMode)
			{
				// Tapping a pin whose raid has finished ends the raid instead of opening the
				// mission panel.
				if (raidUpdated)
				{
					raidUpdated = false;
					Destroy(raidMarker);
					Singleton<RaidManager>.Instance.EndRaid(missionId);
					selected = false;
					return;
				}

				NGUITools.SetActiveSelf(scrollableMap.missionPanel.gameObject, true);

				if (missionIndex != -1)
				{
					scrollableMap.missionPanel.ShowMission(missionIndex);
					scrollableMap.pressed = false;
					scrollableMap.disableInput = true;
				}
			}

			selected = false;
		}
	}
}
