/*
 * Drives one enemy's Spine skeleton on the battle screen. Each frame it keeps an NGUI life bar
 * pinned to the skeleton's bounding-box collider, and it spawns damage text and effects at points
 * on that collider. It also plays DOTween shake and punch reactions. AddAnimEvent subscribes to
 * the skeleton's event stream and reads the timing of the "attack" animation. AnimEvent plays
 * sounds and calls attackRoutine on "Punch" events, and RemoveAnimEvent undoes the subscription.
 * The alive flag gates the life-bar updates and the hit reactions; ResetPos sets it and
 * MarkAsInactive clears it.
 */
using UnityEngine;
using DG.Tweening;
using TreeExtensions;

public class MonsterSprite : MonoBehaviour {
	/// <summary>
	/// Called on every "Punch" animation event; when it is null, punches trigger nothing.
	/// </summary>
	public VoidDelegate attackRoutine;
	public tk2dSprite shadowSprite;
	public CustomProgressBar lifebar;
	public UILabel nameLabel;
	public bool boss;
	#region private
	[HideInInspector]
	public SkeletonAnimation spineAnim;
	[HideInInspector]
	public BoundingBoxFollower follower;
	/// <summary>
	/// AddAnimEvent fills attackDuration, attackTime and attackEffect from the "attack" animation,
	/// and RemoveAnimEvent resets them.
	/// </summary>
	[HideInInspector]
	public float attackDuration;
	[HideInInspector]
	public float attackTime;
	[HideInInspector]
	public string attackEffect;
	[HideInInspector]
	public bool alive;
	/// <summary>
	/// Slot position in MonsterView.monsters; it matches Enemy.viewReference.
	/// </summary>
	[HideInInspector]
	public int index;

	/// <summary>
	/// The local position from Awake, restored by ResetPos after shakes or punches have moved the
	/// sprite.
	/// </summary>
	Vector3 startPos;
	/// <summary>
	/// The only running shake or punch; it is completed and killed before a new one starts, so the
	/// motions never stack.
	/// </summary>
	Tweener tweener;
	UICamera uiCamera;
	#endregion

	void Awake () {
		startPos = transform.localPosition;
		spineAnim = GetComponent<SkeletonAnimation>();
		uiCamera = FindObjectOfType<UICamera>();
		follower = GetComponent<BoundingBoxFollower>();
	}

	void Start() {
		UpdateLifebarPos();
	}

	void Update() {
		UpdateLifebarPos();
	}

	void OnEnable() {
		UpdateLifebarPos();
		lifebar.SetValue(1f, "Damage", true);
		shadowSprite.color = Color.white;
		shadowSprite.transform.localPosition = new Vector3(0, -0.1f, 0);
	}

	void OnDisable() {
		NGUITools.SetActiveSelf(lifebar.gameObject, false);
	}

	/// <summary>
	/// Unity defers Destroy to the end of the frame, so the old follower lingers briefly. The new
	/// follower tracks the "CharBounds" slot of the current skeleton.
	/// </summary>
	public void RefreshCollider() {
		if(follower != null) {
			Destroy(follower);
		}
		follower = gameObject.AddComponent<BoundingBoxFollower>();
		follower.slotName = "CharBounds";
	}

	/// <summary>
	/// Projects a point on the collider to the screen with Camera.main, then back into NGUI world
	/// space through the UI camera, with z flattened to 0. A boss bar is 200 wide and hangs just
	/// below the bottom centre. Other bars are 50 wide and sit just above the top centre. Nothing
	/// moves while the sprite is dead or has no collider.
	/// </summary>
	public void UpdateLifebarPos() {
		if(alive && follower != null && follower.CurrentCollider != null) {
			Bounds bounds = follower.CurrentCollider.bounds;
			Vector3 lbPos = Vector3.zero;
			Vector3 uiPos = Vector3.zero;
			Vector3 offset = Vector3.zero;
			if(boss) {
				Vector3 temp = new Vector3((bounds.min.x + bounds.max.x) / 2, bounds.min.y, 0f);
				lbPos = Camera.main.WorldToScreenPoint(temp);
				lifebar.GetComponent<UIWidget>().SetDimensions(200, 6);
				offset = new Vector3(0, -0.05f);

				lifebar.Brighten(20);
			}else {
				Vector3 temp = new Vector3((bounds.min.x + bounds.max.x) / 2, bounds.max.y, 0f);
				lbPos = Camera.main.WorldToScreenPoint(temp);
				lifebar.GetComponent<UIWidget>().SetDimensions(50, 6);
				offset = new Vector3(0, 0.05f);
			}

			uiPos = uiCamera.cachedCamera.ScreenToWorldPoint(lbPos);
			uiPos.z = 0f;
			lifebar.transform.position = uiPos + offset;
			NGUITools.SetActiveSelf(lifebar.gameObject, true);
		}
	}

	/// <summary>
	/// Setting TimeScale to 0 freezes the skeleton in place, and the blue tint marks it as
	/// defeated. Clearing alive stops life-bar tracking and hit reactions.
	/// </summary>
	public void MarkAsInactive() {
		NGUITools.SetActive(lifebar.gameObject, false);
		spineAnim.Skeleton.SetColor(Color.blue);
		spineAnim.state.TimeScale = 0;
		ClearBossStatus();
		alive = false;
	}

	public void ClearBossStatus() {
		boss = false;
		nameLabel.text = string.Empty;
	}

