/*
 * Starts optional UI tweens on its GameObject's NGUI sprite or label when the object starts, each
 * switched on by an inspector flag. The tweens can run side by side: a one-shot radial fill, an
 * endless size pulse, a color pulse, and a delayed notice pulse that repeats itself. Each tween
 * animates a local copy of the value and writes that copy back to the component in OnUpdate.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class TweenEffects : MonoBehaviour {

	public bool fillIn;
	public float fillTime;

	public bool scalePulse;
	public float scaleTime;
	public Ease scaleEase = Ease.OutQuad;
	public float scaleX;
	public float scaleY;

	public bool noticePulse;
	public float noticeTime;
	public float noticePause;
	public Ease noticeEase = Ease.OutQuad;
	public float noticeX;
	public float noticeY;

	public bool colorPulse;
	public float colorTime;
	public Ease colorEase = Ease.OutQuad;
	public Color targetColor;
	public LoopType colorLoop = LoopType.Yoyo;
	/// <summary>
	/// A value of -1 loops the color tween forever under DOTween's loop rules.
	/// </summary>
	public int colorLoops = -1;

	void Start () {
		if (fillIn){
			FillIn();
		}
		if (scalePulse){
			ScalePulse();
		}
		if (colorPulse){
			ColorPulse();
		}
		if (noticePulse){
			StartCoroutine("NoticePulse");
		}
	}
	
	void FillIn(){
		UISprite thisSprite = gameObject.GetComponent<UISprite>();
		if (thisSprite){
			float fill = 0f;
			thisSprite.fillAmount = fill;
			// The tween runs fillAmount's range, 0 to 1, over fillTime, shaped by the InQuart ease.
			DOTween.To(()=> fill, (f)=>{fill = f;}, 1f, fillTime).SetEase(Ease.InQuart)
			.OnUpdate(()=>{
				thisSprite.fillAmount = fill;
			});
		}
	}

	void ScalePulse(){
		UISprite thisSprite = gameObject.GetComponent<UISprite>();
		if (thisSprite){
			// The target size is the start size times the factors; 100×40 with factors 1.2 gives
			// 120×48. The int casts in OnUpdate truncate every step.
			Vector2 targScale = new Vector2(thisSprite.width * scaleX, thisSprite.height * scaleY);
			Vector2 newScale = new Vector2(thisSprite.width, thisSprite.height);
			DOTween.To(()=> newScale, (n)=>{newScale = n;}, targScale, scaleTime)
				.SetEase(scaleEase).SetLoops(-1, LoopType.Yoyo)
				.OnUpdate(()=>{
					thisSprite.width = (int)newScale.x;
					thisSprite.height = (int)newScale.y;
			});
		}
	}

	void ColorPulse(){
		UISprite thisSprite = gameObject.GetComponent<UISprite>();
		UILabel thisLabel = gameObject.GetComponent<UILabel>();
		// If both components exist, the start color comes from the label, yet the updates below
		// are written only to the sprite.
		Color newCol = Color.clear;
		if (thisSprite){
			newCol = thisSprite.color;
		}
		if (thisLabel){
			newCol = thisLabel.color;
		}
		DOTween.To(()=> newCol, (n)=>{newCol = n;}, targetColor, colorTime)
			.SetEase(colorEase).SetLoops(colorLoops, colorLoop)
			.OnUpdate(()=>{
				if (thisSprite){
					thisSprite.color = newCol;
				}else if (thisLabel){
					thisLabel.color = newCol;
				}
			});
	}

	IEnumerator NoticePulse(){
		yield return new WaitForSeconds(noticePause);
		UISprite thisSprite = gameObject.GetComponent<UISprite>();
		if (thisSprite){
			Vector2 targScale = new Vector2(thisSprite.width * noticeX, thisSprite.height * noticeY);
			Vector2 newScale = new Vector2(thisSprite.width, thisSprite.height);
			// Four yoyo loops grow and shrink the sprite twice, ending back near its start size.
			// OnComplete then restarts the coroutine, which waits noticePause again before the
			// next round.
			DOTween.To(()=> newScale, (n)=>{newScale = n;}, targScale, noticeTime)
				.SetEase(noticeEase).SetLoops(4, LoopType.Yoyo)
				.OnUpdate(()=>{
					thisSprite.width = (int)newScale.x;
					thisSprite.height = (int)newScale.y;
				})
				.OnComplete(()=>{
					// The Unity null check stops the cycle once this component has been destroyed.
					if (this){
						StartCoroutine("NoticePulse");
					}
				});
		}
	}
}
