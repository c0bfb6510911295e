/*
 * Moves a sprite steadily toward a point beyond one screen edge, and once it leaves view either
 * recycles it to a new start or removes it. Init places the object at startupPos, registers it
 * with the nearest BackgroundManager above it and picks a target one viewport past the exit edge.
 * Update chases that target with MoveTowards and calls CheckView. A restart position comes either
 * from GetRefStartPos, next to refObject, or from the static GetRandomStart, which LayerHandler
 * also uses. The pool hooks and OnDestroy keep the BackgroundManager registration in step.
 */
using UnityEngine;

public class ParallaxEffect : MonoBehaviour {
	public float moveSpeed;
	public MoveDirection direction;
	public tk2dSprite refObject;
	public bool loop = true;
	public bool affectWind;
	public bool affectPartySpeed = true;
	/// <summary>
	/// When enablePause is false, Update ignores paused. playOnAwake runs Init for objects that no
	/// pool spawns.
	/// </summary>
	public bool enablePause = true;
	public bool playOnAwake = false;

	public bool testMode;

	[HideInInspector]
	public bool paused = true;
	[HideInInspector]
	public LayerHandler layerHandler;
	[HideInInspector]
	public Vector3 startupPos;

	Vector3 targetPos;

	Transform _transform;

	tk2dSprite sprite;

	/// <summary>
	/// Cached from bgManager.wind on each Init.
	/// </summary>
	float windSpeed;

	BackgroundManager bgManager;

	bool spawned;

	void Awake() {
		startupPos = transform.localPosition;
		if(playOnAwake) {
			Init();
		}
	}

	void OnDestroy() {
		if(bgManager != null) {
			bgManager.RemoveBackground(this);
		}
	}

	void OnSpawned() {
		Init();
	}

	/// <summary>
	/// Clearing spawned stops Update until the next OnSpawned runs Init.
	/// </summary>
	void OnDespawned() {
		spawned = false;
		if(bgManager != null) {
			bgManager.RemoveBackground(this);
		}
	}

	public void SetBgManager(BackgroundManager bgManager) {
		this.bgManager = bgManager;
	}

