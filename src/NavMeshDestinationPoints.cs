/*
 * Collects the world position of every leaf transform under this object into a static list in
 * Awake. Any code can then ask for one of those points at random.
 */
using System.Collections.Generic;
using UnityEngine;

public class NavMeshDestinationPoints : MonoBehaviour
{
    public static List<Vector3> Destinations {
        get {
            return _destinations;
        }
    }

    private static List<Vector3> _destinations = new List<Vector3>();

    void Awake()
    {
        IterativePointAdd(transform);
    }

    public static Vector3 GetRandomDestination()
    {
        // With no points collected, for example before Awake has run, the world origin is
        // returned.
        if (_destinations.Count == 0) {
            return Vector3.zero;
        }

        int rnd = Random.Range(0, _destinations.Count);
        return _destinations[rnd];
    }

    private void IterativePointAdd(Transform transform)
    {
        foreach (Transform child in transform) {
            if (child.transform.childCount == 0) {
                _destinations.Add(child.position);
            } else {
                IterativePointAdd(child);
            }
        }
    }
}
