/*
 * Slides a panel between two guide widgets with DOTween, toggled by a button on release, and open
 * records which side it is on. Start clears the widget's anchors before any tween moves it.
 * Sliding in moves the child window 15 units forward in z after the tween ends; sliding out moves
 * it back before the tween starts.
 */
using UnityEngine;
using DG.Tweening;

public class PopupPanel : MonoBehaviour {
	public GameObject toggleButton;
	public bool open;
	public GameObject childWindow;
	public UIWidget topGuide;
	public UIWidget bottomGuide;
	[HideInInspector]
	public UIWidget widget;
  public GameObject baseObject;

	void Start() {
		open = false;
		widget = GetComponent<UIWidget>();
    widget.SetAnchor(null);
		widget.ResetAnchors();
    InitToggleButton();
	}

	public void InitToggleButton() {
		UIEventListener listener = UIEventListener.Get(toggleButton);
		if (listener) {
			listener.onPress = delegate(GameObject go, bool pressed) {
				if (pressed) {
					return; // Trigger only on release
				} else if (open) {
					SlideOut();
				} else {
					SlideIn();
				}
			};
		}
	}

	public void SlideIn() {
		if (open) {
			return;
		}
		// open is set as soon as the 0.1 s tween starts, not when it finishes, so a second tap
		// during the tween takes the slide-out branch.
		transform.DOMoveY(topGuide.worldCenter.y, .1f)
             .OnComplete(() => {
               if (childWindow != null) {
                 childWindow.transform.position += new Vector3(0, 0, 15f);
               }
               // For after character boost tutorial
               if (TutorialHandler.Instance.currentKey == TutorialKey.BOOST) {
                  LevelUpPanel lup = FindObjectOfType<LevelUpPanel>();
                  if (lup != null) {
                    TutorialHandler.Instance.Trigger(TutorialKey.BOOST_HERO);
                  }
               }
             });
		open = true;
	}

	public void SlideOut() {
		if (!open) {
			return;
		}
		// Undoes the +15 z shift applied after sliding in, before the panel moves down.
		if (childWindow != null)
		{
			childWindow.transform.position += new Vector3(0, 0, -15f);
		}
		transform.DOMoveY(bottomGuide.worldCenter.y, .1f);
		open = false;
	}
}
