using CodeStage.AntiCheat.ObscuredTypes;
using System;

/// <summary>
/// Saved record of one achievement's progress toward completion, keyed by its identifier.
/// </summary>
[Serializable]
public class PlayerAchievement
{
  public AchievementIdentifier identifier; // Unique identifier
  public ObscuredDouble progress; // progress will be used for divisions so must be a floating point type
  
  public PlayerAchievement() { }
  /// <summary>
  /// Progress defaults to zero, so a new record starts with no progress.
  /// </summary>
  public PlayerAchievement(AchievementIdentifier identifier, double progress = 0)
  {
    this.identifier = identifier;
    this.progress = progress;
  }
}
