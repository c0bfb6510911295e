/*
 * Pooled effect that fades a sprite in from clear while scaling it from zero to targetScale over
 * 0.25 s, then despawns it.
 */
using DG.Tweening;
using UnityEngine;

public class Shine : MonoBehaviour 
{
	public Vector3 targetScale;
    private tk2dSprite shineSprite;
    
	void OnSpawned()
	{
		shineSprite = GetComponent<tk2dSprite>();
		Glow ();
	}

	public void Glow()
	{
		shineSprite.scale = new Vector3 (0f, 0f, 1);
		shineSprite.color = Color.clear;
		
		DOTween.To(()=> shineSprite.color, c=>shineSprite.color = c, Color.white, .25f);
		// Both tweens run for 0.25 s, so despawning only when the scale tween finishes also ends
		// the fade.
		DOTween.To(()=> shineSprite.scale, s=>shineSprite.scale = s, targetScale, .25f).OnComplete(()=>
        {
			GameManager.Instance.Despawn("Effects", transform);
		});
	}
}
