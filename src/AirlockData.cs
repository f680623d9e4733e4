/*
 * Holds the zones an airlock serves, read when zone seals change.
 */
using UnityEngine;

public class AirlockData : MonoBehaviour
{
    public Zones[] AssignedZones;
}
