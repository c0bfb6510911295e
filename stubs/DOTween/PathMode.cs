// Stand-in for DOTween's PathMode: how a path tween would orient its target (orientation is not kept here).
namespace DG.Tweening
{
	public enum PathMode
	{
		Ignore, Full3D, TopDown2D, Sidescroller2D
	}
}
