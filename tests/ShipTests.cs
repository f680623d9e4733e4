/*
 * Runs the ship scene through the host: it types terminal lines and reads back what each one
 * prints, clicks buttons and steps time. It then checks UI text, renderer colours and the static
 * resource, research and terminal state. The constructor rebuilds the scene for every test,
 * because xUnit makes a new instance per test. The crew are the PersonLogic components under the
 * object named Agents, in child order. Colours are read from each renderer's property block under
 * "_Color". One test swaps the research data file and clears Research's cached fields by
 * reflection, then puts both back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

// The scripts keep static state, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ShipTests
{
    public ShipTests()
    {
        Scenes.BuildShip();
    }

    private static string TextOf(string name) => GameObject.Find(name).GetComponent<Text>().text;

    /// <summary>
    /// If no block was ever set on the renderer, the stub hands back an empty one, so the colour
    /// read is the all-zero default.
    /// </summary>
    private static Color ColorOf(Component component)
    {
        var properties = new MaterialPropertyBlock();
        component.GetComponent<Renderer>().GetPropertyBlock(properties);
        return properties.GetColor("_Color");
    }

    private static List<PersonLogic> Crew()
    {
        // Children keep the order they were parented in, so crew added later sit at the end of the
        // list, which the spawn test relies on.
        return GameObject.Find("Agents").transform.Cast<Transform>().Select(t => t.GetComponent<PersonLogic>()).ToList();
    }

    [Fact]
    public void TerminalRunsALineEndedWithReturnAndPrintsItsErrors()
    {
        // Triggers match whatever their case, and an empty line prints nothing.
        Assert.Equal("> Sealed bridge zone.\n", Host.Type("seal bridge"));
        Assert.Equal("> Opened bridge zone.\n", Host.Type("OPEN bridge"));
        Assert.Equal("", Host.Type(""));

        string printed = TextOf("TerminalText");
        InputField input = GameObject.Find("CommandInput").GetComponent<InputField>();
        // Raising onEndEdit by hand, outside Host.Type, must not run the line: nothing is printed,
        // and the airlock, off since "OPEN bridge", stays off.
        input.text = "seal bridge";
        input.onEndEdit.Invoke(input.text);
        Assert.Equal(printed, TextOf("TerminalText"));
        Assert.Null(GameObject.Find("Bridge Airlock"));

        Assert.Equal("> Error: Command not found.\n", Host.Type("fly"));
        Assert.Equal("> Error: Missing parameter(s).\n", Host.Type("spawn"));
        Assert.Equal("> Error: Invalid parameter type for 'count'.\n", Host.Type("spawn many"));
        Assert.Equal("> Error: Too many parameters provided.\n", Host.Type("help me"));
        // Unquoted, Living Quarters splits into two parameters. Quoted, it is one parameter, which
        // matches no zone; the zone is typed as living_quarters further down.
        Assert.Equal("> Error: Too many parameters provided.\n", Host.Type("seal Living Quarters"));
        Assert.Equal("> Target zone not found.\n", Host.Type("seal \"Living Quarters\""));
    }

    [Fact]
    public void HelpListsEveryCommandWithItsTriggersParametersAndDescription()
    {
        // One line per entry of TerminalCommands.Commands, in this form: the triggers joined by |,
        // each parameter in angle brackets, a dash, then the description. "commands" must print
        // the same text.
        string[] lines = Host.Type("help").TrimEnd('\n').Split('\n');

        Assert.Equal(TerminalCommands.Commands.Length, lines.Length);
        Assert.Contains("> lock|seal|close <zone> - Zone lockdown command", lines);
        Assert.Contains("> res-reg <id> <rate> - Resource change tester", lines);
        Assert.Equal(string.Join("\n", lines) + "\n", Host.Type("commands"));
    }

    [Fact]
    public void SpawnPutsNewCrewAtDestinationPointsAndGrowsPopulation()
    {
        int crew = Crew().Count;
        float population = ShipResources.GetResourceAmount(ResourceTypes.Population);

        Host.Type("spawn 3");

        Assert.Equal(crew + 3, Crew().Count);
        Assert.Equal(population + 3, ShipResources.GetResourceAmount(ResourceTypes.Population));
        // The new crew are the tail of the list, and each must stand exactly on one of the
        // destination points.
        Assert.All(Crew().Skip(crew), p => Assert.Contains(p.transform.position, NavMeshDestinationPoints.Destinations));
    }

    [Fact]
    public void ExternalMovesTheShipExterior()
    {
        Host.Type("external true");
        // "external true" sets the exterior's local y to -31 and "extern false" sets it back to
        // -36, so both triggers work.
        Assert.Equal(-31, GameObject.Find("ShipExterior").transform.localPosition.y);
        Host.Type("extern false");
        Assert.Equal(-36, GameObject.Find("ShipExterior").transform.localPosition.y);
    }

    [Fact]
    public void AnAirlockStaysOnWhileAnyOfItsZonesIsSealed()
    {
        // Reached through its parent's Transform.Find, which matches children by name whatever
        // their active state, so the airlock can be checked while it is off.
        GameObject airlock = GameObject.Find("Airlocks").transform.Find("Medical Airlock").gameObject;

        // This airlock answers to both the medical and the living quarters zones: it stays on
        // while either one is sealed and goes off only when both are open.
        Assert.Equal("> Sealed medical zone.\n", Host.Type("seal medical"));
        Host.Type("close living_quarters");
        Assert.True(airlock.activeSelf);
        Assert.Equal("> Opened medical zone.\n", Host.Type("unseal medical"));
        Assert.True(airlock.activeSelf);
        Host.Type("open living_quarters");
        Assert.False(airlock.activeSelf);
    }

    [Fact]
    public void ResourcesPanelShowsEachResourceAndItsRate()
    {
        Host.Type("res-reg drill 2");
        Host.Type("res-reg leak -5");
        Host.Type("res-unreg drill");
        Host.Type("set-pop 7");
        // After these calls only leak at -5 remains registered, and the Food row shows it; the
        // short wait comes before the panel is read.
        Host.Wait(0.2f);

        Transform rows = GameObject.Find("ResourceUI").transform;
        Assert.Equal(new[] { "Population", "Water", "Food", "Energy" }, rows.Cast<Transform>().Select(r => r.Find("ResourceTitle").GetComponent<Text>().text));
        Transform food = rows.Cast<Transform>().ElementAt(2);
        // Rates are colour-tagged: -5 in #F22 and 0 in #FFF. The Population row shows the set-pop
        // value as "Σ: 7".
        Assert.Equal("<color=#F22>-5 / hr</color>", food.Find("ResourceDelta").GetComponent<Text>().text);
        Assert.Equal("<color=#FFF>0 / hr</color>", rows.Cast<Transform>().First().Find("ResourceDelta").GetComponent<Text>().text);
        Assert.Equal("Σ: 7", rows.Cast<Transform>().First().Find("ResourceAmount").GetComponent<Text>().text);

        float before = ShipResources.GetResourceAmount(ResourceTypes.Food);
        Host.Wait(1);
        float after = ShipResources.GetResourceAmount(ResourceTypes.Food);
        Assert.Equal("Σ: " + after, food.Find("ResourceAmount").GetComponent<Text>().text);
        // Over one second the food must fall by 4 or 5 whole cycles of 5, that is 20 to 25. The
        // remainder check rejects any part of a cycle.
        Assert.InRange(before - after, 4 * 5, 5 * 5);
        Assert.Equal(0, (before - after) % 5);
    }

    [Fact]
    public void ResourceChangesKeepTheirRatesInStep()
    {
        var drain = new ResourceChangeDefinition { id = "pump", name = "Pump", rate = -4 };
        ShipResources.RegisterResourceChange(ResourceTypes.Water, drain);
        // xUnit's Assert.Throws demands exactly Exception, not a subtype, so registering the same
        // id a second time must throw that type.
        Assert.Throws<Exception>(() => ShipResources.RegisterResourceChange(ResourceTypes.Water, drain));
        Assert.Equal(-4, CycleChange());

        ShipResources.ModifyExistingResourceChange(ResourceTypes.Water, "pump", 3);
        Assert.Equal(3, CycleChange());
        ShipResources.ModifyExistingResourceChange(ResourceTypes.Water, new ResourceChangeDefinition { id = "pump", rate = 6 });
        Assert.Equal(6, CycleChange());
        // A change can be modified by id and rate, or by a definition carrying the id. An unknown
        // id throws, while unregistering one ("tap") must pass without error.
        Assert.Throws<Exception>(() => ShipResources.ModifyExistingResourceChange(ResourceTypes.Water, "tap", 1));

        ShipResources.UnregisterExistingResourceChange(ResourceTypes.Water, "tap");
        ShipResources.UnregisterExistingResourceChange(ResourceTypes.Water, "pump");
        Assert.Equal(0, CycleChange());
    }

    /// <summary>
    /// The water change made by one DoChangeCycle call, for example -4 while the pump at -4 is the
    /// only water change.
    /// </summary>
    private static float CycleChange()
    {
        float before = ShipResources.GetResourceAmount(ResourceTypes.Water);
        ShipResources.DoChangeCycle();
        return ShipResources.GetResourceAmount(ResourceTypes.Water) - before;
    }

    [Fact]
    public void AQueryRunsTheChosenOptionAndStaysPendingUntilOneMatches()
    {
        var chosen = new List<string>();
        TerminalCommandDefinition Option(string name) => new TerminalCommandDefinition {
            name = name, triggeringValues = new[] { name }, callback = _ => chosen.Add(name)
        };

        Terminal.PushQuery("Vent the hangar?", new[] { Option("yes"), Option("no") });
        Assert.Equal("> Vent the hangar?\n> - yes\n> - no\n", TextOf("TerminalText"));

        // While the query is pending only its options are accepted, so even help fails. "no" runs
        // silently and ends the query, after which "yes" falls through to the normal commands,
        // where it is unknown.
        Assert.Equal("> Error: Command not found.\n", Host.Type("maybe"));
        Assert.Equal("> Error: Command not found.\n", Host.Type("help"));
        Assert.Equal("", Host.Type("no"));
        Assert.Equal(new[] { "no" }, chosen);
        Assert.Equal("> Error: Command not found.\n", Host.Type("yes"));
    }

    [Fact]
    public void ClockShowsGameTimeAndSpeedButtonsSetTheTimeScale()
    {
        // The clock starts at day 1, midnight. For about the first five seconds the time scale is
        // 5 and then 1, and by 5.1 s the display reads day 2, 01:00.
        Assert.Equal("Day 1 - 00:00", TextOf("TimerDisplay"));
        Host.Wait(4.9f);
        Assert.Equal(5, Time.timeScale);
        Host.Wait(0.2f);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("Day 2 - 01:00", TextOf("TimerDisplay"));

        Host.Click("PlaySpeed-Pause");
        Host.Wait(2);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("Day 2 - 01:00", TextOf("TimerDisplay"));
        Host.Click("PlaySpeed-Fast");
        Assert.Equal(2, Time.timeScale);
        Host.Click("PlaySpeed-Normal");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ResearchPanelLaysOutTheTreeFromTheDataFile()
    {
        // The panel exists only after the toggle plus one frame, and a second click removes it at
        // once.
        Assert.Null(GameObject.Find("ResearchPanel"));
        Host.Click("ResearchToggle");
        Host.Wait(Host.Frame);

        var items = GameObject.Find("ResearchPanel").transform.Cast<Transform>().ToDictionary(t => t.Find("ResearchName").GetComponent<Text>().text);
        Assert.Equal(5, items.Count);
        Assert.Equal(new Vector3(0, 0, 0), items["Basic Systems"].localPosition);
        // Columns step by 270 along x: the root sits at 0 and a third-level item at 540. Rows go
        // downward in y.
        Assert.Equal(new Vector3(540, 0, 0), items["Advanced Hydroponics"].localPosition);
        Assert.Equal(new Vector3(270, -140, 0), items["Medical Bay"].localPosition);
        Assert.Equal("Time: 48 hrs", items["Advanced Hydroponics"].Find("ResearchCost").GetComponent<Text>().text);

        Host.Click("ResearchToggle");
        Assert.Null(GameObject.Find("ResearchPanel"));
    }

    [Fact]
    public void ResearchPanelGivesEachItemOneTileAndItsOwnRowsInAnyCulture()
    {
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", "Data", "Research.xml");
        string shipped = File.ReadAllText(file);
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo comma = (CultureInfo) CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        try {
            // a lists b and c, b lists d and e, and c lists f and e again, so e has two parents.
            // d, e and f have no children.
            File.WriteAllText(file, "<research>" + Item("a", "1.5", "b", "c") + Item("b", "2", "d", "e") + Item("c", "3", "f", "e")
                + Item("d", "4") + Item("e", "5") + Item("f", "6") + "</research>");
            ForgetResearch();
            CultureInfo.CurrentCulture = comma;

            // With a comma as the decimal separator, "1.5" must still read as 1.5, so the time is
            // parsed independently of the current culture.
            Assert.Equal(1.5f, Research.RootResearchItem.time);
            Host.Click("ResearchToggle");
            Host.Wait(Host.Frame);

            var items = GameObject.Find("ResearchPanel").transform.Cast<Transform>().ToDictionary(t => t.Find("ResearchName").GetComponent<Text>().text, t => t.localPosition);
            // Six names, each appearing once: the shared e gets a single tile, and a second tile
            // would make ToDictionary throw on the duplicate key.
            Assert.Equal(new[] { "A", "B", "C", "D", "E", "F" }, items.Keys.OrderBy(k => k));
            // Going by the asserted places, rows here are 70 apart. e sits on the second row of
            // b's subtree at -70, c starts below it at -140, and f, c's only new child, shares c's
            // row.
            Assert.Equal(new Vector3(540, -70, 0), items["E"]);
            Assert.Equal(new Vector3(270, -140, 0), items["C"]);
            Assert.Equal(new Vector3(540, -140, 0), items["F"]);
        } finally {
            // Culture, file and caches are restored even when an assert fails, so later tests see
            // the shipped data.
            CultureInfo.CurrentCulture = culture;
            File.WriteAllText(file, shipped);
            ForgetResearch();
        }
    }

    private static string Item(string id, string time, params string[] children)
    {
        return "<item id=\"" + id + "\"><name>" + id.ToUpper() + "</name><time>" + time + "</time><child-research>"
            + string.Concat(children.Select(c => "<id>" + c + "</id>")) + "</child-research></item>";
    }

    private static void ForgetResearch()
    {
        // Clears Research's private static fields so that the next access reads the data file
        // again, as the test expects. If either field is absent, GetField gives null and SetValue
        // throws.
        typeof(Research).GetField("researches", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(Research).GetField("firstResearch", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    [Fact]
    public void ResearchRootIsUnlockedAndChildrenKnowTheirParents()
    {
        // The root, basic-systems, starts unlocked and the others locked. parentResearch holds the
        // ids of the items that list this one as a child, and is empty for the root.
        Assert.Equal("basic-systems", Research.RootResearchItem.id);
        Assert.Equal(ResearchStates.Unlocked, Research.RootResearchItem.state);
        Assert.Equal(ResearchStates.Locked, Research.GetResearchItemById("hydroponics").state);
        Assert.Equal(new[] { "hydroponics" }, Research.GetResearchItemById("advanced-hydroponics").parentResearch);
        Assert.Empty(Research.RootResearchItem.parentResearch);
    }

    [Fact]
    public void CrewWalkAndPatientZeroSickens()
    {
        List<PersonLogic> crew = Crew();
        PersonLogic patientZero = crew.Single(p => p.IsPatientZero);
        Vector3[] start = crew.Select(p => p.transform.position).ToArray();

        Host.Wait(1);

        Assert.All(crew, p => Assert.Contains(p.GetComponent<NavMeshAgent>().destination, NavMeshDestinationPoints.Destinations));
        Assert.Contains(crew, p => !p.transform.position.Equals(start[crew.IndexOf(p)]));
        // After one second patient zero's timer is above 0.5, and its colour blends from green to
        // red by that timer. Everyone else stays plain green.
        Assert.True(patientZero.InfectionTimer > 0.5f);
        Assert.Equal(Color.Lerp(new Color(0, 1, 0), new Color(1, 0, 0), patientZero.InfectionTimer), ColorOf(patientZero));
        Assert.All(crew.Where(p => p != patientZero), p => Assert.Equal(new Color(0, 1, 0), ColorOf(p)));
    }

    [Fact]
    public void InfectionSpreadsToCrewNearbyAndKills()
    {
        List<PersonLogic> crew = Crew();
        PersonLogic patientZero = crew.Single(p => p.IsPatientZero);
        // Everyone is stopped and stacked on patient zero so the spread can reach them. The loop
        // allows up to 500 steps of 0.2 s, 100 s in all.
        crew.ForEach(p => p.GetComponent<NavMeshAgent>().speed = 0);
        crew.ForEach(p => p.GetComponent<NavMeshAgent>().Warp(patientZero.transform.position));
        List<PersonLogic> others = crew.Where(p => p != patientZero).ToList();

        // Patient zero is held just short of death while the spread rolls.
        for (int i = 0; i < 500 && others.All(p => p.InfectionRate == 0); i++) {
            patientZero.InfectionRate = 0;
            patientZero.InfectionTimer = 0.9f;
            Host.Wait(0.2f);
        }

        PersonLogic caught = others.First(p => p.InfectionRate > 0);
        // Population is read only after the spread, with patient zero held alive until then, so
        // the final check can subtract every crew member who has died.
        float population = ShipResources.GetResourceAmount(ResourceTypes.Population);
        Host.Wait(0.4f);
        Assert.Equal(Color.Lerp(new Color(0, 1, 0), new Color(1, 0, 0), caught.InfectionTimer), ColorOf(caught));

        for (int i = 0; i < 500 && caught.State == LifeState.Living; i++) {
            Host.Wait(0.2f);
        }

        // Once dead, a person turns dark grey (0.1, 0.1, 0.1) and their agent is disabled.
        Assert.Equal(new Color(0.1f, 0.1f, 0.1f), ColorOf(caught));
        Assert.False(caught.GetComponent<NavMeshAgent>().enabled);
        Assert.Equal(population - crew.Count(p => p.State == LifeState.Dead), ShipResources.GetResourceAmount(ResourceTypes.Population));
    }

    [Fact]
    public void DeathHappensOnceAndFreezesTheTimer()
    {
        PersonLogic person = Crew()[1];
        float population = ShipResources.GetResourceAmount(ResourceTypes.Population);

        // Setting the timer to 1 kills. The second 1 must not count another death, and the later
        // 0.2 is ignored, leaving the timer at 1.
        person.InfectionTimer = 1;
        person.InfectionTimer = 1;
        person.InfectionTimer = 0.2f;

        Assert.Equal(LifeState.Dead, person.State);
        Assert.Equal(1, person.InfectionTimer);
        Assert.Equal(population - 1, ShipResources.GetResourceAmount(ResourceTypes.Population));
        Vector3 position = person.transform.position;
        // A dead body must not move over the next second.
        Host.Wait(1);
        Assert.Equal(position, person.transform.position);
    }

    [Fact]
    public void UndeadFollowsTheNearestLivingWithinFive()
    {
        List<PersonLogic> crew = Crew();
        crew.ForEach(p => p.GetComponent<NavMeshAgent>().speed = 0);
        // Everyone waits far off at (50, 0, 50), and only the undead moves, at speed 2.
        crew.ForEach(p => p.GetComponent<NavMeshAgent>().Warp(new Vector3(50, 0, 50)));
        PersonLogic undead = crew[1], dead = crew[2], living = crew[3];
        undead.GetComponent<NavMeshAgent>().speed = 2;
        undead.GetComponent<NavMeshAgent>().Warp(new Vector3(0, 0, 0));
        dead.GetComponent<NavMeshAgent>().Warp(new Vector3(1, 0, 0));
        living.GetComponent<NavMeshAgent>().Warp(new Vector3(0, 0, 4));
        // The body at distance 1 is nearer, but the undead must head for the living person at
        // distance 4, who is inside the radius of 5.
        dead.InfectionTimer = 1;

        undead.State = LifeState.Undead;
        Host.Wait(0.2f);

        Assert.Equal(living.transform.position, undead.GetComponent<NavMeshAgent>().destination);
        Assert.True(undead.transform.position.z > 1);
    }

    [Fact]
    public void ShipExteriorTurnsAboutY()
    {
        Host.Wait(1);

        Vector3 forward = GameObject.Find("ShipExterior").transform.rotation * new Vector3(0, 0, 1);
        // The heading about Y, atan2(x, z) in degrees, must be -2 times the game time, for example
        // -2 degrees after 1 s. The forward vector must stay level.
        Assert.Equal(-2 * Time.time, Math.Atan2(forward.x, forward.z) * 180 / Math.PI, 2);
        Assert.Equal(0, forward.y, 5);
    }
}
