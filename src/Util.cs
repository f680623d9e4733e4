using System.Collections;
using UnityEngine;

/// Miscellaneous functions for convenience
public class Util
{
  /// Returns a string formatted for the game's readable time
  /// format (Day #1 - 00:00).
  public static string GetReadableTime(float time) {
    // Time is in hours, with day numbering from 1: 50.5 gives Day 3.
    var day = Mathf.FloorToInt(time / 24) + 1;
    // For negative time the remainder is negative, so the hour would not fall in 0 to 23.
    var hour = Mathf.FloorToInt(time % 24);
    return "Day " + day + " - " + (hour < 10 ? "0" : "") + hour + ":00";
  }

  /// Runs an action every N seconds.
  public static Coroutine RunSeconds(MonoBehaviour context, System.Action action, float time) {
    return context.StartCoroutine(RunSeconds_Enumerator(action, time));
  }
  /// <summary>
  /// Loops until the coroutine is stopped or its MonoBehaviour is disabled or destroyed; the first
  /// call waits a full interval.
  /// </summary>
  static IEnumerator RunSeconds_Enumerator(System.Action action, float time) {
    while(true) {
      yield return new WaitForSeconds(time);
      action();
    }
  }
}
