// Stand-in for DOTween's ShortcutExtensions: the DO... tweens of Transform and SpriteRenderer that the game uses.
using System;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Each shortcut tweens one property of its target; the tween dies with the target.
	/// Punch and shake move the local position and end where they started.
	/// </summary>
	public static class ShortcutExtensions
	{
		static readonly System.Random shakeRandom = new System.Random();

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return DOTween.To(() => target.position, v => target.position = v, endValue, duration).SetTarget(target);
		}

		public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.To(() => target.position.x, x => target.position = new Vector3(x, target.position.y, target.position.z), endValue, duration).SetTarget(target);
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.To(() => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration).SetTarget(target);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return DOTween.To(() => target.localPosition, v => target.localPosition = v, endValue, duration).SetTarget(target);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration).SetTarget(target);
		}

		public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
		{
			return DOTween.To(() => target.color, c => target.color = c, endValue, duration).SetTarget(target);
		}

		/// <summary>
		/// Moves through the waypoints, starting from the current position; each segment takes an
		/// equal share of the time.
		/// </summary>
		public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
		{
			return DOTween.Play(target, duration, () =>
			{
				Vector3[] p = new Vector3[path.Length + 1];
				p[0] = target.position;
				path.CopyTo(p, 1);
				return t => target.position = PathPoint(p, pathType, t);
			});
		}

		/// <summary>
		/// Swings towards punch and back (past the start by elasticity, at most 1), vibrato times a
		/// second, fading out.
		/// </summary>
		public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
		{
			int swings = Math.Max(1, (int)(vibrato * duration));
			return DOTween.Play(target, duration, () =>
			{
				Vector3 s = target.localPosition;
				return t =>
				{
					float wave = Mathf.Sin(t * swings * Mathf.PI);
					target.localPosition = s + punch * ((1f - t) * (wave < 0f ? wave * Mathf.Clamp01(elasticity) : wave));
				};
			}).SetEase(Ease.Linear);
		}

		/// <summary>
		/// Jumps to random points around the start on x and y, up to strength away, fading out.
		/// </summary>
		public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false)
		{
			return DOTween.Play(target, duration, () =>
			{
				Vector3 s = target.localPosition;
				return t =>
				{
					double angle = shakeRandom.NextDouble() * Math.PI * 2;
					float r = strength * (1f - t);
					target.localPosition = s + new Vector3(r * (float)Math.Cos(angle), r * (float)Math.Sin(angle), 0f);
				};
			}).SetEase(Ease.Linear);
		}

		static Vector3 PathPoint(Vector3[] p, PathType pathType, float t)
		{
			int segments = p.Length - 1;
			int i = Mathf.Clamp((int)(t * segments), 0, segments - 1);
			float f = t * segments - i;
			if (pathType == PathType.Linear)
				return p[i] + (p[i + 1] - p[i]) * f;
			Vector3 p0 = p[Math.Max(i - 1, 0)], p1 = p[i], p2 = p[i + 1], p3 = p[Math.Min(i + 2, segments)];
			return 0.5f * (2f * p1 + (p2 - p0) * f + (2f * p0 - 5f * p1 + 4f * p2 - p3) * f * f + (3f * p1 - p0 - 3f * p2 + p3) * f * f * f);
		}
	}
}
