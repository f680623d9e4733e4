/*
 * Keeps four ship resources in static arrays indexed by the integer value of ResourceTypes. Each
 * resource also has a net rate, built from named rate registrations. Start builds one UI row per
 * resource and starts two loops. Every second of game time each rate is added to its count, and
 * every half second the rows show the count and the rate. The static methods can be called from
 * anywhere, but the registers and UI rows exist only after Start has run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShipResources : MonoBehaviour
{
    public GameObject resourceUI;
    public GameObject resourceTemplate;

    private const int NUM_RESOURCES = 4;
    /// <summary>
    /// These are the starting counts by index: index 0 starts at zero and the others at 1000.
    /// </summary>
    private static float[] resourceCounts = new float[] { 0f, 1000f, 1000f, 1000f };
    private static float[] resourceDeltas = new float[NUM_RESOURCES];
    /// <summary>
    /// Per resource, registrations are keyed by id, and resourceDeltas holds the sum of each
    /// register's rates. The register, modify and unregister calls keep that sum in step.
    /// </summary>
    private static Dictionary<string, ResourceChangeDefinition>[] resourceChangeRegisters = new Dictionary<string, ResourceChangeDefinition>[NUM_RESOURCES];
    private static GameObject[] resourceUIPieces = new GameObject[NUM_RESOURCES];

    public void Start()
    {
        for (int i = 0; i < NUM_RESOURCES; i++) {
            resourceDeltas[i] = 0;
            resourceChangeRegisters[i] = new Dictionary<string, ResourceChangeDefinition>();

            GameObject item = Object.Instantiate(resourceTemplate);
            item.transform.SetParent(resourceUI.transform);
            // Rows are stacked downward, 60 units apart.
            item.transform.localPosition = new Vector2(0, i * -60);

            // Casting the index back to ResourceTypes labels the row with the enum name.
            item.transform.Find("ResourceTitle").GetComponent<Text>().text = ((ResourceTypes) i) + "";

            resourceUIPieces[i] = item;
        }

        StartCoroutine(ResourceLoop());
        StartCoroutine(UIUpdateLoop());
    }


    public IEnumerator ResourceLoop()
    {
        while (true) {
            yield return new WaitForSeconds(1f);
            DoChangeCycle();
        }
    }

    public IEnumerator UIUpdateLoop()
    {
        while (true) {
            yield return new WaitForSeconds(0.5f);
            DoUIUpdate();
        }
    }

    public static float GetResourceAmount(ResourceTypes resourceType)
    {
        return resourceCounts[(int) resourceType];
    }

    public static void SetResourceAmount(ResourceTypes resourceType, float amount)
    {
        resourceCounts[(int) resourceType] = amount;
    }

    public static void ChangeResourceAmount(ResourceTypes resourceType, float amount)
    {
        resourceCounts[(int) resourceType] += amount;
    }

    public static void RegisterResourceChange(ResourceTypes resourceType, ResourceChangeDefinition definition)
    {
        Dictionary<string, ResourceChangeDefinition> register = resourceChangeRegisters[(int) resourceType];

        // A second registration with the same id throws and leaves the delta unchanged.
        if (register.ContainsKey(definition.id)) {
            throw new System.Exception("Resource change registration with this ID already exists.");
        }

        resourceDeltas[(int) resourceType] += definition.rate;
        register.Add(definition.id, definition);
    }

    public static void ModifyExistingResourceChange(ResourceTypes resourceType, ResourceChangeDefinition definition)
    {
        Dictionary<string, ResourceChangeDefinition> register = resourceChangeRegisters[(int) resourceType];

        if (!register.ContainsKey(definition.id)) {
            throw new System.Exception("Resource change registration with this ID not found. Cannot update.");
        }

        ResourceChangeDefinition existing = register[definition.id];
        // Only the difference is applied, so changing a rate from 5 to 8 adds 3 to the net delta.
        resourceDeltas[(int) resourceType] += (definition.rate - existing.rate);
        register[definition.id] = definition;
    }

    public static void ModifyExistingResourceChange(ResourceTypes resourceType, string id, float newRate)
    {
        Dictionary<string, ResourceChangeDefinition> register = resourceChangeRegisters[(int) resourceType];

        if (!register.ContainsKey(id)) {
            throw new System.Exception("Resource change registration with this ID not found. Cannot update.");
        }

        ResourceChangeDefinition existing = register[id];
        // The delta is updated from the old rate before it is overwritten. The write back below
        // stores the change whether the definition is a class or a struct.
        resourceDeltas[(int) resourceType] += (newRate - existing.rate);
        existing.rate = newRate;
        register[id] = existing;
    }

    public static void UnregisterExistingResourceChange(ResourceTypes resourceType, string id)
    {
        Dictionary<string, ResourceChangeDefinition> register = resourceChangeRegisters[(int) resourceType];

        // An unknown id is ignored here rather than throwing, unlike the modify methods.
        if (register.ContainsKey(id)) {
            resourceDeltas[(int) resourceType] -= register[id].rate;
            register.Remove(id);
        }
    }

    public static void DoChangeCycle()
    {
        for (int i = 0; i < NUM_RESOURCES; i++) {
            // Each call adds the rate once with no clamping, so counts can go below zero.
            resourceCounts[i] += resourceDeltas[i];
        }
    }

    public static void DoUIUpdate()
    {
        for (int i = 0; i < NUM_RESOURCES; i++) {
            float delta = resourceDeltas[i];

            resourceUIPieces[i].transform.Find("ResourceAmount").GetComponent<Text>().text = "Σ: " + resourceCounts[i];
            // Rich text colors the rate: a positive one gets a leading plus, so 2.5 shows as +2.5
            // / hr in green. A negative one already carries its minus and shows red, and zero
            // shows white.
            resourceUIPieces[i].transform.Find("ResourceDelta").GetComponent<Text>().text = "<color=" + GetColorFromNumericValue(delta) + ">" + (delta > 0 ? "+" : string.Empty) + delta + " / hr</color>";
        }
    }

    private static string GetColorFromNumericValue(float value)
    {
        if (value == 0) {
            return "#FFF";
        }

        return value > 0 ? "#2F2" : "#F22";
    }
}
