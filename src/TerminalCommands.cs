/*
 * Turns a typed terminal line into a command call. ExecuteCommandString splits the line into
 * tokens, FindCommand matches the first token against each definition's triggering values, and the
 * remaining tokens are converted to their declared types and stored in a dictionary keyed by
 * parameter name, which is then passed to the callback. ExecuteCommandStringAndHandle wraps this,
 * turning the four custom exceptions into terminal error messages and a bool. The optional context
 * array lets a caller search its own command table instead of Commands.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using UnityEngine;

public class TerminalCommands {

  // Commands

  public static TerminalCommandDefinition[] Commands = new TerminalCommandDefinition[]{
    new TerminalCommandDefinition{
      name = "help",
      description = "Displays a help menu.",
      triggeringValues = new string[]{
        "help",
        "commands"
      },
      callback = (Dictionary<string,object> _) => {
        // Iterates the static Commands table, even when the help command was found through a
        // different context array.
        foreach (var command in Commands) {
          // Commands without parameters get no suffix; with parameters, "spawn" prints as "spawn
          // <count> - Spawns actors".
          var parameters = command.parameters == null ? "" : string.Concat(command.parameters.Select(p => " <" + p.name + ">"));
          Terminal.PushMessage(string.Join("|", command.triggeringValues) + parameters + " - " + command.description);
        }
      }
    },
    new TerminalCommandDefinition{
      name = "spawn-actors",
      description = "Spawns actors",
      triggeringValues = new string[]{
        "spawn"
      },
      parameters = new TerminalCommandParameterDefinition[]{
        new TerminalCommandParameterDefinition{
          name = "count",
          type = typeof(int)
        }
      },
      requiredParameters = 1,
      callback = (Dictionary<string,object> param) => {
        // The cast holds because ExecuteCommandString has already converted the token to int, and
        // requiredParameters = 1 guarantees the key is present.
        NavAgentSpawning.SpawnStatic((int)param["count"], true);
      }
    },
    new TerminalCommandDefinition{
      name = "toggle-exterior-view",
      description = "Toggle exterior view",
      triggeringValues = new string[] {
        "external",
        "extern"
      },
      parameters = new TerminalCommandParameterDefinition[]{
        new TerminalCommandParameterDefinition{
          name = "external",
          type = typeof(bool)
        }
      },
      requiredParameters = 1,
      callback = (Dictionary<string,object> param) => {
        // Converting a string to bool accepts only "true" or "false" in any letter case; input
        // such as "1" ends in InvalidParameterException.
        ViewManager.SetExternalView((bool)param["external"]);
      }
    },
    new TerminalCommandDefinition {
      name = "zone-lock",
      description = "Zone lockdown command",
      triggeringValues = new string[]{
        "lock",
        "seal",
        "close"
      },
      parameters = new TerminalCommandParameterDefinition[]{
        new TerminalCommandParameterDefinition{
          name = "zone",
          type = typeof(string)
        }
      },
      requiredParameters = 1,
      callback = (Dictionary<string,object> param) => {
        NavMeshAirlockManagement.SetZoneSealStateTerminal(param["zone"], true);
      }
    },
    new TerminalCommandDefinition {
      name = "zone-unlock",
      description = "Zone unlock command",
      triggeringValues = new string[]{
        "unlock",
        "unseal",
        "open"
      },
      parameters = new TerminalCommandParameterDefinition[]{
        new TerminalCommandParameterDefinition{
          name = "zone",
          type = typeof(string)
        }
      },
      requiredParameters = 1,
      callback = (Dictionary<string,object> param) => {
        NavMeshAirlockManagement.SetZoneSealStateTerminal(param["zone"], false);
      }
    },
    new TerminalCommandDefinition {
      name = "resource-test-add",
      description = "Resource change tester",
      triggeringValues = new string[]{
        "res-reg"
      },
      parameters = new TerminalCommandParameterDefinition[]{
        new TerminalCommandParameterDefinition{
          name = "id",
          type = typeof(string)
        },
        new TerminalCommandParameterDefinition{
          name = "rate",
          type = typeof(float)
        }
      },
      requiredParameters = 2,
      callback = (Dictionary<string,object> param) => {
        // Both resource test commands target Food; the id given here is the key that "res-unreg"
        // uses to remove the same change.
        ShipResources.RegisterResourceChange(
          ResourceTypes.Food,
          new ResourceChangeDefinition{
            id = (string)param["id"],
            name = "Test change",
            rate = (float)param["rate"]
          }
        );
      }
    },
    new TerminalCommandDefinition {
      name = "resource-test-remove",
      description = "Resource change tester",
      triggeringValues = new string[]{
        "res-unreg"
      },
      parameters = new TerminalCommandParameterDefinition[]{
        new TerminalCommandParameterDefinition{
          name = "id",
          type = typeof(string)
        }
      },
      requiredParameters = 1,
      callback = (Dictionary<string,object> param) => {
        ShipResources.UnregisterExistingResourceChange(
          ResourceTypes.Food,
          (string)param["id"]
        );
      }
    },
    new TerminalCommandDefinition {
      name = "resource-set-population",
      description = "Resource set population",
      triggeringValues = new string[]{"set-pop"},
      parameters = new TerminalCommandParameterDefinition[]{
        new TerminalCommandParameterDefinition{
          name = "new-count",
          type = typeof(float)
        }
      },
      requiredParameters = 1,
      callback = (Dictionary<string,object> param) => {
        ShipResources.SetResourceAmount(
          ResourceTypes.Population,
          (float)param["new-count"]
        );
      }
    }
  };

  // Utils

  public static TerminalCommandDefinition FindCommand(string command, TerminalCommandDefinition[] context = null) {
    // Matching is on the lowercased token, so triggering values must be written in lowercase to be
    // found; Array.IndexOf compares exact strings.
    command = command.ToLower();

    foreach (var item in context == null ? Commands : context) {
      // If two definitions share a trigger, the first one in array order wins.
      if(Array.IndexOf(item.triggeringValues, command) > -1) {
        return item;
      }
    }

    // Also thrown for empty input, because ExecuteCommandString then passes an empty string, which
    // matches no trigger.
    throw new CommandNotFoundException();
  }

  public static void ExecuteCommandString(string commandString, TerminalCommandDefinition[] context = null) {
    // Split by spaces


    var matches = Regex.Matches(commandString, @"[\""].+?[\""]|[^ ]+").Cast<Match>().ToList();
    // Each token is either a double-quoted run or a run of non-space characters, so repeated
    // spaces yield no empty tokens. For example, `lock "Life Support"` gives "lock" and "\"Life
    // Support\"", and the quotes are stripped below.
    var parameters = new string[matches.Count];

    for (int i = 0; i < matches.Count; i++) {
      parameters[i] = matches[i].Value.Replace("\"", string.Empty);
    }

    // Check to see if command exists
    TerminalCommandDefinition command = FindCommand(parameters.FirstOrDefault() ?? string.Empty, context);

    // Execute command
    Dictionary<string, object> userParams = new Dictionary<string, object>();

    /* No parameters */
    if(command.parameters == null) {
      // A command with no parameter definitions accepts only its trigger word.
      if(parameters.Length > 1) throw new TooManyParametersException(); // Too many parameters
    } else { /* Parameters */
      
      // Check for too many and too little parameters
      if(parameters.Length - 1 < command.requiredParameters) throw new MissingParameterException();
      else if (parameters.Length - 1 > command.parameters.Length)  throw new TooManyParametersException();


      // Token 0 is the trigger, so token i maps to parameter definition i-1. Optional parameters
      // the user leaves out are simply absent from the dictionary, so callbacks must only index
      // keys that are covered by requiredParameters.
      for (int i = 1; i < parameters.Length; i++) {
        try{
          // For example, "spawn abc" fails to convert to int and is reported as
          // InvalidParameterException("count"). Converting text to a number without a format
          // provider follows the current culture's number format.
          var param = Convert.ChangeType(parameters[i], command.parameters[i-1].type);
          userParams.Add(command.parameters[i-1].name, param);
        }catch(Exception) {
          throw new InvalidParameterException(command.parameters[i-1].name);
        }
      }
    }


    // Reached only after the token count has been checked and every token has been converted.
    command.callback(userParams);
  }

  /// <summary>
  /// Returns true only when the command runs without throwing. Exceptions other than the four
  /// handled below, including any thrown by a callback, pass through to the caller.
  /// </summary>
  public static bool ExecuteCommandStringAndHandle(string commandString, TerminalCommandDefinition[] context = null) {
    try
    {
      ExecuteCommandString(commandString, context);
      return true;
    }
    catch (CommandNotFoundException)
    {
      Terminal.PushMessage("Error: Command not found.");
    }
    catch (MissingParameterException)
    {
      Terminal.PushMessage("Error: Missing parameter(s).");
    }
    catch (InvalidParameterException e)
    {
      Terminal.PushMessage("Error: Invalid parameter type for '" + e.paramName + "'.");
    }
    catch (TooManyParametersException)
    {
      Terminal.PushMessage("Error: Too many parameters provided.");
    }
    return false;
  }

}

public class CommandNotFoundException : Exception {
  public CommandNotFoundException() : base("Command not found.") {}
}
public class MissingParameterException : Exception {
  public MissingParameterException() : base("Required parameter(s) missing.") {}
}
public class InvalidParameterException : Exception {
  /// <summary>
  /// Read by ExecuteCommandStringAndHandle to name the bad parameter in the terminal message.
  /// </summary>
  public string paramName = null;
  public InvalidParameterException(string paramName) : base("Invalid parameter `" + paramName + "`.") {
    this.paramName = paramName;
  }
}
public class TooManyParametersException : Exception {
  public TooManyParametersException() : base("Too many parameters provided.") {}
}
