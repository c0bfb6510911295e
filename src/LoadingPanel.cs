/*
 * Shows a label that fades to clear and back on a yoyo tween. When the tween ends, or when Kill is
 * called first, it runs the caller's postRoutine and has the view manager remove the panel. In
 * landscape, Start moves the window into an emptied right pane.
 */
using UnityEngine;
using DG.Tweening;

public class LoadingPanel : MonoBehaviour 
{
    public UIWidget windowBG;
    public UILabel label;

    public Tween tween;
    public VoidDelegate postRoutine;

    void Start()
    {
        if (Singleton<GameManager>.Instance.lansdscape)
        {
            Singleton<GameManager>.Instance.viewManager.EmptyRightPane();
            Singleton<GameManager>.Instance.viewManager.PlaceRight(windowBG.transform);
        }        
    }

    public void Init(string text, VoidDelegate postRoutine, float duration)
	{
		label.text = text;
        this.postRoutine = postRoutine;
        // Each loop is one 0.5 s fade leg, so a duration of 3 gives 6 legs; -1 keeps looping until
        // Kill.
        int loopCount = duration == -1 ? -1 : (int) (duration / 0.5f);
        tween = DOTween.To(() => label.color, c => label.color = c, Color.clear, 0.5f)
			.SetEase(Ease.Linear)
            .SetLoops(loopCount, LoopType.Yoyo)
            .SetUpdate(UpdateType.Normal, true)
            .OnComplete(() =>
            {
                if (postRoutine != null)
                    postRoutine();

                Singleton<GameManager>.Instance.viewManager.RemovePanel(gameObject);
            });
	}

    public void Kill()
    {
        tween.Kill();

        if (postRoutine != null)
            postRoutine();

        Singleton<GameManager>.Instance.viewManager.EmptyRightPane();
        Singleton<GameManager>.Instance.viewManager.RemovePanel(gameObject);
    }
}
