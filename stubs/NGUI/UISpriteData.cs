// Stand-in for NGUI's UISpriteData: one sprite's entry in an atlas. Art is blank, so only the name.

/// <summary>
/// An atlas entry.
/// </summary>
[System.Serializable]
public class UISpriteData
{
	public string name;
}
