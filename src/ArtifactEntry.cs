/*
 * Init stores the artifact for ShowInfo and fills the row's labels once; an artifact with no
 * sprite name leaves the icon's existing sprite. ShowInfo loads the info panel prefab from
 * Resources, adds it through the view manager and passes it the stored artifact.
 */
using UnityEngine;

/// <summary>
/// One row of ArtifactsPanel: an artifact's icon, name, level and effect; a tap opens its
/// ArtifactInfoPanel.
/// </summary>
public class ArtifactEntry : MonoBehaviour
{
	public UISprite icon;
	public UILabel nameLabel;
	public UILabel levelLabel;
	public UILabel descLabel;

	private Artifact artifact;

	public void Init(Artifact artifact)
	{
		this.artifact = artifact;

		nameLabel.text = artifact.name;
		levelLabel.text = Singleton<StringsFactory>.Instance.GetString("UI_LEVEL") + " " + artifact.level;
		descLabel.text = artifact.description;

		if(!string.IsNullOrEmpty(artifact.spriteName))
		{
			icon.spriteName = artifact.spriteName;
		}

		UIEventListener listener = UIEventListener.Get(gameObject);

		if(listener)
		{
			listener.onPress = delegate(GameObject go, bool pressed)
			{
				// Only the release of a press opens the panel, not the touch down.
				if(!pressed)
				{
					ShowInfo();
				}
			};
		}
	}

	public void ShowInfo()
	{
		GameObject prefab = Resources.Load("Prefabs/GUI/ArtifactInfoPanel") as GameObject;
		GameObject panel = Singleton<GameManager>.Instance.viewManager.AddPanel(prefab, false, true);
		panel.GetComponent<ArtifactInfoPanel>().Init(artifact);
	}
}
