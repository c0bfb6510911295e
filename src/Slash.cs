/*
 * Pooled effect that grows a sprite from zero to targetScale over 0.2 s, fades it to clear over 1
 * s, then despawns it.
 */
using UnityEngine;
using DG.Tweening;

public class Slash : MonoBehaviour 
{
	public Vector3 targetScale;
    private tk2dSprite slashSprite;

	void OnSpawned()
	{
		slashSprite = GetComponent<tk2dSprite>();
		Attack ();
	}

	void Attack()
	{
		slashSprite.scale = new Vector3 (0f, 0f, 1);
		// The previous run ended clear, so the slash grows at full alpha.
		slashSprite.color = Color.white;
        DOTween.To(()=> slashSprite.scale, s=>slashSprite.scale = s, targetScale, .2f).OnComplete(()=>
		{
			Fade();
		});
	}

	void Fade()
	{
		// Setting white again makes the fade always start from full alpha.
		slashSprite.color = Color.white;

        DOTween.To(()=> slashSprite.color, c=>slashSprite.color = c, Color.clear, 1f)
			.OnComplete(()=>
			{
				GameManager.Instance.Despawn("Effects", transform);
			});
	}
}
