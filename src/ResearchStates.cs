/// States tracking an individual piece of research's state
public enum ResearchStates {
  /// <summary>
  /// Declared order sets the underlying integer values, so reordering changes any stored or
  /// compared value.
  /// </summary>
  Locked,
  Unlocked,
  Complete
}
