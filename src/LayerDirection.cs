/// <summary>
/// Side of the screen a background layer spawns its objects from.
/// </summary>
public enum LayerDirection
{
	LEFT,
	RIGHT
}
