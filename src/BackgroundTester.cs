/*
 * On start, spawns the prefab named by targetPrefab from the Background pool at a fixed position.
 */
using UnityEngine;
using PathologicalGames;
public class BackgroundTester : MonoBehaviour 
{
    public string targetPrefab;

	// Use this for initialization
	void Start () 
    {
        PoolManager.Pools["Background"].Spawn(targetPrefab, new Vector3(-15.57f,-15.68f,0), Quaternion.identity);
	}
}
