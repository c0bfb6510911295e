/*
 * Spawns background props at a fixed interval and hands each one to a ParallaxEffect that carries
 * it across the screen. Start calls Init, which registers with the nearest BackgroundManager above
 * this object, creates a "LayerObjects" prefab pool for each prefab and builds the timer. Update
 * ticks that timer and, each time it elapses, spawns a random prefab with a random height, scale
 * and tint. OnDisable returns pooled children to the pool, and OnEnable repeats Init only after
 * the first Init has finished.
 */
using UnityEngine;
using System.Collections.Generic;

public class LayerHandler : MonoBehaviour {
	/// <summary>
	/// Each entry is registered under its name in the "LayerObjects" pool and later spawned by that
	/// name, so two prefabs with the same name share one pool.
	/// </summary>
	public List<GameObject> layerObjects;

	[Header("Behaviour")]
	public float frequency;
	/// <summary>
	/// Copied onto each ParallaxEffect at spawn time, so a change affects only later spawns.
	/// </summary>
	public float moveSpeed;
	public LayerDirection layerDirection;

	[Header("Layer Object Attributes")]
	public int renderOrder;
	public float rotation;
	/// <summary>
	/// Every min/max pair feeds Random.Range(float, float), which includes both ends; setting min
	/// equal to max gives a fixed value.
	/// </summary>
	public float minYPos = 1.5f;
	public float maxYPos = 2.5f;
	public float minXScale = 0.8f;
	public float maxXScale = 1.2f;
	public float minYScale = 1f;
	public float maxYScale = 2f;

	[Header("Layer Object Color")]
	public float minRed = 1f;
	public float maxRed = 1f;
	public float minGreen = 1f;
	public float maxGreen = 1f;
	public float minBlue = 1f;
	public float maxBlue = 1f;
	public float minAlpha = 1f;
	public float maxAlpha = 1f;

	[Space(30)]
	public bool paused = false;

	/// <summary>
	/// Stays false until Init completes; it blocks Update and keeps OnEnable from running Init
	/// before Start has.
	/// </summary>
	bool started;
	CountdownTimer timer;

	/// <summary>
	/// Captured once in Awake from Camera.main, so they reflect where the camera was at that
	/// moment.
	/// </summary>
	Vector3 bottom;
	Vector3 top;

	BackgroundManager bgManager;

	void Awake() {
		bottom = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0, 0));
		top = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1, 0));
	}

	void OnDisable() {
		// Takes a snapshot of the children first, then despawns only those the pool reports as
		// spawned; children made outside the pool are left in place.
		List<Transform> pooled = new List<Transform>();
		foreach(Transform t in transform) {
			pooled.Add(t);
		}
		for(int i = 0; i < pooled.Count; i++) {
			if(PathologicalGames.PoolManager.Pools.ContainsKey("LayerObjects") && PathologicalGames.PoolManager.Pools["LayerObjects"].IsSpawned(pooled[i])) {
				PathologicalGames.PoolManager.Pools["LayerObjects"].Despawn(pooled[i]);
			}
		}
	}

	void OnEnable() {
		if(!started) {//does not init when started b4 start..
			return;
		}
		Init();
	}

	void Start () {
		Init();
	}

	public void Init() {
		started = false;
		Transform t = transform.parent;
		// The search runs only while bgManager is null, so a later Init reuses the manager already
		// found, though AddLayer is still called again.
		while(t != null && bgManager == null) {
			bgManager = t.GetComponent<BackgroundManager>();
			t = t.parent;
		}
		if(bgManager != null) {
			bgManager.AddLayer(this);
		}
		foreach(GameObject g in layerObjects) {
			if(!PathologicalGames.PoolManager.Pools["LayerObjects"].prefabs.ContainsKey(g.name)) {
				PathologicalGames.PoolManager.Pools["LayerObjects"].CreatePrefabPool(new PathologicalGames.PrefabPool(g.transform));
			}
		}
		// A fresh timer on each Init drops any progress toward the next spawn.
		timer = new CountdownTimer(frequency, false);
		started = true;
	}
	
	void Update () {
		if(!started || paused) {
			return;
		}
		if(timer != null) {
			timer.Update();
			if(timer.HasElapsed()) {
				// The int overload excludes its max, so with 3 prefabs rnd is 0, 1 or 2.
				int rnd = Random.Range(0, layerObjects.Count);
				SpawnLayerObj(layerObjects[rnd]);
				timer.Reset();
			}
		}
	}

	public void Pause() {
		paused = true;
		timer.Pause();
	}

	public void Resume() {
		paused = false;
		timer.Resume();
	}

	public void SpawnLayerObj(GameObject obj) {
		MoveDirection direction = MoveDirection.LEFT;
		if(layerDirection == LayerDirection.LEFT) {
			direction = MoveDirection.LEFT;
		}else if(layerDirection == LayerDirection.RIGHT) {
			direction = MoveDirection.RIGHT;
		}
		// GetRandomStart changes only the axis of travel, so for LEFT or RIGHT the object keeps
		// this y: camera y plus 1.5 to 2.5 with the default range.
		Vector3 refPos = Camera.main.transform.position + new Vector3(0, Random.Range(minYPos, maxYPos), 0);
		Vector3 startPos = ParallaxEffect.GetRandomStart(obj, direction, refPos);
		// Maps height to depth so higher objects sit further back, from 0 at the bottom screen row
		// to -5 at the top; for example, halfway up gives (1 - 0.5) * -5 = -2.5. The world y is
		// compared against the view's bottom and top in the world.
		startPos.z = (1 - (startPos.y - bottom.y) / (top.y - bottom.y)) * -5; // updating z-value
		// Parenting to this transform is what lets OnDisable find the object among the children.
		Transform layerObj = PathologicalGames.PoolManager.Pools["LayerObjects"].Spawn(obj.name, startPos, Quaternion.identity, this.transform);
		tk2dSprite sprite = layerObj.GetComponent<tk2dSprite>();
		layerObj.transform.localEulerAngles = new Vector3(0, 0, rotation);
		if(sprite != null) {
			float r = Random.Range(minRed, maxRed);
			float g = Random.Range(minGreen, maxGreen);
			float b = Random.Range(minBlue, maxBlue);
			float a = Random.Range(minAlpha, maxAlpha);
			sprite.color = new Color(r, g, b, a);
			sprite.SortingOrder = renderOrder;
			// The axes are drawn separately, so the aspect ratio varies: for example, x 0.9 with y
			// 1.8.
			sprite.scale = new Vector3(Random.Range(minXScale, maxXScale), Random.Range(minYScale, maxYScale), 1);
		}
		ParallaxEffect pEffect = layerObj.GetComponent<ParallaxEffect>();
		if(pEffect == null) {
			pEffect = layerObj.gameObject.AddComponent<ParallaxEffect>();
		}
		pEffect.moveSpeed = moveSpeed;
		pEffect.direction = direction;
		// ParallaxEffect.Init sets localPosition from startupPos, so startupPos must be assigned
		// before Init is called.
		pEffect.startupPos = startPos;
		// With loop off, the object leaves the scene once it passes the exit edge instead of being
		// recycled.
		pEffect.loop = false;
		pEffect.SetBgManager(bgManager);
		pEffect.layerHandler = this;
		pEffect.Init();
	}
}
