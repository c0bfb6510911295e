/// <summary>
/// Tutorial steps, in the order the game reaches them; NONE when no step is current.
/// </summary>
public enum TutorialKey
{
	NONE,
	TAP_HEAL,
	BOOST,
	BOOST_HERO,
	CALL_HERO,
	EQUIP,
	EQUIP_VIEW,
	EQUIP_SLOT,
	EQUIP_SELECT
}
