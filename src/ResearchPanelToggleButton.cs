/*
 * Each click flips the panel's active state, which is tracked from a starting closed state.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResearchPanelToggleButton : MonoBehaviour
{
    public GameObject panel;
    private bool panelOpen = false;

    void Start()
    {
        gameObject.GetComponent<Button>().onClick.AddListener(delegate { panelOpen = !panelOpen; panel.SetActive(panelOpen); });
    }
}
