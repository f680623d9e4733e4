using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's input: frames of a fixed length, clicks, held axes and buttons, typed lines.
/// </summary>
public static class Host
{
    public const float Frame = 0.02f;

    public static void Wait(float seconds)
    {
        for (int i = (int) Math.Round(seconds / Frame); i > 0; i--) {
            Engine.Step(Frame);
        }
    }

    public static void Click(string name)
    {
        GameObject.Find(name).GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>
    /// Sets an axis or a button until it is set again; 0 releases it.
    /// </summary>
    public static void Hold(string name, float value)
    {
        Input.Set(name, value);
    }

    /// <summary>
    /// Types a line into the terminal and ends it with Return; gives the lines that it printed.
    /// </summary>
    public static string Type(string line)
    {
        Terminal terminal = GameObject.Find("Terminal").GetComponent<Terminal>();
        int before = terminal.terminalText.text.Length;
        terminal.commandInput.text = line;
        Input.SetKey(KeyCode.Return, true);
        terminal.commandInput.onEndEdit.Invoke(line);
        Engine.Step(Frame);
        Input.SetKey(KeyCode.Return, false);
        return terminal.terminalText.text.Substring(before);
    }

    /// <summary>
    /// Every active object, indented by depth, with its position, its text and its colour.
    /// </summary>
    public static string Show()
    {
        var screen = new StringBuilder();

        foreach (GameObject root in Engine.Roots) {
            Show(root.transform, 0, screen);
        }

        return screen.ToString();
    }

    private static void Show(Transform transform, int depth, StringBuilder screen)
    {
        if (!transform.gameObject.activeInHierarchy) {
            return;
        }

        screen.Append(new string(' ', depth * 2)).Append(transform.name).Append(' ').Append(transform.position);
        Text text = transform.GetComponent<Text>();
        Renderer renderer = transform.GetComponent<Renderer>();
        var properties = new MaterialPropertyBlock();

        if (text != null) {
            screen.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
        }

        if (renderer != null) {
            renderer.GetPropertyBlock(properties);
        }

        if (!properties.isEmpty) {
            screen.Append(' ').Append(properties.GetColor("_Color"));
        }

        screen.AppendLine();

        foreach (Transform child in transform) {
            Show(child, depth + 1, screen);
        }
    }

    public static void Main(string[] args)
    {
        bool invaders = args.Length > 0 && args[0] == "invaders";

        if (invaders) {
            Scenes.BuildInvaders();
        } else {
            Scenes.BuildShip();
        }

        string line;

        while ((line = Console.ReadLine()) != null) {
            string[] words = line.Split(' ', 3);

            if (words[0] == ":wait") {
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
            } else if (words[0] == ":click") {
                Click(line.Substring(7));
            } else if (words[0] == ":hold") {
                Hold(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
            } else if (words[0] == ":show") {
                Console.Write(Show());
            } else if (!invaders) {
                Console.Write(Type(line));
            }
        }
    }
}
