/*
 * Parsed stage row; enemies, chances and hpPercentage lists are index-aligned.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageData {

	public string name;
	public List<string> enemies;
	public List<int> chances;
	public List<float> hpPercentage;
	public string background;
}
