/*
 * Waits spawnWait seconds, then creates count copies of hazard spaced spawnWait apart, each at
 * spawnValue's x and z with the spawner's rotation.
 */
using UnityEngine;
using System.Collections;

public class SpawnController : MonoBehaviour {
	public GameObject hazard;
	public Vector3 spawnValue;
	public float spawnWait;

	public int count;
	void Start() 
	{
		StartCoroutine (SpawnWaves ());

	}
	IEnumerator SpawnWaves()
	{
		yield return new WaitForSeconds (spawnWait);
			for (var i = 0; i < count; i++) 
			{
				// Height is drawn randomly from -4 to 4; spawnValue.y goes unused.
				Vector3 spawnPosition = new Vector3 (spawnValue.x, Random.Range (-4.0f, 4.0f), spawnValue.z);
			Instantiate (hazard, spawnPosition,transform.rotation);
				yield return new WaitForSeconds (spawnWait);
			}
		}
		
	}
