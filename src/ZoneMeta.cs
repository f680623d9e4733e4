/// Different zones the user can traverse the ship to
public enum Zones
{
  /// <summary>
  /// Declared order sets values 0 to 7, matching the count in ZoneMeta.NUM_ZONES.
  /// </summary>
  Bridge,
  Living_Quarters,
  Medical,
  Life_Support,
  Engineering,
  Storage,
  Hangar,
  Brig
};

/// Metadata about individual zones
public static class ZoneMeta
{
  /// <summary>
  /// Must be updated by hand whenever a member is added to or removed from Zones.
  /// </summary>
  public const int NUM_ZONES = 8;
}
