// Stand-in for Unity's player loop, for the console player and tests: runs frames in Unity's order, holds the
// scene, takes the mouse, delivers application messages and the hooks that build prefabs and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The frame loop and the scene: every root object, the live scripts, coroutines and pending destroys.
	/// </summary>
	public static class Runtime
	{
		/// Builds the prefab asset for a Resources path ("Prefabs/GUI/X"), or null.
		public static Func<string, GameObject> prefabLoader;

		/// Builds the scene of that name after Application.LoadLevel has cleared the old one.
		public static Action<string> sceneLoader;

		/// Set by Application.Quit.
		public static bool quitRequested;

		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static string pendingLevel;
		static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		/// Root objects of the scene (no assets) in order; their children follow through Transform.
		public static IEnumerable<GameObject> Roots
		{
			get { return roots.FindAll(go => !go.isAsset); }
		}

		/// Makes a GameObject (and what is put under it) an asset: a prefab template outside the scene, never
		/// updated or found. Call it before adding components and children, so that no Awake runs.
		public static GameObject MakeAsset(GameObject go)
		{
			go.isAsset = true;
			Refresh(go);
			return go;
		}

		public static void MouseDown()
		{
			Input.Press(true);
		}

		public static void MouseUp()
		{
			Input.Press(false);
		}

		/// One frame: time, Start, Update, coroutines, LateUpdate, end of frame, destroys, a pending LoadLevel.
		public static void Frame(float seconds)
		{
			Time.Advance(seconds);
			Input.BeginFrame();
			for (int i = 0; i < behaviours.Count; i++)
			{
				MonoBehaviour mb = behaviours[i];
				if (mb.isOn && !mb.started)
				{
					mb.started = true;
					Call(mb, "Start");
				}
			}
			RunScripts("Update");
			RunCoroutines(false);
			RunScripts("LateUpdate");
			RunCoroutines(true);
			while (true)
			{
				KeyValuePair<Object, float> due = destroyQueue.Find(d => d.Value <= Time.time);
				if ((object)due.Key == null)
					break;
				destroyQueue.Remove(due);
				if (!due.Key.destroyed)
					DestroyNow(due.Key);
			}
			behaviours.RemoveAll(mb => mb.destroyed);
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				foreach (GameObject go in roots.ToArray())
				{
					if (!go.isAsset && !go.keepOnLoad)
						DestroyNow(go);
				}
				Application.loadedLevelName = level;
				if (sceneLoader != null)
					sceneLoader(level);
			}
		}

		static void RunScripts(string message)
		{
			int count = behaviours.Count;
			for (int i = 0; i < count; i++)
			{
				MonoBehaviour mb = behaviours[i];
				if (mb.isOn && mb.started)
					Call(mb, message);
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!c.done && c.Ready(endOfFrame))
					c.Step();
			}
			coroutines.RemoveAll(c => c.done);
		}

		/// Calls a message on every script of the active scene objects (OnApplicationFocus, OnApplicationQuit...).
		public static void SendToAll(string method, params object[] args)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.destroyed && mb.owner.IsLive)
					Call(mb, method, args);
			}
		}

		/// Destroys every object, asset or not (without callbacks), and clears time, input, coroutines and hooks.
		public static void Reset()
		{
			foreach (GameObject go in roots)
				MarkDestroyed(go);
			roots.Clear();
			behaviours.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			pendingLevel = null;
			prefabLoader = null;
			sceneLoader = null;
			quitRequested = false;
			Application.loadedLevelName = "";
			Resources.cache.Clear();
			PlayerPrefs.values = null;
			Time.Reset();
			Input.Reset();
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components)
				c.destroyed = true;
			foreach (Transform child in go.transform.children)
				MarkDestroyed(child.gameObject);
		}

		/// Every active scene object, depth first in sibling order.
		internal static List<GameObject> LiveObjects()
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in roots)
			{
				if (!go.isAsset)
					AddLive(go, found);
			}
			return found;
		}

		internal static void AddLive(GameObject go, List<GameObject> found)
		{
			if (!go.activeSelfValue || go.dying)
				return;
			found.Add(go);
			foreach (Transform child in go.transform.children)
				AddLive(child.gameObject, found);
		}

		/// Brings the scripts of a subtree in line with its active state: Awake once, OnEnable/OnDisable on change.
		internal static void Refresh(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour)
					RefreshBehaviour((MonoBehaviour)c);
			}
			foreach (Transform child in go.transform.children.ToArray())
				Refresh(child.gameObject);
		}

		internal static void RefreshBehaviour(MonoBehaviour mb)
		{
			if (mb.destroyed)
				return;
			bool live = mb.owner.IsLive;
			if (live && !mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
				live = !mb.destroyed && mb.owner.IsLive;
			}
			bool on = live && mb.enabledValue;
			if (on != mb.isOn)
			{
				mb.isOn = on;
				Call(mb, on ? "OnEnable" : "OnDisable");
			}
			if (!live)
				StopCoroutines(mb);
		}

		static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine c in coroutines)
			{
				if ((object)c.owner == mb)
					c.done = true;
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject)
			{
				GameObject go = (GameObject)obj;
				go.dying = true;
				Refresh(go);
				if (go.transform.parentTransform != null)
					go.transform.parentTransform.children.Remove(go.transform);
				else
					roots.Remove(go);
				Kill(go);
			}
			else if (obj is MonoBehaviour)
			{
				MonoBehaviour mb = (MonoBehaviour)obj;
				if (mb.isOn)
				{
					mb.isOn = false;
					Call(mb, "OnDisable");
				}
				StopCoroutines(mb);
				if (mb.awoken)
					Call(mb, "OnDestroy");
				mb.owner.components.Remove(mb);
			}
			else if (obj is Component && !(obj is Transform))
				((Component)obj).owner.components.Remove((Component)obj);
			obj.destroyed = true;
		}

		static void Kill(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour && ((MonoBehaviour)c).awoken)
					Call((MonoBehaviour)c, "OnDestroy");
			}
			foreach (Transform child in go.transform.children.ToArray())
				Kill(child.gameObject);
			MarkDestroyed(go);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (!mb.owner.IsLive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner = mb;
			c.stack.Push(routine);
			coroutines.Add(c);
			c.Step();
			return c;
		}

		/// The script's method of that name taking that many arguments, of any visibility, base classes included.
		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			(Type, string, int) key = (type, name, argCount);
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == argCount)
						found = m;
				}
			}
			methods[key] = found;
			return found;
		}

		/// Calls a message if the script has it; an exception is logged as Unity does and the frame goes on.
		internal static void Call(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
			if (m == null)
				return;
			try
			{
				object result = m.Invoke(mb, args.Length == 0 ? null : args);
				if (result is IEnumerator)
					StartCoroutine(mb, (IEnumerator)result);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}
	}
}
