/// <summary>
/// Sound volume setting; AudioManager maps each level to a Constants.VOLUME_* multiplier.
/// </summary>
public enum VolumeLevel
{
	OFF,
	LOW,
	MED,
	HIGH
}
