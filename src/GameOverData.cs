using System.Collections.Generic;

/// <summary>
/// Static fields, so the values outlive the scene that sets them.
/// </summary>
public class GameOverData {

  // get set to display correct information on the game over screen
  public static int money;
  public static int achievementsUnlocked;
  public static int totalAchievements;
  public static List<PidgeonConfig> collection = new List<PidgeonConfig>();

}
