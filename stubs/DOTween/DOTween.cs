// Stand-in for DOTween's DOTween class: Init, the generic To tweens, Kill and IsTweening, and the frame update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	/// <summary>
	/// Keeps the running tweens and updates them once a frame from a hidden object that it makes on
	/// Init or first use (again if a world reset destroyed it, dropping the old world's tweens).
	/// In safe mode a tween that throws is killed and the error logged.
	/// </summary>
	public static class DOTween
	{
		public static bool useSafeMode = true;
		static readonly List<Tween> tweens = new List<Tween>();
		static DOTweenComponent instance;

		public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
		{
			if (useSafeMode != null)
				DOTween.useSafeMode = useSafeMode.Value;
			EnsureInstance();
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Play(null, duration, () => { float s = getter(); return t => setter(s + (endValue - s) * t); });
		}

		public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
		{
			return Play(null, duration, () => { Vector2 s = getter(); return t => setter(s + (endValue - s) * t); });
		}

		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return Play(null, duration, () => { Vector3 s = getter(); return t => setter(s + (endValue - s) * t); });
		}

		public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			return Play(null, duration, () => { Color s = getter(); return t => setter(s + (endValue - s) * t); });
		}

		/// <summary>
		/// Kills every tween whose id or target is targetOrId; gives how many.
		/// </summary>
		public static int Kill(object targetOrId, bool complete = false)
		{
			int count = 0;
			foreach (Tween t in tweens.ToArray())
			{
				if (t.active && (Equals(t.id, targetOrId) || Equals(t.target, targetOrId)))
				{
					t.Kill(complete);
					count++;
				}
			}
			return count;
		}

		public static bool IsTweening(object targetOrId)
		{
			return tweens.Exists(t => t.active && (Equals(t.id, targetOrId) || Equals(t.target, targetOrId)));
		}

		/// <summary>
		/// Starts a tween; startup reads the start value when the delay is over and gives the setter
		/// of an eased fraction.
		/// </summary>
		internal static Tweener Play(object target, float duration, Func<Action<float>> startup)
		{
			EnsureInstance();
			Tweener t = new Tweener(target, duration, startup);
			tweens.Add(t);
			return t;
		}

		internal static void Update(float deltaTime, float unscaledDeltaTime)
		{
			foreach (Tween t in tweens.ToArray())
			{
				if (!t.active)
					continue;
				UnityEngine.Object o = t.target as UnityEngine.Object;
				if (t.target != null && o == null)
				{
					t.Kill();
					continue;
				}
				try
				{
					t.Update(t.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
				}
				catch (Exception e) when (useSafeMode)
				{
					Debug.LogWarning("DOTween safe mode killed a tween that threw: " + e);
					t.Kill();
				}
			}
			tweens.RemoveAll(t => !t.active);
		}

		static void EnsureInstance()
		{
			if (instance != null)
				return;
			tweens.Clear();
			GameObject go = new GameObject("[DOTween]");
			UnityEngine.Object.DontDestroyOnLoad(go);
			instance = go.AddComponent<DOTweenComponent>();
		}
	}
}
