// Stand-in for Unity's Component and Behaviour: a part of a GameObject, with the GameObject's lookups as
// shortcuts; a Behaviour can be enabled and disabled.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Base of everything attached to a GameObject.
	/// </summary>
	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
		}

		public Transform transform
		{
			get { return owner.transform; }
		}

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return owner.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return owner.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return owner.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return owner.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return owner.GetComponentsInChildren<T>(includeInactive);
		}
	}

	/// <summary>
	/// A component that can be switched on and off.
	/// </summary>
	public class Behaviour : Component
	{
		internal bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value)
					return;
				enabledValue = value;
				if (this is MonoBehaviour)
					Runtime.RefreshBehaviour((MonoBehaviour)this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return enabledValue && owner.activeInHierarchy; }
		}
	}
}