	public void Init() {
		spawned = false;
		_transform = transform;
		_transform.localPosition = startupPos;
		sprite = GetComponent<tk2dSprite>();
		Transform t = _transform.parent;
		// A manager given earlier through SetBgManager is kept, and the parent search runs only if
		// none was given.
		while(t != null && bgManager == null) {
			SetBgManager(t.GetComponent<BackgroundManager>());
			t = t.parent;
		}
		if(bgManager != null) {
			bgManager.AddBackground(this);
			windSpeed = bgManager.wind;
		}
		// Each target lies one full viewport beyond the exit edge, on the centre line. Update
		// overwrites the other axes each frame, so only the travel-axis value counts.
		switch(direction) {
		case MoveDirection.UP:
			targetPos = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 2, 0));
			break;
		case MoveDirection.DOWN:
			targetPos = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, -1, 0));
			break;
		case MoveDirection.RIGHT:
			targetPos = Camera.main.ViewportToWorldPoint(new Vector3(2, 0.5f, 0));
			break;
		case MoveDirection.LEFT:
			targetPos = Camera.main.ViewportToWorldPoint(new Vector3(-1, 0.5f, 0));
			break;
		}
		paused = false;
		spawned = true;
	}

	/// <summary>
	/// Butts this sprite against refObject on the trailing side, overlapping it by PARALLAX_OFFSET.
	/// Moving LEFT, the centre is refMax.x plus half its own width minus the offset, so its left
	/// edge sits at refMax.x minus the offset.
	/// </summary>
	public Vector3 GetRefStartPos() {
		Vector3 refMin = refObject.GetComponent<Renderer>().bounds.min;
		Vector3 refMax = refObject.GetComponent<Renderer>().bounds.max;
		Vector3 thisMin = sprite.GetComponent<Renderer>().bounds.min;
		Vector3 thisMax = sprite.GetComponent<Renderer>().bounds.max;
		Vector3 spriteSize = thisMax - thisMin;
		Vector3 position = refObject.transform.position;
		switch(direction) {
		case MoveDirection.UP:
			position.y = refMin.y - spriteSize.y / 2 + Constants.PARALLAX_OFFSET;
			break;
		case MoveDirection.DOWN:
			position.y = refMax.y + spriteSize.y / 2 - Constants.PARALLAX_OFFSET;
			break;
		case MoveDirection.RIGHT:
			position.x = refMin.x - spriteSize.x / 2 + Constants.PARALLAX_OFFSET;
			break;
		case MoveDirection.LEFT:
			position.x = refMax.x + spriteSize.x / 2 - Constants.PARALLAX_OFFSET;
			break;
		}
		return position;
	}
	
	void Update () {
		if((enablePause && paused) || !spawned) {
			return;
		}
		float windSpeed = 0;
		switch(direction) {
		case MoveDirection.UP:
			targetPos.x = _transform.position.x;
			targetPos.z = _transform.position.z;
			break;
		case MoveDirection.DOWN:
			targetPos.x = _transform.position.x;
			targetPos.z = _transform.position.z;
			break;
		case MoveDirection.RIGHT:
			targetPos.y = _transform.position.y;
			targetPos.z = _transform.position.z;
			break;
		case MoveDirection.LEFT:
			targetPos.y = _transform.position.y;
			targetPos.z = _transform.position.z;
			break;
		}
		
		if(affectWind) {
			windSpeed += GameManager.battleMode ? -this.windSpeed : this.windSpeed;
		}
		if(bgManager && !bgManager.testMode && affectPartySpeed) {
			windSpeed += GameManager.battleMode ? -1f : Singleton<GameManager>.Instance.playerManager.travelSpeed;
		}

		// MoveTowards caps each step at deltaTime times moveSpeed and never overshoots the target.
		_transform.position = Vector3.MoveTowards(
			_transform.position, 
			targetPos, 
			Time.deltaTime * moveSpeed);
		CheckView();
	}

	/// <summary>
	/// Acts only when the trailing bound has left the view and the pivot is also past the exit edge
	/// in viewport space.
	/// </summary>
	public void CheckView() {
		Vector3 viewportPos = Camera.main.WorldToViewportPoint(_transform.position);

		//check if object gone out of view
		if(!IsViewable()) {

			bool outViewScreen = (direction == MoveDirection.UP && viewportPos.y > 1) ||
				(direction == MoveDirection.DOWN && viewportPos.y < 0) ||
				(direction == MoveDirection.RIGHT && viewportPos.x > 1) ||
				(direction == MoveDirection.LEFT && viewportPos.x < 0);

			if(outViewScreen) {
				if(!loop) {
					// Pooled instances go back to the pool; any other instance is destroyed.
					if(PathologicalGames.PoolManager.Pools["LayerObjects"].IsSpawned(_transform)) {
						PathologicalGames.PoolManager.Pools["LayerObjects"].Despawn(_transform);
					}else {
						Destroy(gameObject);
					}
				}else {
					if(refObject != null) {
						_transform.position = GetRefStartPos();
					}else {
						_transform.position = GetRandomStart(gameObject, direction, _transform.position);
					}
				}
			}
		}
	}

	/// <summary>
	/// Tests the trailing edge. Moving LEFT, the object counts as viewable while the viewport x of
	/// its right edge is still 0 or more.
	/// </summary>
	public bool IsViewable() {
		bool viewable = false;
		Vector3 max = sprite.GetComponent<Renderer>().bounds.max;
		Vector3 min = sprite.GetComponent<Renderer>().bounds.min;
		switch(direction) {
		case MoveDirection.DOWN:
			viewable = Camera.main.WorldToViewportPoint(max).y >= 0;
			break;
		case MoveDirection.UP:
			viewable = Camera.main.WorldToViewportPoint(min).y <= 1;
			break;
		case MoveDirection.LEFT:
			viewable = Camera.main.WorldToViewportPoint(max).x >= 0;
			break;
		case MoveDirection.RIGHT:
			viewable = Camera.main.WorldToViewportPoint(min).x <= 1;
			break;
		}
		return viewable;
	}

	/// <summary>
	/// Only the travel-axis coordinate changes; the others come from refPosition. Moving LEFT, a
	/// point between 1.5 and 2 viewports across is chosen, and the centre is moved back half a
	/// width so the right edge lands on that point.
	/// </summary>
	public static Vector3 GetRandomStart(GameObject obj, MoveDirection direction, Vector3 refPosition) {
		Vector3 size = obj.GetComponent<Renderer>().bounds.size;
		Vector3 newVec = Vector3.zero;
		Vector3 startPos = refPosition;
		switch(direction) {
		case MoveDirection.UP:
			newVec = Camera.main.ViewportToWorldPoint(new Vector3(0, Random.Range(-1f, -0.5f), 0));
			startPos.y = newVec.y + size.y / 2;
			break;
		case MoveDirection.DOWN:
			newVec = Camera.main.ViewportToWorldPoint(new Vector3(0, Random.Range(1.5f, 2f), 0));
			startPos.y = newVec.y - size.y / 2;
			break;
		case MoveDirection.RIGHT:
			newVec = Camera.main.ViewportToWorldPoint(new Vector3(Random.Range(-1f, -0.5f), 0, 0));
			startPos.x = newVec.x + size.x / 2;
			break;
		case MoveDirection.LEFT:
			newVec = Camera.main.ViewportToWorldPoint(new Vector3(Random.Range(1.5f, 2f), 0, 0));
			startPos.x = newVec.x - size.x / 2;
			break;
		}
		return startPos;
	}
}