	/// <summary>
	/// Requires a current collider. The text anchors at the left edge at mid-height, or at the
	/// bottom centre for "SkillDamage", and uses the same two-camera projection as the life bar.
	/// </summary>
	public void PromptText(string text, string source, bool crit = false) {
		Bounds bounds = follower.CurrentCollider.bounds;
		Vector3 world = new Vector3(bounds.min.x, (bounds.min.y + bounds.max.y) / 2);
		if (source == "SkillDamage") {
			world = new Vector3 ((bounds.min.x + bounds.max.x) / 2, bounds.min.y);
		}
		Vector3 ui = uiCamera.cachedCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(world));
		ui.z = 0f;

		Transform textpromptfader = GameManager.Instance.Spawn("UI", "TextPromptFader", uiCamera.transform.parent);
		textpromptfader.transform.localScale = new Vector3(1, 1, 1);
		textpromptfader.transform.position = ui;
		textpromptfader.GetComponent<TextPromptFader>().Init(text, source, crit);
	}

	public Transform AddBoundEffect(string prefabName) {
		Vector3 min = follower.CurrentCollider.bounds.min;
		Vector3 max = follower.CurrentCollider.bounds.max;
		// Picks a random point inside the collider box and puts the effect at its front depth,
		// max.z.
		float randomX = Random.Range(min.x, max.x);
		float randomY = Random.Range(min.y, max.y);
		float z = max.z;

		return GameManager.Instance.Spawn("Effects", prefabName, new Vector3(randomX, randomY, z), Quaternion.identity);
	}

	public Transform AddCenterEffect (string prefabName) {
		Vector3 center = follower.CurrentCollider.bounds.center;

		return GameManager.Instance.Spawn("Effects", prefabName, center, Quaternion.identity);
	}

	public Transform AddFrontEffect (string prefabName) {
		Bounds bounds = follower.CurrentCollider.bounds;
		// Places the effect at the left edge of the collider, at mid-height.
		Vector3 pos = new Vector3(bounds.min.x, bounds.center.y, bounds.center.z);

		return GameManager.Instance.Spawn("Effects", prefabName, pos, Quaternion.identity);
	}

	public void ShakeSprite() {
		if(!alive) {
			return;
		}
		if(tweener != null) {
			tweener.Kill(true);
		}
		// Shakes for 0.5 seconds with strength 1, vibrato 10 and randomness 90.
		tweener = transform.DOShakePosition(0.5f, 1, 10, 90);
	}

	public void PunchSprite(Vector3 sourcePos, int distance = 5) {
		if(!alive) {
			return;
		}
		if(tweener != null) {
			tweener.Kill(true);
		}
		Vector3 pos = transform.position;
		// Adding π flips the angle so that it points from the source toward the sprite. For a
		// source directly to the left, Atan2 gives π and the total is 2π, which gives a unit push
		// of (1, 0) to the right.
		float rotation = Mathf.PI + Mathf.Atan2(sourcePos.y - pos.y, sourcePos.x - pos.x);
		float x = Mathf.Cos(rotation); 
		float y = Mathf.Sin(rotation);
		Vector3 dest = new Vector3(x, y, 0f);
		tweener = transform.DOPunchPosition(dest, 0.3f, 30, 4);
	}	

	public void AddMinBoundEffect(string prefabName) {
		Vector3 min = follower.CurrentCollider.bounds.min;

		GameManager.Instance.Spawn("Effects", prefabName, min, Quaternion.identity);
	}

	/// <summary>
	/// Each AddAnimEvent adds another subscription, so every AddAnimEvent needs a matching call
	/// here.
	/// </summary>
	public void RemoveAnimEvent() {
		spineAnim.state.Event -= AnimEvent;
		attackTime = 0f;
		attackDuration = 0f;
		attackEffect = null;
	}

	public void AddAnimEvent() {
		spineAnim.state.Event += AnimEvent;
		// The skeleton must have an "attack" animation, because its Duration is read straight
		// away.
		Spine.Animation anim = spineAnim.Skeleton.Data.FindAnimation("attack");
		attackDuration = anim.Duration;
		// Scans the event timelines for "Punch" events and uses the frame time of the last one
		// found. An Int of 1 gives the trimmed String with "Enemy" appended; any other value gives
		// the trimmed String, or null.
		foreach(Spine.Timeline timeline in anim.timelines) {
			if(timeline is Spine.EventTimeline) {
				Spine.EventTimeline evTimeline = (Spine.EventTimeline)timeline;
				for(int i = 0; i < evTimeline.Events.Length; i++) {
					Spine.Event ev = evTimeline.Events[i];
					if(ev != null && ev.Data.Name == "Punch") {
						if(ev.Int == 1) {
							attackEffect = ev.String.Trim() + "Enemy";
						}else {
							attackEffect = ev.String == null ? null : ev.String.Trim();
						}
						attackTime = evTimeline.Frames[i];
					}
				}
			}
		}
	}

	public void AnimEvent (Spine.AnimationState state, int trackIndex, Spine.Event e) {
		// These are two separate ifs rather than else-if, but the names differ, so at most one of
		// them runs for each event.
		if(e.Data.Name == "Sound") {
			SFXManager.Instance.Play(e.String.Trim(), 1);
		}if(e.Data.Name == "Punch") {
			if(attackRoutine != null) {
				attackRoutine();
			}
		}
	}

	public void ResetPos() {
		alive = true;
		transform.localPosition = startPos;
	}
}
