// Stand-in for NGUI's UICamera: the camera that sends touches to widgets. With no screen to raycast,
// the console player names the touched object and Tap delivers what NGUI would for one finger.
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Routes touches to the objects under them as NGUI messages (OnPress, OnClick...).
/// </summary>
public class UICamera : MonoBehaviour
{
	Camera mCam;

	public Camera cachedCamera
	{
		get
		{
			if (mCam == null) mCam = GetComponent<Camera>();
			return mCam;
		}
	}

	/// <summary>
	/// Sends funcName to every MonoBehaviour on go that has such a method, as SendMessage does, with obj
	/// as the argument where the method takes one. Nothing is sent to an inactive object. A handler's
	/// exception is logged and the others still run, as in Unity.
	/// </summary>
	static public void Notify(GameObject go, string funcName, object obj)
	{
		if (!NGUITools.GetActive(go)) return;
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
		{
			MethodInfo method = FindMethod(mb.GetType(), funcName);
			if (method == null) continue;
			object[] args = method.GetParameters().Length == 0 ? null : new object[] { obj };
			try
			{
				method.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}
	}

	/// <summary>
	/// The object under the finger while a touch is down, null when the touch is on no widget.
	/// </summary>
	static public GameObject hoveredObject;

	/// <summary>
	/// Whether the current touch is on a widget rather than on the screen behind the UI.
	/// </summary>
	static public bool isOverUI
	{
		get { return hoveredObject != null; }
	}

	/// <summary>
	/// One finger's touch on go, as NGUI delivers it: Press sends OnPress(true); Release sends
	/// OnPress(false), then OnClick if the object still takes touches. An inactive object, or one whose
	/// button is disabled, takes nothing: Press returns whether the touch reached the object.
	/// </summary>
	static public bool Press(GameObject go)
	{
		if (!IsTouchable(go)) return false;
		hoveredObject = go;
		Notify(go, "OnPress", true);
		return true;
	}

	static public void Release(GameObject go)
	{
		Notify(go, "OnPress", false);
		if (IsTouchable(go)) Notify(go, "OnClick", null);
		hoveredObject = null;
	}

	/// <summary>
	/// Whether a tap on go would do something: a listener with a delegate set, an enabled button, or a
	/// script with OnClick or OnPress.
	/// </summary>
	static public bool IsClickable(GameObject go)
	{
		if (!IsTouchable(go)) return false;
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
		{
			UIEventListener listener = mb as UIEventListener;
			if (listener != null)
			{
				if (listener.hasHandler) return true;
			}
			else if (FindMethod(mb.GetType(), "OnClick") != null || FindMethod(mb.GetType(), "OnPress") != null)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Active in the hierarchy, and not behind a disabled button (whose collider would be off).
	/// </summary>
	static bool IsTouchable(GameObject go)
	{
		if (!NGUITools.GetActive(go)) return false;
		UIButton button = go.GetComponent<UIButton>();
		return button == null || button.isEnabled;
	}

	static MethodInfo FindMethod(Type type, string name)
	{
		for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
		{
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (method.Name == name && method.GetParameters().Length <= 1) return method;
			}
		}
		return null;
	}
}
