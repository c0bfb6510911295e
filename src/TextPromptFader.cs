using UnityEngine;
using DG.Tweening;

/// <summary>
/// Pooled damage number over a monster: rises and fades out, then goes back to the UI pool. Tap
/// hits are tinted and crits drawn larger.
/// </summary>
public class TextPromptFader : MonoBehaviour
{
	private const float FADE_TIME = 1f;

	public UILabel label;

	public void Init(string text, string source, bool crit = false)
	{
		label.text = text;
		label.color = source == "Tap" ? new Color(1f, 0.9f, 0.4f, 1f) : Color.white;
		label.alpha = 1f;

		if(crit)
		{
			transform.localScale = new Vector3(1.5f, 1.5f, 1f);
		}

		transform.DOMoveY(transform.position.y + 0.2f, FADE_TIME).SetEase(Ease.OutQuad);
		DOTween.To(()=> label.alpha, a=> label.alpha = a, 0f, FADE_TIME).SetEase(Ease.InQuad)
			.OnComplete(()=> GameManager.Instance.Despawn("UI", transform));
	}
}
