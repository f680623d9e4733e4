using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ResearchRenderer : MonoBehaviour
{
    private const float RESEARCH_ITEM_SIZE_X = 270f;
    private const float RESEARCH_ITEM_SIZE_Y = 70;

    public GameObject researchItemTemplate;

    private HashSet<string> renderedIds = new HashSet<string>();

    private void Start()
    {
        Render();
    }

    private void Render()
    {
        RenderRecursive(Research.RootResearchItem, 0, 0);
    }

    /// <summary>
    /// Depth maps to the column. The first child shares its parent's row, and each later child goes
    /// below the rows taken by its earlier siblings' subtrees. An item listed under several parents
    /// is drawn under the first only. Returns the number of rows the subtree takes.
    /// </summary>
    private int RenderRecursive(ResearchItem item, int xPos, int yPos)
    {
        if (!renderedIds.Add(item.id)) {
            return 0;
        }

        AddUIItem(item.name, item.time, xPos, yPos);

        int rows = 0;
        for (int i = 0; i < item.childResearch.Count; i++) {
            rows += RenderRecursive(Research.GetResearchItemById(item.childResearch[i]), xPos + 1, yPos + rows);
        }

        return Mathf.Max(rows, 1);
    }

    private GameObject AddUIItem(string label, float time, int xPos, int yPos)
    {
        GameObject newItem = Instantiate(researchItemTemplate);
        newItem.transform.Find("ResearchName").GetComponent<Text>().text = label;
        newItem.transform.Find("ResearchCost").GetComponent<Text>().text = "Time: " + time + " hrs";

        // The position is set after parenting, so it is measured from this panel.
        newItem.transform.SetParent(gameObject.transform);
        // Each grid cell is 270 by 70, with rows going downward: (2,3) becomes (540,-210).
        newItem.transform.localPosition = new Vector2(xPos * RESEARCH_ITEM_SIZE_X, -yPos * RESEARCH_ITEM_SIZE_Y);

        return newItem;
    }
}
