using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Small info box put at an anchor point: the first text is the title, the others are the lines
/// below it.
/// </summary>
public class Tooltip : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel textLabel;

	public void Init(Vector3 anchorPos, List<string> texts)
	{
		transform.position = anchorPos;
		titleLabel.text = texts[0];
		textLabel.text = string.Join("\n", texts.GetRange(1, texts.Count - 1));
	}
}
