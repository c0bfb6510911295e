/*
 * Plain data holder pairing a group name with enemy names and loots.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyGroupData {

    public string name;
    public List<string> enemies;
    public List<Treasuredata> loots;
}
