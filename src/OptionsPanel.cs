/*
 * Runs a modal options window with save, sound, quit and close buttons. Start marks the view
 * manager modal, hides the right popup panel's base object, wires the buttons and calls Refresh.
 * Close undoes those first two steps and removes the panel. The save, quit and close handlers all
 * leave the window through Close.
 */
using UnityEngine;

public class OptionsPanel : MonoBehaviour {
  public UISprite windowBG;
  public UIGrid buttonGrid;
  public GameObject closeButton;
  public GameObject saveButton;
  public GameObject soundButton;
  public GameObject featsButton;
  public GameObject quitButton;
  private GameManager gm;


  /// <summary>
  /// gm is assigned before any button is wired, since every handler and Close read it.
  /// </summary>
  void Start() {
    gm = GameManager.Instance;
    gm.viewManager.NotifyModal(true);
    NGUITools.SetActiveSelf(gm.viewManager.rightPopupPanel.baseObject, false);
    InitSaveButton();
    InitSoundButton();
    InitQuitButton();
    InitCloseButton();
    Refresh();
  }

  /// <summary>
  /// Only sets the feats button's label; no press handler is attached here.
  /// </summary>
  public void InitFeatsButton() {
    UILabel label = featsButton.GetComponentInChildren<UILabel>();
    label.text = StringsFactory.Instance.GetString("UI_FEATS");
  }

  public void InitSaveButton() {
    UILabel label = saveButton.GetComponentInChildren<UILabel>();
    label.text = StringsFactory.Instance.GetString("UI_SAVE_GAME");
    UIEventListener listener = UIEventListener.Get(saveButton);
    if (listener) {
      listener.onPress = delegate(GameObject go, bool pressed) {
        if (pressed) {
          return; 
        } else {
          // Opens the FbConnectPanel prefab through the view manager, then closes this window.
          GameObject prefab = Resources.Load("Prefabs/GUI/FbConnectPanel") as GameObject;
          gm.viewManager.AddPanel(prefab, true, true);
          Close();
        }
      };
    }
  }

  public void InitSoundButton() {
    UIEventListener listener = UIEventListener.Get(soundButton);
    if (listener) {
      listener.onPress = delegate(GameObject go, bool pressed) {        
        if (pressed) {
          return; 
        } else {
          // Toggles effects and music together. OFF switches both to MED, and any other level
          // switches both to OFF. The current state is read from SFXManager only.
          if (SFXManager.Instance.Volume == VolumeLevel.OFF) {
            SFXManager.Instance.Volume = VolumeLevel.MED;
            BGMManager.Instance.Volume = VolumeLevel.MED;
          } else {
            SFXManager.Instance.Volume = VolumeLevel.OFF;
            BGMManager.Instance.Volume = VolumeLevel.OFF;
          }
          Refresh();
        }
      };
    }    
  }

  public void InitCloseButton() {
    UIEventListener listener = UIEventListener.Get(closeButton);
    if (listener) {
      listener.onPress = delegate(GameObject go, bool pressed) {
        if (pressed) {
          return; 
        } else {
          Close();
        }
      };
    }
  }

  public void InitQuitButton() {
    UILabel label = quitButton.GetComponentInChildren<UILabel>();
    label.text = StringsFactory.Instance.GetString("UI_QUIT_MISSION");
    UIEventListener listener = UIEventListener.Get(quitButton);
    if (listener) {
      listener.onPress = delegate(GameObject go, bool pressed) {
        if (pressed) {
          return; 
        } else {
          // Close runs first, so the modal flag and popup base object are restored before the
          // mission ends.
          Close();
          gm.EndMission();
        }
      };
    }
  }

  public void Close() {
    NGUITools.SetActiveSelf(gm.viewManager.rightPopupPanel.baseObject, true);
    gm.viewManager.NotifyModal(false);
    gm.viewManager.RemovePanel(gameObject);
  }

  /// <summary>
  /// Hides quit when no mission is running and hides save when logged into Facebook. Nothing here
  /// shows them again, so they stay hidden for the rest of this panel's life. The sound label
  /// follows SFXManager's volume.
  /// </summary>
  public void Refresh() {
    if (gm.currentMission == null) {
      NGUITools.SetActiveSelf(quitButton, false);
    }
    if (FacebookHelper.Instance.IsLoggedIn()) {
      NGUITools.SetActiveSelf(saveButton, false);
    }
    if (SFXManager.Instance.Volume == VolumeLevel.OFF) {
      soundButton.GetComponentInChildren<UILabel>().text 
                      = StringsFactory.Instance.GetString("UI_SOUND_OFF");
    } else {
      soundButton.GetComponentInChildren<UILabel>().text 
                      = StringsFactory.Instance.GetString("UI_SOUND_ON");
    }
  }
}
