/*
 * Plain data for one research node, linking children and parents by id.
 */
using System.Collections.Generic;

public class ResearchItem
{
    public string id;
    public string name;
    public float time;
    public ResearchStates state;
    public List<string> childResearch = new List<string>();
    public List<string> parentResearch = new List<string>();
}
