using UnityEngine;
using DG.Tweening;

public class Burst : MonoBehaviour 
{
	public Vector3 targetScale;
    private tk2dSprite burstSprite;

	void OnSpawned()
	{
        this.burstSprite = GetComponent<tk2dSprite>();
		Explode ();
	}

	/// <summary>
	/// Grows from zero size to targetScale in 0.2s, then fades, then despawns.
	/// </summary>
	void Explode()
	{
        burstSprite.scale = new Vector3 (0f, 0f, 1);
        // A pooled instance ended its last run fully clear, so it grows at full alpha.
        burstSprite.color = Color.white;
        DOTween.To(()=> burstSprite.scale, s=>burstSprite.scale = s, targetScale, .2f).OnComplete(()=>
        {
			Fade();
		});
    }

	void Fade()
	{
		// Alpha is reset to full here because a pooled instance ends its last run fully clear.
		burstSprite.color = Color.white;
        DOTween.To(()=> burstSprite.color, c=>burstSprite.color = c, Color.clear, 1f)
            .OnComplete(()=>
			{
				GameManager.Instance.Despawn("Effects", transform);
			});
	}
}
