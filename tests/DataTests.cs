/*
 * Exercises the save and the tables through the static PlayerDataManager and DataManager calls,
 * with a new PlayerPrefs folder named by a GUID for each test. SetTime writes a UTC time as ticks
 * so tests can move saved clocks into the past. Clearing the DataManager singleton forces tables
 * that depend on saved times to be built again.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Tables and the player's save, through DataManager, PlayerDataManager and
/// WeaponTableData. The save lives in a temporary PlayerPrefs folder, fresh for each test; the
/// tests share that static state and so run one at a time.
/// </summary>
[Collection("PlayerPrefs")]
public class DataTests
{
    public DataTests()
    {
        Environment.SetEnvironmentVariable("UNITY_PREFS_PATH", Path.Combine(Path.GetTempPath(), "data-tests-" + Guid.NewGuid().ToString("N")));
        EngineHost.Reset();
        GameManger.currentActivity = AndroidJavaObject.Activity;
        Singleton<DataManager>.ClearInstance();
    }

    static void SetTime(string key, DateTime utc)
    {
        // Stores the DateTime's Ticks as a decimal string; EnergyTime and FirstStartTime are read
        // back in this form.
        PlayerPrefs.SetString(key, utc.Ticks.ToString());
    }

    [Fact]
    public void BuyingSpendsOnlyWhatTheBalanceCovers()
    {
        int cash = PlayerDataManager.GetCurrentCoinsOne();
        // UseCoinsOne returns the balance minus the price. When that is negative, as here (cash −
        // (cash + 500) = −500), nothing is spent.
        Assert.Equal(-500, PlayerDataManager.UseCoinsOne(cash + 500));
        Assert.Equal(cash, PlayerDataManager.GetCurrentCoinsOne());
        Assert.Equal(cash - 300, PlayerDataManager.UseCoinsOne(300));
        Assert.Equal(cash - 300, PlayerDataManager.GetCurrentCoinsOne());
    }

    [Fact]
    public void EnergyIsSpentByMissionsAndRefilledByTheClock()
    {
        int cost = DataManager.GetLevelDataList("Desert", LevelData.MissionMode.LevelMode)[0].energyCost;
        // With true the call only checks: energy stays full afterwards.
        Assert.True(PlayerDataManager.UsePlayerEnergy(cost, true));
        Assert.True(PlayerDataManager.isFullEnergy());
        // Checks with true and spends with false until a check fails; the test then expects
        // exactly zero left and a pending refill time.
        while (PlayerDataManager.UsePlayerEnergy(cost, true))
            PlayerDataManager.UsePlayerEnergy(cost, false);
        Assert.Equal(0, PlayerDataManager.GetPlayerEnergy());
        Assert.True(PlayerDataManager.GetEnergyFullTimes() > 0);

        // Moving EnergyTime back 2.5 refill periods gives two whole units. Half a period is left,
        // so the next refill is due within EnergyMinutes/2 plus a minute, compared in ticks.
        SetTime("EnergyTime", DateTime.UtcNow.AddMinutes(-2.5 * PlayerDataManager.EnergyMinutes));
        PlayerDataManager.UpdatePlayerEnergy();
        Assert.Equal(2, PlayerDataManager.GetPlayerEnergy());
        Assert.InRange(PlayerDataManager.GetNexRecordTimeOk(), 1, TimeSpan.FromMinutes(PlayerDataManager.EnergyMinutes / 2.0 + 1).Ticks);
    }

    [Fact]
    public void ExperienceRaisesTheLevel()
    {
        Assert.Equal(1, PlayerDataManager.GetPlayerLevel());
        // 99 experience is not enough; one more reaches the level 2 threshold, leaving zero
        // progress into the new level.
        Assert.False(PlayerDataManager.AddPlayerValue(99));
        Assert.True(PlayerDataManager.AddPlayerValue(1));
        Assert.Equal(2, PlayerDataManager.GetPlayerLevel());
        Assert.Equal(0f, PlayerDataManager.GetPlayerLevelProgress());
    }

    [Fact]
    public void UpgradesAddUpInTheWeaponStats()
    {
        WeaponTableData table = DataManager.GetWeaponTableData(PlayerDataManager.GetCurrentUseWeapon());
        // The fresh save uses rifle_bolt, and the same table object comes back for both lookups.
        Assert.Same(table, DataManager.GetWeaponTableData("rifle_bolt"));
        Assert.Equal(100f, table.CurrentData.damage);
        // Owned, damage (slot 0) at level 2, zoom (slot 2) at level 1.
        PlayerDataManager.SaveWeaponState("rifle_bolt", 1 | 2L << 1 | 1L << 9);
        // The state 1 | 2L << 1 | 1L << 9 is 517, with slot 0 at bit 1 and slot 2 at bit 9.
        // CurrentData reflects the upgrades (damage 100 to 150), while BaseData keeps 100.
        WeaponData data = table.CurrentData;
        Assert.Equal(150f, data.damage);
        Assert.Equal(6f, data.maxPower);
        Assert.Equal(800, data.cost);
        Assert.Equal(100f, table.BaseData.damage);
        // A weapon with no saved state reads 0.
        Assert.Equal(0, PlayerDataManager.GetWeaponState("rocket_1"));
    }

    [Fact]
    public void DiscountsHoldOnlyInTheirWeekOrBeforeTheirDeadline()
    {
        Assert.Equal(0.7f, DataManager.GetWeaponTableData("rifle_auto").BaseData.discountAmount);
        Assert.Equal(0.5f, DataManager.GetWeaponTableData("shotgun_pump").BaseData.discountAmount);

        // Eight days since first start is one whole week, and the rebuilt tables then drop both
        // discounts to 1.
        SetTime("FirstStartTime", DateTime.UtcNow.AddDays(-8));
        Singleton<DataManager>.ClearInstance();
        Assert.Equal(1, PlayerDataManager.GetWeeksFromFirstStartGame());
        Assert.Equal(1f, DataManager.GetWeaponTableData("rifle_auto").BaseData.discountAmount);
        Assert.Equal(1f, DataManager.GetWeaponTableData("shotgun_pump").BaseData.discountAmount);
    }

    [Fact]
    public void SevenDayRewardGoesDayByDayAndNotOffline()
    {
        for (int day = 0; day < 3; day++)
        {
            Assert.Equal(day, PlayerDataManager.GetSevenDayReward());
            PlayerDataManager.SaveSevenDayReward();
            Assert.Equal(-1, PlayerDataManager.GetSevenDayReward());
            Assert.Equal(day, PlayerDataManager.GetBounsCount());
            // Lowering the stored SevenDayDay value by one makes the next call treat it as a new
            // day, so the index rises by one each loop.
            PlayerPrefs.SetString("SevenDayDay", (long.Parse(PlayerPrefs.GetString("SevenDayDay")) - 1).ToString());
        }
        GameManger.currentActivity = null;
        // Without an activity the call returns below -1, a value apart from -1, which means the
        // reward was already taken.
        Assert.True(PlayerDataManager.GetSevenDayReward() < -1);
    }

    [Fact]
    public void SaveSurvivesARestart()
    {
        PlayerDataManager.AddCoinsOne(123);
        PlayerDataManager.SaveWeaponState("rocket_1", 1);
        PlayerDataManager.AddRegionLevelName("Desert" + LevelData.MissionMode.LevelMode);
        int cash = PlayerDataManager.GetCurrentCoinsOne();
        PlayerDataManager.Save();
        // Reset keeps only what Save wrote to the prefs folder, so each value below is read back
        // from disk.
        EngineHost.Reset();
        Assert.Equal(cash, PlayerDataManager.GetCurrentCoinsOne());
        Assert.Equal(1, PlayerDataManager.GetWeaponState("rocket_1"));
        // "Desert" + LevelMode concatenates to the key "DesertLevelMode", the same one written
        // above.
        Assert.Equal(1, PlayerDataManager.GetRegionLevelProgress("DesertLevelMode"));
    }

    [Fact]
    public void RegionOffersStoryRandomAndSpecialMissionsUntilItsStoryEnds()
    {
        LevelManager levelManager = new LevelManager();
        // A fresh save offers the first Desert story mission.
        Assert.Equal("A_Level_1", levelManager.GetCurrentMissionByMode("Desert", LevelData.MissionMode.LevelMode).LevelName);
        // The offer has three entries: two random missions plus one special or challenge mission.
        var offer = levelManager.UpdateRandomMission("Desert");
        Assert.Equal(3, offer.Count);
        // A_Rand_3 opens at player level 3, so a new player gets the other two.
        Assert.Equal(new[] { "A_Rand_1", "A_Rand_2" }, new[] { offer[0].LevelName, offer[1].LevelName });
        Assert.Contains(offer[2].missionMode, new[] { LevelData.MissionMode.SpecialMode, LevelData.MissionMode.ChallengeMode });

        // Records one story win per Desert story mission, after which no story mission is left in
        // the region.
        foreach (LevelData story in DataManager.GetLevelDataList("Desert", LevelData.MissionMode.LevelMode))
            PlayerDataManager.AddRegionLevelName(story.RegionName + story.missionMode);
        Assert.Null(levelManager.GetCurrentMissionByMode("Desert", LevelData.MissionMode.LevelMode));
        // The second region in the table is Advanced, where the player moves next.
        Assert.Equal("Advanced", DataManager.GetRegionDataList()[1].RegionName);
    }
}
