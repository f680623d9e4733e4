/*
 * Loads the research tree lazily from the Resources text asset Data/Research on first access,
 * turning each item element into a ResearchItem keyed by its id attribute. The first item in the
 * file becomes the root and starts unlocked. A second pass then fills each item's parent list from
 * the child ids. It has to run after parsing, because a child can be listed before its own element
 * appears.
 */
using UnityEngine;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;

public class Research : MonoBehaviour
{
    public static ResearchItem RootResearchItem {
        get {
            if (researches == null) {
                LoadResearch();
            }

            return firstResearch;
        }
    }

    private static Dictionary<string, ResearchItem> researches = null;
    private static ResearchItem firstResearch;

    private static void LoadResearch()
    {
        researches = new Dictionary<string, ResearchItem>();

        TextAsset textAsset = Resources.Load<TextAsset>("Data/Research");
        XmlDocument xml = new XmlDocument();
        // With no resolver, external entities and DTDs are not fetched during parsing.
        xml.XmlResolver = null;
        xml.LoadXml(textAsset.text);

        XmlNodeList nodeList = xml.GetElementsByTagName("item");

        foreach (XmlNode node in nodeList) {
            string id = node.Attributes["id"].Value;

            List<string> childResearch = new List<string>();

            if (node["child-research"] != null) {
                foreach (XmlNode childResearchNode in node["child-research"].ChildNodes) {
                    childResearch.Add(childResearchNode.InnerText);
                }
            }
            
            ResearchItem item = new ResearchItem {
                id = id,
                name = node["name"].InnerText,
                time = float.Parse(node["time"].InnerText, CultureInfo.InvariantCulture),
                childResearch = childResearch,
            };

            // A duplicate id throws here, and a child id with no matching item throws in the
            // second pass.
            researches.Add(id, item);

            if (firstResearch == null) {
                item.state = ResearchStates.Unlocked;
                firstResearch = item;
            }
        }

        foreach (ResearchItem item in researches.Values) {
            item.childResearch.ForEach(delegate(string childId) {
                GetResearchItemById(childId).parentResearch.Add(item.id);
            });
        }
    }

    public static ResearchItem GetResearchItemById(string id)
    {
        if (researches == null) {
            LoadResearch();
        }

        return researches[id];
    }
}
