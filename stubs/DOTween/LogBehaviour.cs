// Stand-in for DOTween's LogBehaviour: how much DOTween logs (accepted by Init).
namespace DG.Tweening
{
	public enum LogBehaviour
	{
		Default, Verbose, ErrorsOnly
	}
}
