using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts kills, organ shots, story wins and item uses against the achievement table. Progress
/// and state are kept in the save under Ach_&lt;id&gt;_p and Ach_&lt;id&gt;_s (state 0 in
/// progress, 1 done and not claimed, 2 claimed). Achievements done during a mission are toasted
/// on the result screen.
/// </summary>
public class AchievementManager : Singleton<AchievementManager>
{
    private const float TOAST_TIME = 2f;

    private List<AchievementData> finished = new List<AchievementData>();

    /// <summary>
    /// One kill; organ is "" for the kill itself, or the organ hit ("Brain", "Heart", "Lung").
    /// </summary>
    public void AddAchievement(AnimalData animal, LevelData level, WeaponData weapon, string organ)
    {
        if (string.IsNullOrEmpty(organ))
        {
            Add(AchievementData.AchievementType.KillAnimal, animal == null ? null : animal.AnimalName);
            Add(AchievementData.AchievementType.KillWithWeaponType, weapon == null ? null : weapon.weaponType.ToString());
        }
        else
        {
            Add(AchievementData.AchievementType.KillOrgan, organ);
        }
    }

    /// <summary>
    /// One story mission of the level's region won.
    /// </summary>
    public void AddChievementRegionFinish(LevelData level)
    {
        Add(AchievementData.AchievementType.FinishRegion, level.RegionName);
    }

    public void AddAchievementDrink()
    {
        Add(AchievementData.AchievementType.UseDrink, null);
    }

    public void AddAchievementBattery()
    {
        Add(AchievementData.AchievementType.UseBattery, null);
    }

    public void AddAchievementSummoner()
    {
        Add(AchievementData.AchievementType.UseSummoner, null);
    }

    /// <summary>
    /// Toasts the achievements done since the last call.
    /// </summary>
    public void showAchievement()
    {
        foreach (AchievementData achievement in finished)
            UITopMenu.Instance.Toast(achievement, TOAST_TIME);
        finished.Clear();
    }

    /// <summary>
    /// The number of achievements done and not yet claimed.
    /// </summary>
    public int GetAchievementState()
    {
        int count = 0;
        foreach (AchievementData achievement in DataManager.GetAchievementDataList())
        {
            if (PlayerPrefs.GetInt(StateKey(achievement), 0) == 1)
                count++;
        }
        return count;
    }

    public int GetProgress(AchievementData achievement)
    {
        return PlayerPrefs.GetInt("Ach_" + achievement.id + "_p", 0);
    }

    /// <summary>
    /// 0 in progress, 1 done and not claimed, 2 claimed.
    /// </summary>
    public int GetState(AchievementData achievement)
    {
        return PlayerPrefs.GetInt(StateKey(achievement), 0);
    }

    /// <summary>
    /// Credits the reward of a done achievement once and marks it claimed; false when it is not
    /// done or already claimed.
    /// </summary>
    public bool ClaimAchievement(AchievementData achievement)
    {
        if (GetState(achievement) != 1)
            return false;
        PlayerPrefs.SetInt(StateKey(achievement), 2);
        if (achievement.rewardCoins > 0)
            PlayerDataManager.AddCoinsOne(achievement.rewardCoins);
        if (achievement.rewardDiamonds > 0)
            PlayerDataManager.AddConisTwo(achievement.rewardDiamonds);
        PlayerDataManager.Save();
        return true;
    }

    private void Add(AchievementData.AchievementType type, string param)
    {
        foreach (AchievementData achievement in DataManager.GetAchievementDataList())
        {
            if (achievement.type != type || PlayerPrefs.GetInt(StateKey(achievement), 0) != 0)
                continue;
            if (!string.IsNullOrEmpty(achievement.param) && achievement.param != param)
                continue;
            string key = "Ach_" + achievement.id + "_p";
            int progress = PlayerPrefs.GetInt(key, 0) + 1;
            PlayerPrefs.SetInt(key, progress);
            if (progress >= achievement.count)
            {
                PlayerPrefs.SetInt(StateKey(achievement), 1);
                finished.Add(achievement);
            }
        }
    }

    private static string StateKey(AchievementData achievement)
    {
        return "Ach_" + achievement.id + "_s";
    }
}
