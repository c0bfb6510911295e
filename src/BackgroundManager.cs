using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
using System.Linq;

/// <summary>
/// Background Manager
/// Used to manage the backgrounds
/// </summary>
public class BackgroundManager : MonoBehaviour
{
    public float wind;
    #region Variable
    //The Dictionary of backgrounds
    //The Dictionary key is the instance id of parallax.gameobject, while the value is parallax
    public Dictionary<int, ParallaxEffect> backgrounds;
    //record spine animations for pausing
    public List<SkeletonAnimation> spineAnims; 
	/// <summary>
	/// Keyed by the instance id of the layer's GameObject, like backgrounds.
	/// </summary>
	public Dictionary<int, LayerHandler> layers;
    //test mode to add the testing stuff in
    public bool testMode;
    #endregion
    #region backgrounds
    //Adds the background to the dictionary list
    public void AddBackground(ParallaxEffect background)
    {
        // Created lazily, so it stays null until the first background registers.
        if(backgrounds == null)
            backgrounds = new Dictionary<int, ParallaxEffect>();
        // Registering the same object twice is ignored.
        if(!backgrounds.ContainsKey(background.gameObject.GetInstanceID()))
            backgrounds.Add(background.gameObject.GetInstanceID(), background);
    }
    //Removes the background from the dictionary list
    public void RemoveBackground(ParallaxEffect background)
    {
        // Throws if no background was ever added, since the dictionary is still null.
        if (backgrounds.ContainsKey(background.gameObject.GetInstanceID()))
            backgrounds.Remove(background.gameObject.GetInstanceID());
    }
    #endregion
	#region layer
	//track layer handlers
	public void AddLayer(LayerHandler layer)
	{
		if(layers == null)
			layers = new Dictionary<int, LayerHandler> ();
		if(!layers.ContainsKey(layer.gameObject.GetInstanceID()))
			layers.Add (layer.gameObject.GetInstanceID(), layer);
	}
	//remove layers
	public void RemoveLayer(LayerHandler layer)
	{
		// Like RemoveBackground, this assumes AddLayer has run at least once.
		if(layers.ContainsKey(layer.gameObject.GetInstanceID()))
			layers.Remove (layer.gameObject.GetInstanceID());
	}
	#endregion
    #region Pause and Resume
    //Pause backgrounds
    public void Pause()
    {
        // With no backgrounds registered, the spine animations and layers are still paused.
        // ToList copies the values so the loop works on a snapshot of the dictionary.
        if (backgrounds != null)
            foreach (ParallaxEffect parallax in backgrounds.Values.ToList())
                parallax.paused = true;
        // spineAnims is not null-checked and must be assigned before pausing.
        foreach(SkeletonAnimation spine in spineAnims)
            spine.timeScale = 0;
		if(layers == null)
			return;
		foreach(LayerHandler layer in layers.Values.ToList())
			layer.Pause();
    }
    //Resume backgrounds
    public void Resume()
    {
        // Mirrors Pause: the spine animations and layers resume when no background was added.
        if (backgrounds != null)
            foreach (ParallaxEffect parallax in backgrounds.Values.ToList())
                parallax.paused = false;
        // Resumes at scale 1 whatever the scale was before pausing.
        foreach (SkeletonAnimation spine in spineAnims)
            spine.timeScale = 1;
		if(layers == null)
			return;
		foreach(LayerHandler layer in layers.Values.ToList())
			layer.Resume();
    }
    #endregion
}
