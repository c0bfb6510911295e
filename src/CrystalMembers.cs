using UnityEngine;

/// <summary>
/// The parts of the summoning crystal that CrystalPanel drives: the charge and crack skeletons,
/// five glows and the final whiteout, which start hidden and come on as the crystal breaks.
/// </summary>
public class CrystalMembers : MonoBehaviour
{
	public SkeletonAnimation crystalCharge;
	public SkeletonAnimation crystalCrack;
	public GameObject glow1;
	public GameObject glow2;
	public GameObject glow3;
	public GameObject glow4;
	public GameObject glow5;
	public tk2dSprite whiteout;

	void Awake()
	{
		glow1.SetActive(false);
		glow2.SetActive(false);
		glow3.SetActive(false);
		glow4.SetActive(false);
		glow5.SetActive(false);
		whiteout.gameObject.SetActive(false);
	}
}
