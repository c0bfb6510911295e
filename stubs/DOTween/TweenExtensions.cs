// Stand-in for DOTween's TweenExtensions: pausing and playing a running tween.
namespace DG.Tweening
{
	/// <summary>
	/// Pause and Play on a tween; Kill and Complete are on Tween itself.
	/// </summary>
	public static class TweenExtensions
	{
		public static T Pause<T>(this T t) where T : Tween
		{
			t.isPlaying = false;
			return t;
		}

		public static T Play<T>(this T t) where T : Tween
		{
			t.isPlaying = true;
			return t;
		}
	}
}
