// Stand-in for NGUI's UIProgressBar: a bar holding a value from 0 to 1.
using UnityEngine;

/// <summary>
/// Progress bar.
/// </summary>
public class UIProgressBar : MonoBehaviour
{
	[SerializeField]
	float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}
