/*
 * Shows a message box with either one confirm button or a yes/no pair. The Place methods act only
 * in landscape: they clear a pane, move the box into it and record that side, and InitButton's
 * handler later empties the same pane. Each Init hides the buttons it does not use, optionally
 * makes the view modal, and wires the rest through InitButton.
 */
using UnityEngine;
using System.Collections;

public class CustomMessageBox : MonoBehaviour
{
	public UIWidget windowBG;
	public UISprite bg;
	public GameObject confirmButton;
	public GameObject yesButton;
	public GameObject noButton;
	public UILabel messageLabel;
	public UISide side;

	public void PlaceRight()
	{
		if(Singleton<GameManager>.Instance.lansdscape)
		{
			Singleton<GameManager>.Instance.viewManager.EmptyRightPane();
			Singleton<GameManager>.Instance.viewManager.PlaceRight(windowBG.transform);
			side = UISide.RIGHT;
		}
	}
	
	public void PlaceLeft()
	{
		if(Singleton<GameManager>.Instance.lansdscape)
		{
			Singleton<GameManager>.Instance.viewManager.EmptyLeftPane();
			Singleton<GameManager>.Instance.viewManager.PlaceLeft(windowBG.transform);
			side = UISide.LEFT;
		}
	}
	
	public void PlaceMid()
	{
		if(Singleton<GameManager>.Instance.lansdscape)
		{
			Singleton<GameManager>.Instance.viewManager.EmptyMidPane();
			Singleton<GameManager>.Instance.viewManager.PlaceMid(windowBG.transform);
			side = UISide.MID;
		}
	}
	
	public void Init(string message, string buttonText, VoidDelegate postRoutine, bool modal = true)
	{
		if(modal)
		{
			Singleton<GameManager>.Instance.viewManager.NotifyModal(true);
		}

		NGUITools.SetActiveSelf(yesButton, false);
		NGUITools.SetActiveSelf(noButton, false);

		messageLabel.text = message;

		// A clone of the prefab named CMBTutorial gets no confirm button, and so no handler here
		// that closes it.
		if(gameObject.name == "CMBTutorial(Clone)")
		{
			NGUITools.SetActiveSelf(confirmButton, false);
		}
		else
		{
			InitButton(confirmButton, buttonText, postRoutine, modal);
		}
	}

	public void Init(Hashtable ht, bool modal = true)
	{
		if(modal)
		{
			Singleton<GameManager>.Instance.viewManager.NotifyModal(true);
		}

		NGUITools.SetActiveSelf(confirmButton, false);

		// The table is read by the keys message, yesButtonText, yesPressRoutine, noButtonText and
		// noPressRoutine. A missing routine key yields null, which the press handler skips.
		string message = ht["message"] as string;
		messageLabel.text = message;

		string buttonText = ht["yesButtonText"] as string;
		VoidDelegate pressRoutine = ht["yesPressRoutine"] as VoidDelegate;
		InitButton(yesButton, buttonText, pressRoutine, modal);

		buttonText = ht["noButtonText"] as string;
		pressRoutine = ht["noPressRoutine"] as VoidDelegate;
		InitButton(noButton, buttonText, pressRoutine, modal);
	}

	public void InitButton(GameObject targetButton, string buttonText, VoidDelegate pressRoutine, bool modal)
	{
		targetButton.GetComponentInChildren<UILabel>().text = buttonText;

		UIEventListener buttonListener = UIEventListener.Get(targetButton);
		
		if(buttonListener)
		{
			buttonListener.onPress = delegate(GameObject go, bool pressed)
			{
				if(pressed)
				{
					// do nothing
				}
				else
				{
					// On release the steps run in this order: the caller's routine, lifting the
					// modal state if this box set it, emptying the recorded pane, then removing
					// the box.
					if(pressRoutine != null)
					{
						pressRoutine();
					}

					if(modal)
					{
						Singleton<GameManager>.Instance.viewManager.NotifyModal(false);
					}

					if(side == UISide.LEFT)
					{
						Singleton<GameManager>.Instance.viewManager.EmptyLeftPane();
					}
					else if(side == UISide.RIGHT)
					{
						Singleton<GameManager>.Instance.viewManager.EmptyRightPane();
					}
					else if(side == UISide.MID)
					{
						Singleton<GameManager>.Instance.viewManager.EmptyMidPane();
					}

					Singleton<GameManager>.Instance.viewManager.RemovePanel(gameObject);
				}
			};
		}
	}
} 
