using UnityEngine;

/// <summary>
/// Opened by PartyManager.CheckAlive once every hero of the party has fallen: the resurrect button
/// brings each fallen hero back at once, as its death timer would, and closes the panel. It also
/// goes once a hero of the party is alive again.
/// </summary>
public class ResurrectPanel : MonoBehaviour
{
	public UILabel messageLabel;
	public GameObject resurrectButton;

	void Start()
	{
		messageLabel.text = Singleton<StringsFactory>.Instance.GetString("MSG_PARTY_WIPED");
		resurrectButton.GetComponentInChildren<UILabel>().text = Singleton<StringsFactory>.Instance.GetString("UI_RESURRECT");

		UIEventListener listener = UIEventListener.Get(resurrectButton);
		if(listener)
		{
			listener.onClick = delegate(GameObject go)
			{
				foreach(PartyMember member in GameManager.Instance.partyManager.members)
				{
					if(member.dead)
					{
						member.Revive();
					}
				}
				GameManager.Instance.viewManager.RemovePanel(gameObject);
			};
		}
	}

	void Update()
	{
		if(GameManager.Instance.partyManager.members.Exists(member => !member.dead))
			GameManager.Instance.viewManager.RemovePanel(gameObject);
	}
}
