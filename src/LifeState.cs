/// States representing an entity's condition. Great for checking deadliness!
public enum LifeState {
  /// <summary>
  /// Declared order sets the underlying integer values, so reordering changes any stored or
  /// compared value.
  /// </summary>
  Living,
  Dead,
  Undead
}
