using UnityEngine;

/// <summary>
/// Holds the device's performance tier, 0 (weakest: no thermal view, shadows or extra effects) to
/// 3, picked once at start-up from the quality level.
/// </summary>
public class PerformanceManager : Singleton<PerformanceManager>
{
    /// <summary>
    /// Exactly four tiers; LevelManager uses the tier as a row index.
    /// </summary>
    public enum PerformanceLevel
    {
        Low = 0,
        Medium = 1,
        High = 2,
        Highest = 3,
    }

    private PerformanceLevel currentLevel = PerformanceLevel.Highest;

    public void Init()
    {
        currentLevel = (PerformanceLevel)Mathf.Clamp(QualitySettings.GetQualityLevel(), 0, 3);
    }

    public PerformanceLevel GetCurrentPerFormanceLevel()
    {
        return currentLevel;
    }
}
