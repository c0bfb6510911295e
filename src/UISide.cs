/// <summary>
/// Pane of the screen a panel is shown in.
/// </summary>
public enum UISide
{
	LEFT,
	MID,
	RIGHT
}
