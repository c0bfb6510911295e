// Stand-in for DOTween's hidden DOTweenComponent: the object that drives every tween each frame.
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Lives on DOTween's own object, kept through scene loads, and updates the tweens on the game's clock.
	/// </summary>
	public class DOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime);
		}
	}
}
