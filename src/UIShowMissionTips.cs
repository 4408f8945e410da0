using UnityEngine;

/// <summary>
/// The mission panel's gear note: required or recommended gear, shown only when the gear in use
/// falls short.
/// </summary>
public class UIShowMissionTips : MonoBehaviour
{
    public UILabel TipsLabel;

    public void UpdateShow(LevelData level)
    {
        int mask = Singleton<LevelRequireManager>.Instance.UpdateLevelGunState(level) | Singleton<LevelRequireManager>.Instance.UpdateOtherState(level);
        if (mask == 0)
        {
            TipsLabel.text = string.Empty;
        }
        else if (level.isMustSpecilaRequire)
        {
            TipsLabel.text = "Required gear missing";
        }
        else
        {
            TipsLabel.text = "Recommended gear missing";
        }
    }
}
