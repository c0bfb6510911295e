// Stand-in for DOTween's UpdateType: in which loop a tween updates (every tween here updates in Update).
namespace DG.Tweening
{
	public enum UpdateType
	{
		Normal, Late, Fixed, Manual
	}
}
