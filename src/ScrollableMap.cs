using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The mission map: holds the MapPins (its children) and the mission panel they open. A press on a
/// pin selects it and MapPin.Update opens its mission on release, unless the press became a drag,
/// which scrolls the map. disableInput is set while a mission card is up.
/// </summary>
public class ScrollableMap : MonoBehaviour
{
	/// <summary>
	/// Pixels a held touch must move before it counts as a drag.
	/// </summary>
	private const float DRAG_THRESHOLD = 10f;

	public MissionsPanel missionPanel;
	public List<MapPin> pins;
	public GameObject raidMarker;
	public GameObject raidCompleteMarker;
	public GameObject raidLatestMarker;

	[HideInInspector]
	public bool pressed = false;
	[HideInInspector]
	public bool dragMode = false;
	[HideInInspector]
	public bool disableInput = false;

	private Vector3 pressPos;
	private Vector3 lastWorldPos;

	void Start()
	{
		pins = new List<MapPin>(GetComponentsInChildren<MapPin>(true));

		foreach(MapPin pin in pins)
		{
			MapPin target = pin;
			UIEventListener listener = UIEventListener.Get(pin.gameObject);

			if(listener)
			{
				listener.onPress = delegate(GameObject go, bool isPressed)
				{
					if(isPressed && !disableInput)
					{
						Press();
						target.selected = true;
					}
				};
			}
		}
	}

	void OnEnable()
	{
		// Back on the map: pins show missions unlocked since they were last drawn. The first
		// OnEnable comes before Start, when the pins draw themselves.
		if(pins == null)
			return;

		foreach(MapPin pin in pins)
		{
			pin.UpdateLockState();
		}
	}

	void Update()
	{
		if(disableInput)
			return;

		if(Input.GetMouseButtonDown(0) && !pressed)
		{
			Press();
		}
		else if(pressed && Input.GetMouseButton(0))
		{
			Vector3 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

			if(!dragMode && Vector3.Distance(Input.mousePosition, pressPos) > DRAG_THRESHOLD)
			{
				dragMode = true;
			}

			if(dragMode)
			{
				Vector3 delta = worldPos - lastWorldPos;
				delta.z = 0f;
				transform.position += delta;
			}
			lastWorldPos = worldPos;
		}

		if(Input.GetMouseButtonUp(0))
		{
			// dragMode stays set until the next press, so the pins see it on this release.
			pressed = false;
		}
	}

	private void Press()
	{
		pressed = true;
		dragMode = false;
		pressPos = Input.mousePosition;
		lastWorldPos = Camera.main.ScreenToWorldPoint(pressPos);
	}

	/// <summary>
	/// Scrolls the map so that the world position pos sits at the centre of the camera.
	/// </summary>
	public void CenterToPos(Vector3 pos)
	{
		Vector3 center = Camera.main.transform.position;
		transform.position += new Vector3(center.x - pos.x, center.y - pos.y, 0f);
	}
}
