// Stand-in for DOTween's Tweener: a tween of one value, as DOTween.To and the shortcuts give.
using System;

namespace DG.Tweening
{
	/// <summary>
	/// The kind of tween DOTween.To and the shortcuts make; all its work is in Tween.
	/// </summary>
	public class Tweener : Tween
	{
		internal Tweener(object target, float duration, Func<Action<float>> startup) : base(target, duration, startup)
		{
		}
	}
}
