/*
 * Runs a boss-battle banner. Every labelSpawnTime seconds, Update spawns an unanchored copy of the
 * label that slides left over labelSlideTime and then destroys itself. Meanwhile, an endless yoyo
 * tween pulses the banner sprite's colour. Begin fades the whole widget in over 0.75 s, and
 * ShutDown fades it out over 2.75 s and then deactivates the object.
 */
using UnityEngine;
using DG.Tweening;

public class LoopingBanner : MonoBehaviour 
{
    public UIWidget banner;
    public UILabel label;
    public float labelSpawnTime;
    public float labelSlideTime;

    private CountdownTimer spawnTimer;

    private void Awake()
    {
        label.text = Singleton<StringsFactory>.Instance.GetString("UI_BOSS_BATTLE");
    }

    void Start () 
    {
        SpawnLabel();
        // The timer is created after the first spawn, so the first label appears at once and
        // Update does nothing until Start has run.
        spawnTimer = new CountdownTimer(labelSpawnTime, false);

        Color glowCol = Color.red;

       // The infinite yoyo tween is killed with the banner; the callback checks that the widget
       // still exists.
       DOTween.To(() => glowCol, c => glowCol = c, new Color(0.92f, 0.08f, 0.08f, 0.84f), 0.5f)
            .SetLoops(-1, LoopType.Yoyo)
            .SetTarget(this)
            .OnUpdate(()=>
            {
                if(banner!=null) 
                {
                    banner.GetComponent<UISprite>().color = glowCol;
                }
            });
	}
	
	void OnDestroy ()
    {
        // This kills only the colour tween tagged with SetTarget(this). The fade tweens in Begin
        // and ShutDown are not tagged, so their callbacks check for null instead.
        DOTween.Kill(this);
    }

	void Update ()
    {
        if (spawnTimer != null)
        {
            spawnTimer.Update();
            if (spawnTimer.HasElapsed())
            {
                spawnTimer.Reset();
                SpawnLabel();
            }
        }
	}

    public void Begin()
    {
        float alpha = 0;
        UIWidget baseWidget = GetComponent<UIWidget>();

        baseWidget.alpha = alpha;

        DOTween.To(() => alpha, c => alpha = c, 1, 0.75f)
            .OnUpdate(() =>
            {
                if(baseWidget!=null) 
                {
                    baseWidget.alpha = alpha;
                }            
            });
    }

    public void ShutDown()
    {
        float alpha = 1;
        UIWidget baseWidget = GetComponent<UIWidget>();

        DOTween.To(() => alpha, c => alpha = c, 0, 2.75f)
            .OnUpdate(() =>
            {
                if(baseWidget!=null) 
                {
                    baseWidget.alpha = alpha;
                }
            })
            .OnComplete(() => 
            {
                if(gameObject!=null) 
                {
                    NGUITools.SetActiveSelf(this.gameObject, false);
                }               
            });
    }

    public void SpawnLabel()
    {
        // The distance runs from the label's top-right x to the banner's top-left x, plus 0.05, so
        // each copy ends just past the banner's left edge.
        float distance = (label.worldCorners[2].x - banner.worldCorners[1].x) + 0.05f;

        GameObject labelObj = NGUITools.AddChild(gameObject, label.gameObject);
        labelObj.transform.position = label.transform.position;
        labelObj.GetComponent<UIWidget>().SetAnchor(null);

        labelObj.transform.DOMoveX(labelObj.transform.position.x - distance, labelSlideTime)
            .SetEase(Ease.Linear)
            .OnComplete(() => 
            {
                NGUITools.Destroy(labelObj);
            });
    }
}
