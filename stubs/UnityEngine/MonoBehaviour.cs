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
			return Runtime.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo method = Runtime.FindMethod(GetType(), methodName, 0);
			return Runtime.StartCoroutine(this, (IEnumerator)method.Invoke(this, null));
		}
	}
}
