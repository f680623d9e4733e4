/*
 * Moves the ShipExterior object between its external and internal view heights.
 */
using UnityEngine;

public class ViewManager : ScriptableObject
{
    public static void SetExternalView(bool external)
    {
        GameObject.Find("ShipExterior").transform.localPosition = new Vector3(0, external ? -31 : -36, 0);
    }
}
