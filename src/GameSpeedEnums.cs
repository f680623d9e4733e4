/// Speed states of the game
public enum GameSpeedEnums {
  /// <summary>
  /// Declared order sets the underlying integer values, so reordering changes any stored or
  /// compared value.
  /// </summary>
  Paused,
  Normal,
  Fast
}
