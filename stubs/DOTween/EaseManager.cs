// Stand-in for DOTween's EaseManager: turns a tween's elapsed fraction into its eased fraction.
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Penner's curves from one "In" curve per family: Out mirrors it, InOut joins both halves.
	/// Elastic and Bounce run linear.
	/// </summary>
	public static class EaseManager
	{
		public static float Evaluate(Ease ease, float t)
		{
			if (ease <= Ease.Linear)
				return t;
			int family = ((int)ease - (int)Ease.InSine) / 3;
			switch (((int)ease - (int)Ease.InSine) % 3)
			{
			case 0:
				return In(family, t);
			case 1:
				return 1f - In(family, 1f - t);
			default:
				return t < 0.5f ? In(family, t * 2f) / 2f : 1f - In(family, 2f - t * 2f) / 2f;
			}
		}

		static float In(int family, float t)
		{
			switch (family)
			{
			case 0:
				return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case 1: case 2: case 3: case 4:
				return Mathf.Pow(t, family + 1);
			case 5:
				return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			case 6:
				return 1f - Mathf.Sqrt(1f - t * t);
			case 8:
				return t * t * (2.70158f * t - 1.70158f);
			default:
				return t;
			}
		}
	}
}
