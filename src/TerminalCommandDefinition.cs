using System;
using System.Collections.Generic;

/// Used to store information about a specific terminal command (ex. sudo, color)
public struct TerminalCommandDefinition {
  /// Name of the command
  public string name;
  /// Description of the command
  public string description;
  /// An array of string values that can be used to trigger the given command (ex. "help", "cmds")
  public string[] triggeringValues;
  /// The parameters for the command (ex. `color red`, `weather clear`, `sudo rm -rf *`)
  public TerminalCommandParameterDefinition[] parameters;
  /// The amount of parameters that the user is required to enter when calling a given command
  public int requiredParameters;
  /// The function called when these conditions are met
  public Action<Dictionary<string, object>> callback;
}

/// Used to store a single parameter of the `TerminalCommandDefinition` struct
public struct TerminalCommandParameterDefinition {
  /// Name of the parameter for user lookup
  public string name;
  /// Type of the parameter
  public Type type;
}
