/// <summary>
/// Builds and shows a message box from an options table. It loads a GUI prefab from Resources (the
/// "prefab" key or a default), adds it through the view manager, then applies optional placement,
/// button label, callback and modality before calling Init. Keys that are absent fall back to
/// defaults.
/// </summary>
public class PromptManager {
    public PromptManager() {
    }

    public static CustomMessageBox ShowMessageBox(System.Collections.Hashtable ht) {
        UnityEngine.GameObject prefab = null;
        if (ht.ContainsKey("prefab")) {
        string prefabName = ht["prefab"] as string;
        prefab = UnityEngine.Resources.Load("Prefabs/GUI/" + prefabName) as UnityEngine.GameObject;
        } else {
        prefab = UnityEngine.Resources.Load("Prefabs/GUI/CustomMessageBox") as UnityEngine.GameObject;
        }
        bool storePopup = true;
        if (ht.ContainsKey("storePopup")) {
        // Unboxing here throws if "storePopup" holds anything other than a bool.
        storePopup = (bool)ht["storePopup"];
        }
        UnityEngine.GameObject panel = Singleton<GameManager>.Instance.viewManager.AddPanel(prefab, false, storePopup);
        CustomMessageBox messageBox = panel.GetComponent<CustomMessageBox>();
        if (ht.ContainsKey("side")) {
        // "side" must hold a boxed int; a value other than LEFT or RIGHT leaves the default
        // placement.
        UISide side = (UISide)(int)ht["side"];
        if (side == UISide.LEFT) {
            messageBox.PlaceLeft();
        } else {
            if (side == UISide.RIGHT) {
            messageBox.PlaceRight();
            }
        }
        }
        string message = ht["message"] as string;
        // The label defaults to the "UI_OK" string from StringsFactory.
        string buttonText = Singleton<StringsFactory>.Instance.GetString("UI_OK");
        if (ht.ContainsKey("buttonText")) {
        buttonText = ht["buttonText"] as string;
        }
        VoidDelegate postRoutine = null;
        if (ht.ContainsKey("postRoutine")) {
        postRoutine = ht["postRoutine"] as VoidDelegate;
        }
        bool modal = true;
        // Modal by default; like "storePopup", this key must hold a bool.
        if (ht.ContainsKey("modal")) {
        modal = (bool)ht["modal"];
        }
        messageBox.Init(message, buttonText, postRoutine, modal);
        return messageBox;
    }
}
