/*
 * Builds one of two scenes in code through the same three steps. Begin clears the engine and makes
 * an inactive scene root and an inactive prefab root. Make places objects under those roots while
 * components are added and script fields filled. Finish activates the scene root, which wakes its
 * scripts, and then steps one frame so Start and the first Update run. Prefab objects reach
 * scripts only through fields, such as the crew template given to the agent spawner.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Builds the two scenes as the engine loads one: the objects under an inactive root with their
/// scripts' fields set, then the root activated and the first frame run. Prefabs stay under a root
/// that is never activated.
/// </summary>
public static class Scenes
{
    public static void BuildShip()
    {
        Transform prefabs;
        Transform ship = Begin("Ship", out prefabs);

        GameObject crew = Make("Crew", prefabs);
        crew.layer = 11;
        crew.AddComponent<NavMeshAgent>();
        crew.AddComponent<Renderer>();
        crew.AddComponent<Collider>();
        crew.AddComponent<PersonLogic>();

        // Host.Type finds this object by the name Terminal, writes into commandInput and reads
        // what terminalText gained, so the name and both fields must stay for typed commands to
        // work.
        GameObject terminal = Make("Terminal", ship);
        Terminal terminalScript = terminal.AddComponent<Terminal>();
        terminalScript.scrollRect = terminal.AddComponent<ScrollRect>();
        terminalScript.terminalText = Make("TerminalText", terminal.transform).AddComponent<Text>();
        terminalScript.commandInput = Make("CommandInput", terminal.transform).AddComponent<InputField>();

        NavAgentSpawning agents = Make("Agents", ship).AddComponent<NavAgentSpawning>();
        agents.Agent = crew;
        agents.amount = 4;

        Transform destinations = Make("Destinations", ship).AddComponent<NavMeshDestinationPoints>().transform;
        Transform deck1 = Make("Deck 1", destinations).transform;
        // Positions are local. With the ship at the origin, Bridge sits at (0, 0, 10) and Medical
        // at (8, -4, 4), because it takes Deck 2's drop of 4.
        Transform deck2 = Make("Deck 2", destinations, new Vector3(0, -4, 0)).transform;
        Make("Bridge", deck1, new Vector3(0, 0, 10));
        Make("Quarters", deck1, new Vector3(-8, 0, 4));
        Make("Medical", deck2, new Vector3(8, 0, 4));
        Make("Engineering", deck2, new Vector3(0, 0, -10));

        Transform airlocks = Make("Airlocks", ship).AddComponent<NavMeshAirlockManagement>().transform;
        // Each zone named in these three arrays goes to exactly one airlock.
        Make("Bridge Airlock", airlocks).AddComponent<AirlockData>().AssignedZones = new[] { Zones.Bridge };
        Make("Medical Airlock", airlocks).AddComponent<AirlockData>().AssignedZones = new[] { Zones.Medical, Zones.Living_Quarters };
        Make("Engine Airlock", airlocks).AddComponent<AirlockData>().AssignedZones = new[] { Zones.Engineering, Zones.Life_Support };

        Make("ShipExterior", ship, new Vector3(0, -36, 0)).AddComponent<Rota>();

        ShipResources resources = Make("Resources", ship).AddComponent<ShipResources>();
        resources.resourceUI = Make("ResourceUI", resources.transform);
        // Texts returns the row itself, so the template is the ResourceRow object with its three
        // Text children, kept inactive under the prefab root.
        resources.resourceTemplate = Texts(Make("ResourceRow", prefabs), "ResourceTitle", "ResourceAmount", "ResourceDelta");

        GameTimer timer = Make("Timer", ship).AddComponent<GameTimer>();
        timer.timerUI = Texts(Make("TimerUI", timer.transform), "TimerDisplay").transform;

        // The buttons sit under TimerUI, so once the scene is active they can be pressed by name,
        // for example with :click PlaySpeed-Fast.
        foreach (string speed in new[] { "Pause", "Normal", "Fast" }) {
            Make("PlaySpeed-" + speed, timer.timerUI).AddComponent<Button>();
        }

        GameObject panel = Make("ResearchPanel", ship);
        // The panel is deactivated before Finish, so it stays hidden afterwards. Host.Show and
        // GameObject.Find skip it and everything under it until something activates it.
        panel.SetActive(false);
        panel.AddComponent<ResearchRenderer>().researchItemTemplate = Texts(Make("ResearchItem", prefabs), "ResearchName", "ResearchCost");

        GameObject toggle = Make("ResearchToggle", ship);
        toggle.AddComponent<Button>();
        toggle.AddComponent<ResearchPanelToggleButton>().panel = panel;

        Finish(ship);
    }

    public static void BuildInvaders()
    {
        Transform prefabs;
        Transform scene = Begin("Invaders", out prefabs);

        GameObject explosion = Make("Explosion", prefabs);
        explosion.AddComponent<DestoryAfterTime>().destroyAfterSeconds = 0.5f;

        GameObject missile = Make("Missile", prefabs);
        missile.AddComponent<Movement>().speed = 10;
        missile.AddComponent<DestoryAfterTime>().destroyAfterSeconds = 1;
        // Trigger overlap uses these sizes. Against the 20 by 12 boundary centred at the origin,
        // the missile touches it while its centre is within 10.1 units in x and 6.25 units in y.
        missile.AddComponent<Collider2D>().size = new Vector2(0.2f, 0.5f);

        GameObject hazard = Make("Hazard", prefabs);
        hazard.AddComponent<Movement>().speed = 3;
        hazard.AddComponent<Rota>();
        hazard.AddComponent<DestroyByContact>().explosion = explosion;
        hazard.AddComponent<Collider2D>();

        // The player flies on the left, the hazards come from the right: local up points at the other.
        GameObject player = Make("Player", scene, new Vector3(-5, 0, 0));
        PlayerControlerSI controller = player.AddComponent<PlayerControlerSI>();
        controller.speed = 5;
        controller.xMin = -8;
        controller.xMax = -2;
        controller.yMin = -4;
        controller.yMax = 4;
        controller.fireRate = 0.25f;
        controller.Missile = missile;
        // Rotating by -90 degrees about Z turns local up (0, 1, 0) into (1, 0, 0), so the spawn
        // point, one unit right of the player, faces the hazards.
        controller.ShotSpawn = Make("ShotSpawn", player.transform, new Vector3(1, 0, 0));
        controller.ShotSpawn.transform.rotation = Quaternion.Euler(0, 0, -90);
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Collider2D>();

        GameObject boundary = Make("Boundary", scene);
        boundary.tag = "Boundary";
        boundary.AddComponent<DestroyByBoundry>();
        boundary.AddComponent<Collider2D>().size = new Vector2(20, 12);

        GameObject spawner = Make("Spawner", scene);
        // The +90 degree rotation turns local up into (-1, 0, 0), toward the player.
        spawner.transform.rotation = Quaternion.Euler(0, 0, 90);
        SpawnController spawn = spawner.AddComponent<SpawnController>();
        spawn.hazard = hazard;
        spawn.spawnValue = new Vector3(8, 0, 0);
        spawn.spawnWait = 1;
        spawn.count = 10;

        Finish(scene);
    }

    /// <summary>
    /// Clearing first lets one build follow another, and time and input start over too. Both roots
    /// are switched off before any child exists.
    /// </summary>
    private static Transform Begin(string name, out Transform prefabs)
    {
        Engine.Clear();
        prefabs = new GameObject("Prefabs").transform;
        prefabs.gameObject.SetActive(false);
        var root = new GameObject(name);
        root.SetActive(false);
        return root.transform;
    }

    /// <summary>
    /// Activation must come last, after every field is set, since it wakes the scene's scripts. The
    /// step then runs their Start and their first Update.
    /// </summary>
    private static void Finish(Transform root)
    {
        root.gameObject.SetActive(true);
        Engine.Step(Host.Frame);
    }

    /// <summary>
    /// The parent is set before the position, so localPosition is relative to it. With no position
    /// given, the object sits on its parent.
    /// </summary>
    private static GameObject Make(string name, Transform parent, Vector3 localPosition = default)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        gameObject.transform.localPosition = localPosition;
        return gameObject;
    }

    private static GameObject Texts(GameObject parent, params string[] names)
    {
        foreach (string name in names) {
            Make(name, parent.transform).AddComponent<Text>();
        }

        return parent;
    }
}
