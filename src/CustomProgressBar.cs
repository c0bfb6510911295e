/*
 * Drives an NGUI slider whose fill colour follows its value, and tweens a fading flash and a heal
 * pulse on the same object.
 */
using UnityEngine;
using DG.Tweening;

public class CustomProgressBar : MonoBehaviour 
{
	[HideInInspector]
	public UISlider slider;
	private UISprite foreground;
	private UIWidget widget;

	void Awake ()
	{
		slider = GetComponent<UISlider>();
		foreground = slider.transform.FindChild("Foreground").GetComponent<UISprite>();
		widget = GetComponent<UIWidget>();
	}

	public void SetValue(float percentage, string source = "Damage", bool brighten = true)
	{
		slider.value = percentage;

		// Above 0.95 the fill is green. From 0.95 down to 0.5, red rises (0.75 gives red 0.5 with
		// full green). Below 0.5, green falls (0.25 gives green 0.5 with full red). At 0 or less
		// the colour is left unchanged.
		if(percentage > 0.95f)
		{
			foreground.color = Color.green - new Color(0, 0, 0, 0.2f);
		}
		else if(percentage < 1.0f && percentage >= 0.5f)
		{
			foreground.color = new Color((1 - percentage) * 2, 1, 0, 0.8f);
		}
		else if(percentage < 0.5f && percentage > 0.0f)
		{
			foreground.color = new Color(1, percentage + percentage, 0, 0.8f);
		}

		if(brighten)
		{
			float time = 1.4f;

			if(percentage < 0.5f)
			{
				time = 2.5f;
			}

			if(source == "Heal")
			{
				time = 3.5f;
			}

			// Later checks override earlier ones: a Heal source sets 3.5 s, and any bar wider than
			// 100 uses 10 s.
			if(widget.width > 100)
			{
				time = 10.0f;
			}

			Brighten(time);
		}
	}

	public void Brighten(float time)
	{			 
		Color thisCol = new Color(0, 0, 0, 1);
		Color newCol = new Color(0, 0, 0, 0.3f);
		DOTween.To(()=> thisCol, c=> thisCol = c, newCol, time).SetEase(Ease.InQuint)
			.OnUpdate(()=> GetComponent<UISprite>().color = thisCol);
	}

	public void HealTween()
	{
		Vector3 oldScale = new Vector3(1, 1, 1);
		Vector3 newScale = new Vector3(1.3f, 2.5f, 1);

		transform.DOScale(newScale, 0.15f).SetEase(Ease.OutCirc).OnComplete(
			()=> transform.DOScale(oldScale, 0.15f).SetEase(Ease.OutQuad));
	}
}
