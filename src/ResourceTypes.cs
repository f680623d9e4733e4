/// Different types of resources the ship uses
public enum ResourceTypes {
  /// <summary>
  /// Declared order sets the underlying integer values, so reordering changes any stored or
  /// compared value.
  /// </summary>
  Population,
  Water,
  Food,
  Energy
}

/// Defines actions that may affect a resource amount over time
public struct ResourceChangeDefinition {
  public string id;
  public string name;
  public float rate;
}
