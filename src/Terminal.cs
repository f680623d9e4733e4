/*
 * Runs an in-game text terminal. When Return is pressed, the entered text goes to
 * TerminalCommands, and each message is appended as a line with the view scrolled to the bottom. A
 * query prints a question with its response options and stays pending until a command handled
 * against those options reports success. The static PushMessage and PushQuery look up the object
 * named Terminal, so they work only while one exists in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class Terminal : MonoBehaviour
{
    public Text terminalText;
    public InputField commandInput;
    public ScrollRect scrollRect;

    private TerminalCommandDefinition[] currentPendingQuery;

    void OnEnable()
    {
        terminalText.text = string.Empty;
        commandInput.onEndEdit.AddListener(TerminalTextEntry);
    }

    void OnDisable()
    {
        commandInput.onEndEdit.RemoveListener(TerminalTextEntry);
    }

    private void TerminalTextEntry(string x)
    {
        // onEndEdit also fires when focus is lost, and the Return check keeps that from submitting
        // the command.
        if (commandInput.text != string.Empty && Input.GetKey(KeyCode.Return)) {
            HandleCommand(commandInput.text);
            commandInput.text = string.Empty;
            commandInput.ActivateInputField();
        }
    }

    private void HandleCommand(string command)
    {
        if (currentPendingQuery == null) {
            TerminalCommands.ExecuteCommandStringAndHandle(command, null);
        } else {
            if (TerminalCommands.ExecuteCommandStringAndHandle(command, currentPendingQuery)) {
                currentPendingQuery = null;
            }
        }
    }

    private void NonStaticPushMessage(string msg)
    {
        terminalText.text += "> " + msg + "\n";
        // A zero normalized position is the bottom of the scroll view, where the newest line
        // appears.
        scrollRect.normalizedPosition = Vector2.zero;
    }

    private void NonStaticPushQuery(string question, TerminalCommandDefinition[] possibleResponses)
    {
        if (currentPendingQuery != null) {
            throw new System.Exception("Query already pending.");
        }

        NonStaticPushMessage(question);

        foreach (TerminalCommandDefinition option in possibleResponses) {
            NonStaticPushMessage("- " + option.name);
        }

        currentPendingQuery = possibleResponses;
    }

    public static void PushMessage(string msg)
    {
        GameObject.Find("Terminal").GetComponent<Terminal>().NonStaticPushMessage(msg);
    }

    public static void PushQuery(string question, TerminalCommandDefinition[] possibleResponses)
    {
        GameObject.Find("Terminal").GetComponent<Terminal>().NonStaticPushQuery(question, possibleResponses);
    }
}
