/*
 * Per-mission template filled by the CSV parsers; stages, encounterCounts, levelGains and
 * bossMultipliers are index-aligned with one entry per encounter row, as are loots, lootNums and
 * lootChances.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionData {
	public string id;
	public string name;
	public float tier;
	public string description;

	public CountdownTimer cooldownTimer;
	public float cooldownTime;

	public List<string> stages;
	public List<int> encounterCounts;
	public List<float> levelGains;

    public List<float> bossMultipliers;

    public List<string> loots;
    public List<float> lootNums;
    public List<float> lootChances;

    public Dictionary<string, float> resources;

	public int gold;

	public string missionKey;
	public float energyReq;

	public bool locked;

	public bool canRaid;
    public bool hasRaid;
	public CountdownTimer raidTimer;
}
