/*
 * Wraps an NGUI button with its sprite and label, and sets text, sprite, enabled state and press
 * or click callbacks.
 */
using UnityEngine;

public class IconButton : MonoBehaviour {
	public delegate void VoidDelegate();

	public UIButton button;
	public UISprite sprite;
	public UILabel label;

	public void SetText(string text) {
		label.text = text;
	}

	/// <summary>
	/// Uses spriteName when the atlas has it, otherwise defaultSprite if one is given, otherwise
	/// leaves both unchanged. The button's normal sprite follows.
	/// </summary>
	public virtual void SetSprite(string spriteName, string defaultSprite = null) {
		UISpriteData spriteData = sprite.atlas.GetSprite(spriteName);
		if (spriteData == null) {
			if (!string.IsNullOrEmpty(defaultSprite)) {
				sprite.spriteName = defaultSprite;
				button.normalSprite = defaultSprite;
			}
		} else {
			sprite.spriteName = spriteName;
			button.normalSprite = spriteName;
		}
	}

	public void SetPressEvent(VoidDelegate pressEvent) {
		UIEventListener uiListener = UIEventListener.Get(button.gameObject);
		if (uiListener) {
			// GUI_MODE is true while the button is held. pressEvent runs on press down, not on
			// release.
			uiListener.onPress = delegate (GameObject go, bool pressed) {
				if (pressed) {
					Constants.GUI_MODE = true;
					pressEvent();
				} else {
					Constants.GUI_MODE = false;
				}
			};
		}
	}

	public void SetClickEvent(VoidDelegate clickEvent) {
		UIEventListener uiListener = UIEventListener.Get(button.gameObject);
		if (uiListener) {
			uiListener.onClick = delegate (GameObject go) {
				clickEvent();
			};
		}
	}

	public void SetEnabled(bool enabled) {
		button.isEnabled = enabled;
	}


}
