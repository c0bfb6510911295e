// Stand-in for Unity's MonoBehaviour: the base of game scripts. Awake, OnEnable, Start, Update, LateUpdate,
// OnDisable, OnDestroy and the OnApplication* messages are found by name (any visibility) and called by Runtime.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// A script component: lifecycle state and coroutines.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal bool isOn;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Runtime.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = Runtime.FindMethod(GetType(), methodName, value == null ? 0 : 1)
				?? Runtime.FindMethod(GetType(), methodName, 1);
			object[] args = method.GetParameters().Length == 0 ? null : new object[] { value };
			return Runtime.StartCoroutine(this, (IEnumerator)method.Invoke(this, args), methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in Runtime.coroutines)
			{
				if ((object)c.owner == this && c.routine == routine)
					c.done = true;
			}
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
				routine.done = true;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Runtime.coroutines)
			{
				if ((object)c.owner == this && c.method == methodName)
					c.done = true;
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Runtime.coroutines)
			{
				if ((object)c.owner == this)
					c.done = true;
			}
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
