// Stand-in for Unity's Transform: the parent/child tree of the scene and positions. World position follows the
// parent chain by translation and scale; rotations are kept but do not move children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Position, rotation, scale and place in the hierarchy of a GameObject.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		Vector3 localPositionValue;
		Quaternion localRotationValue = Quaternion.identity;
		Vector3 localScaleValue = Vector3.one;

		public Vector3 localPosition
		{
			get { return localPositionValue; }
			set { localPositionValue = value; }
		}

		public Quaternion localRotation
		{
			get { return localRotationValue; }
			set { localRotationValue = value; }
		}

		public Vector3 localScale
		{
			get { return localScaleValue; }
			set { localScaleValue = value; }
		}

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? localScaleValue : Vector3.Scale(parentTransform.lossyScale, localScaleValue); }
		}

		public Vector3 position
		{
			get
			{
				if (parentTransform == null)
					return localPositionValue;
				return parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPositionValue);
			}
			set
			{
				localPositionValue = parentTransform == null ? value : Divide(value - parentTransform.position, parentTransform.lossyScale);
			}
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotationValue : parentTransform.rotation * localRotationValue; }
			set { localRotationValue = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotationValue.eulerAngles; }
			set { localRotationValue = Quaternion.Euler(value); }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentTransform != null)
					t = t.parentTransform;
				return t;
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			SetParentRaw(parent, worldPositionStays);
			Runtime.Refresh(gameObject);
		}

		/// Moves this in the tree without firing OnEnable/OnDisable.
		internal void SetParentRaw(Transform parent, bool worldPositionStays)
		{
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			if (parent == parentTransform)
				return;
			if (parentTransform != null)
				parentTransform.children.Remove(this);
			else
				Runtime.roots.Remove(gameObject);
			parentTransform = parent;
			if (parent != null)
				parent.children.Add(this);
			else
				Runtime.roots.Add(gameObject);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				localScaleValue = parent == null ? worldScale : Divide(worldScale, parent.lossyScale);
			}
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		/// <summary>
		/// Unlike Unity, TransformPoint and InverseTransformPoint use only this transform's world
		/// position and lossy scale and ignore its rotation, so a rotated transform maps points as
		/// if it were unrotated.
		/// </summary>
		public Vector3 TransformPoint(Vector3 position)
		{
			return this.position + Vector3.Scale(lossyScale, position);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			return Divide(position - this.position, lossyScale);
		}

		/// <summary>
		/// An index out of range throws the List's ArgumentOutOfRangeException here, while Unity
		/// throws its own exception for a child index out of bounds.
		/// </summary>
		public Transform GetChild(int index)
		{
			return children[index];
		}

		/// A child by name or path "a/b", active or not.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}
	}
}
