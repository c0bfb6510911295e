// Stand-in for Unity's GameObject: a named node of the scene holding a Transform and components, active or not;
// Awake/OnEnable/OnDisable follow its active state in the hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A scene (or asset) object: components, active state, lookups by type and by name.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool isAsset;
		internal bool keepOnLoad;
		internal bool dying;
		Transform ownTransform;

		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			ownTransform = new Transform();
			Attach(ownTransform);
			Runtime.roots.Add(this);
		}

		public Transform transform
		{
			get { return ownTransform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return activeSelfValue; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = ownTransform; t != null; t = t.parentTransform)
				{
					if (!t.gameObject.activeSelfValue)
						return false;
				}
				return true;
			}
		}

		/// Active in a scene: not an asset, not destroyed, active up to the root.
		internal bool IsLive
		{
			get
			{
				for (Transform t = ownTransform; ; t = t.parentTransform)
				{
					GameObject go = t.gameObject;
					if (go.destroyed || go.dying || !go.activeSelfValue)
						return false;
					if (t.parentTransform == null)
						return !go.isAsset;
				}
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value)
				return;
			activeSelfValue = value;
			Runtime.Refresh(this);
		}

		internal void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
			if (c is MonoBehaviour)
				Runtime.behaviours.Add((MonoBehaviour)c);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in new Type[] { req.m_Type0, req.m_Type1 })
				{
					if (t != null && GetComponent(t) == null)
						AddComponent(t);
				}
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			if (c is MonoBehaviour)
				Runtime.RefreshBehaviour((MonoBehaviour)c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T)
					return (T)(object)c;
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
			{
				if (c is T)
					found.Add((T)(object)c);
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] found = GetComponentsInChildren<T>(includeInactive);
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		/// Depth first, this object first; inactive objects only when asked.
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (includeInactive || go.activeInHierarchy)
				found.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform.children)
				Collect(child.gameObject, includeInactive, found);
		}

		/// Calls the method on every script of this active object and its active children.
		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			List<GameObject> found = new List<GameObject>();
			if (activeInHierarchy)
				Runtime.AddLive(this, found);
			bool received = false;
			foreach (GameObject go in found)
			{
				foreach (Component c in go.components.ToArray())
				{
					if (c is MonoBehaviour && Runtime.FindMethod(c.GetType(), methodName, 0) != null)
					{
						received = true;
						Runtime.Call((MonoBehaviour)c, methodName);
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		/// An active scene object by name, or by a path "a/b" ("/a/b" from a root).
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			foreach (GameObject go in Runtime.LiveObjects())
			{
				if (PathMatches(go.transform, parts))
					return go;
			}
			return null;
		}

		static bool PathMatches(Transform t, string[] parts)
		{
			for (int i = parts.Length - 1; i >= 0; i--)
			{
				if (i == 0 && parts[0] == "" && parts.Length > 1)
					return t == null;
				if (t == null || t.name != parts[i])
					return false;
				t = t.parentTransform;
			}
			return true;
		}
	}

	/// <summary>
	/// Whether SendMessage/BroadcastMessage complains when nothing receives the message.
	/// </summary>
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}
}
