// Stand-in for spine-unity's BoundingBoxFollower: the collider that follows a skeleton slot's bounding box.
using UnityEngine;

/// <summary>
/// Blank art has no boxes, so the collider is a fixed box standing on the object's position.
/// </summary>
public class BoundingBoxFollower : MonoBehaviour
{
	public string slotName;
	Box box;

	/// <summary>
	/// The box of a body about one unit wide and two high, feet at the object's position.
	/// </summary>
	public class Box
	{
		internal Transform transform;

		public Bounds bounds
		{
			get { return new Bounds(transform.position + new Vector3(0f, 1f, 0f), new Vector3(1f, 2f, 0f)); }
		}
	}

	public Box CurrentCollider
	{
		get
		{
			if (box == null)
				box = new Box { transform = transform };
			return box;
		}
	}
}
