using System;
using UnityEngine;

/// <summary>
/// Keeps the mission shown on the mission panel and whether the gear in use falls short of it.
/// </summary>
public class MissionRequireManager : MonoBehaviour
{
    private int mask;

    public LevelData LevelData { get; private set; }

    /// <summary>
    /// True when the mission's gear requirements are not met: Play then opens the tips.
    /// </summary>
    public bool neeMask
    {
        get { return mask > 0; }
    }

    public int UpdateShowMissionSpecial(LevelData level, Action<LevelData> onDirectChange)
    {
        LevelData = level;
        mask = Singleton<LevelRequireManager>.Instance.UpdateLevelGunState(level) | Singleton<LevelRequireManager>.Instance.UpdateOtherState(level);
        return mask;
    }
}
