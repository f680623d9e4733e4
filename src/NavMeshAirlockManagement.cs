using System;
using System.Collections.Generic;
using UnityEngine;

public class NavMeshAirlockManagement : MonoBehaviour
{
    private static List<AirlockData> airlocks = new List<AirlockData>();
    /// <summary>
    /// One flag per Zones value, indexed by its integer value, so Zones values must stay below
    /// ZoneMeta.NUM_ZONES.
    /// </summary>
    private static bool[] sealedZones = new bool[ZoneMeta.NUM_ZONES];

    private void Start()
    {
        IterativeAirlockAdd(transform);
    }

    public static void SetZoneSealState(Zones zone, bool zoneSealed)
    {
        sealedZones[(int) zone] = zoneSealed;

        // Every airlock is recomputed. Opening one zone leaves an airlock active if another of its
        // zones is still sealed.
        airlocks.ForEach(delegate(AirlockData airlock) {
            bool isSealed = false;

            foreach (Zones zoneInList in airlock.AssignedZones) {
                if (sealedZones[(int) zoneInList]) {
                    isSealed = true;
                    break;
                }
            }

            airlock.gameObject.SetActive(isSealed);
        });
    }

    public static void SetZoneSealStateTerminal(object zone, bool zoneSealed)
    {

        try {
            // The parse ignores case and also takes numbers. An unknown name, or a number that is no
            // zone, throws ArgumentException, which is reported on the terminal.
            Zones parsedZone = (Zones) Enum.Parse(typeof(Zones), zone.ToString(), true);
            if (!Enum.IsDefined(typeof(Zones), parsedZone)) throw new ArgumentException();
            NavMeshAirlockManagement.SetZoneSealState(parsedZone, zoneSealed);
            // The message echoes the zone name as it was typed.
            Terminal.PushMessage((zoneSealed ? "Sealed " : "Opened ") + zone.ToString() + " zone.");
        } catch (ArgumentException) {
            Terminal.PushMessage("Target zone not found.");
            return;
        }
    }

    private static void IterativeAirlockAdd(Transform transform)
    {
        foreach (Transform child in transform) {
            // Only leaf objects are checked, so an AirlockData on an object that has children is
            // never collected.
            if (child.transform.childCount == 0) {
                if (child.GetComponent<AirlockData>()) {
                    airlocks.Add(child.GetComponent<AirlockData>());
                    // Airlocks start inactive, meaning every zone starts open.
                    child.gameObject.SetActive(false);
                }
            } else {
                IterativeAirlockAdd(child);
            }
        }
    }
}

public class AirlockNotFoundException : Exception
{
    public AirlockNotFoundException() : base("Airlock with that name not found.") {}
}
