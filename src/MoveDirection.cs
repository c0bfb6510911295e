/// <summary>
/// Direction a background object moves in.
/// </summary>
public enum MoveDirection
{
	UP,
	DOWN,
	LEFT,
	RIGHT
}
