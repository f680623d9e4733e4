/*
 * Spawns the starting agents as children of this object, warps each to a random destination point
 * and adds the count to the Population resource. Start also runs the game at five times speed
 * until a coroutine sets the scale back to one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class NavAgentSpawning : MonoBehaviour
{
    public GameObject Agent;
    public int amount;

    private void Start()
    {
        Time.timeScale = 5f;
        StartCoroutine(ResetTimeScale());

        Spawn(amount);
    }

    public void Spawn(int amount, bool spawnRandomDest = true)
    {
        for (int i = 0; i < amount; i++) {
            GameObject agent = Object.Instantiate(Agent);
            agent.transform.SetParent(gameObject.transform);

            if (spawnRandomDest) {
                agent.GetComponent<NavMeshAgent>().Warp(NavMeshDestinationPoints.GetRandomDestination());
            }
        }

        ShipResources.ChangeResourceAmount(ResourceTypes.Population, amount);
    }

    public static void SpawnStatic(int amount, bool spawnRandomDest = true)
    {
        GameObject.Find("Agents").GetComponent<NavAgentSpawning>().Spawn(amount, spawnRandomDest);
    }

    private IEnumerator ResetTimeScale()
    {
        // This is a real-time wait, so the speed-up lasts five real seconds however high the time
        // scale is.
        yield return new WaitForSecondsRealtime(5f);
        Time.timeScale = 1f;
    }
}
