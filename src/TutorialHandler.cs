using UnityEngine;
using System.Collections;

/// <summary>
/// Walks the player through the TutorialKey steps in their order, each shown once: a step's prompt
/// (a CMBTutorial box with the text "TUTORIAL_" + key) appears when its trigger comes while it is the
/// next step. The reached step is kept in PlayerPrefs. TAP_HEAL, BOOST and EQUIP have no trigger of
/// their own in the game, so Update gives them when the game reaches them.
/// </summary>
public class TutorialHandler : Singleton<TutorialHandler>
{
	public TutorialKey currentKey;

	private CustomMessageBox prompt;
	private bool promptPending;

	public void Init()
	{
		currentKey = (TutorialKey)PlayerPrefs.GetInt("IncRpg_tutorial", (int)TutorialKey.NONE);
	}

	void Update()
	{
		GameManager gm = GameManager.Instance;
		if (currentKey == TutorialKey.NONE && gm.currentMission != null && !GameManager.battleMode && gm.partyManager.members.Count > 0)
		{
			Trigger(TutorialKey.TAP_HEAL);
		}
		else if (currentKey == TutorialKey.TAP_HEAL && gm.currentMission != null && gm.partyManager.members.Exists(x => x.boostExp <= gm.playerManager.boostExp))
		{
			Trigger(TutorialKey.BOOST);
		}
		else if (currentKey == TutorialKey.CALL_HERO && gm.playerManager.items.Exists(x => x is Equipment))
		{
			Trigger(TutorialKey.EQUIP);
		}

		// Shown a frame after the trigger, so a DestroyPrompt in the same handler as the trigger (a
		// call during travel) closes only the step before.
		if (promptPending)
		{
			promptPending = false;
			Hashtable param = new Hashtable();
			param.Add("prefab", "CMBTutorial");
			param.Add("message", Singleton<StringsFactory>.Instance.GetString("TUTORIAL_" + currentKey));
			param.Add("modal", false);
			prompt = PromptManager.ShowMessageBox(param);
		}
	}

	/// <summary>
	/// Moves to key if it is the next step; any other key is ignored.
	/// </summary>
	public void Trigger(TutorialKey key)
	{
		if (key != currentKey + 1)
		{
			return;
		}
		DestroyPrompt();
		currentKey = key;
		PlayerPrefs.SetInt("IncRpg_tutorial", (int)key);
		promptPending = true;
	}

	public void DestroyPrompt()
	{
		if (prompt != null)
		{
			NGUITools.Destroy(prompt.gameObject);
			prompt = null;
		}
	}
}
