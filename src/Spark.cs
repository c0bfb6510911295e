/*
 * Pooled spark that scales from zero to full size and back over 0.35 s each way. It switches to
 * the "mapX1" sprite as each loop ends, then despawns.
 */
using UnityEngine;
using DG.Tweening;

public class Spark : MonoBehaviour 
{
	void OnSpawned()
	{
        tk2dSprite sparkSprite = GetComponent<tk2dSprite>();
		sparkSprite.scale = new Vector3 (0f, 0f, 1);
		DOTween.To(()=> sparkSprite.scale, s=>sparkSprite.scale = s, new Vector3(1, 1, 1), .35f)
			.SetLoops (2, LoopType.Yoyo).OnStepComplete (()=>
		{
			sparkSprite.SetSprite ("mapX1");
		}).OnComplete(()=>
		{
			GameManager.Instance.Despawn("Effects", transform);
		});
	}
}
