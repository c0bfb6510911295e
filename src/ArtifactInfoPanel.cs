/*
 * Shows one artifact's name, description and icon in a popup with an OK button, and Init must be
 * called with that artifact after the prefab is added. Releasing OK returns to the item panel and
 * removes this popup.
 */
using UnityEngine;

public class ArtifactInfoPanel : MonoBehaviour 
{
	public UIWidget windowBG;
	public UISprite icon;
	public UILabel nameLabel;
	public UILabel descLabel;
	public GameObject confirmButton;

	void Start ()
	{
		if(Singleton<GameManager>.Instance.lansdscape)
		{
			Singleton<GameManager>.Instance.viewManager.PlaceRight(windowBG.transform);
		}
	}

	public void Init(Artifact artifact)
	{
		nameLabel.text = artifact.name;
		descLabel.text = artifact.description;

		UILabel confirmLabel = confirmButton.GetComponentInChildren<UILabel>();
		confirmLabel.text = Singleton<StringsFactory>.Instance.GetString("UI_OK");

		//icon
		string iconSpriteName = artifact.spriteName;

		// The icon changes only when the atlas holds a sprite of that name; otherwise the prefab's
		// own sprite stays.
		if(!string.IsNullOrEmpty(iconSpriteName) && icon.atlas.GetSprite(artifact.spriteName) != null)
		{
			icon.spriteName = iconSpriteName;
		}

		//confirm button
		UIEventListener confirmListener = UIEventListener.Get(confirmButton);
		
		if(confirmListener)
		{
			confirmListener.onPress = delegate(GameObject go, bool pressed)
			{
				if(pressed)
				{
					// do nothing
				}
				else
				{
					Singleton<GameManager>.Instance.viewManager.ShowItemPanel();
					Singleton<GameManager>.Instance.viewManager.RemovePanel(gameObject);
				}
			};
		}
	}
}
