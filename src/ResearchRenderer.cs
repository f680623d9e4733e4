using UnityEngine;
using UnityEngine.UI;

public class ResearchRenderer : MonoBehaviour
{
    private const float RESEARCH_ITEM_SIZE_X = 270f;
    private const float RESEARCH_ITEM_SIZE_Y = 70;

    public GameObject researchItemTemplate;

    private void Start()
    {
        Render();
    }

    private void Render()
    {
        RenderRecursive(Research.RootResearchItem, 0, 0);
    }

    /// <summary>
    /// Depth maps to the column, and sibling order adds to the parent's row. Child i of an item at
    /// (1,2) goes to (2,2+i).
    /// </summary>
    private void RenderRecursive(ResearchItem item, int xPos, int yPos)
    {
        AddUIItem(item.name, item.time, xPos, yPos);

        for (int i = 0; i < item.childResearch.Count; i++) {
            RenderRecursive(Research.GetResearchItemById(item.childResearch[i]), xPos + 1, yPos + i);
        }
    }

    private GameObject AddUIItem(string label, float time, int xPos, int yPos)
    {
        GameObject newItem = (GameObject) Instantiate(researchItemTemplate);
        newItem.transform.Find("ResearchName").GetComponent<Text>().text = label;
        newItem.transform.Find("ResearchCost").GetComponent<Text>().text = "Time: " + time + " hrs";

        // The position is set after parenting, so it is measured from this panel.
        newItem.transform.SetParent(gameObject.transform);
        // Each grid cell is 270 by 70, with rows going downward: (2,3) becomes (540,-210).
        newItem.transform.localPosition = new Vector2(xPos * RESEARCH_ITEM_SIZE_X, -yPos * RESEARCH_ITEM_SIZE_Y);

        return newItem;
    }
}
