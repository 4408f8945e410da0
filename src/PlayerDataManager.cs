using System;
using UnityEngine;

/// <summary>
/// The player's save, kept in PlayerPrefs one key per value and written through on every change.
/// Each read goes to PlayerPrefs, and the first one on a new device writes the starting values, so
/// the save is usable before Init runs (DataManager builds the weapon tables first).
/// "CoinsOne" is cash, "CoinsTwo" diamonds; the energy is the hunting pass.
/// </summary>
public static class PlayerDataManager
{
    /// <summary>
    /// Cash and diamond amounts of the six coin packs, in shop order.
    /// </summary>
    public static int[] CoinsOnePackCounts = { 10000, 26000, 60000, 130000, 341000, 703000 };
    public static int[] CoinsTwoPackCounts = { 10, 26, 60, 130, 341, 703 };
    /// <summary>
    /// Store product ids: six cash packs, six diamond packs, the newbie pack and the hunter pack.
    /// </summary>
    public static string[] string_49 =
    {
        "money_199", "money_499", "money_999", "money_1999", "money_4999", "money_9999",
        "diamond_199", "diamond_499", "diamond_999", "diamond_1999", "diamond_4999", "diamond_9999",
        "newbie_pack_499", "hunter_pack_1999",
    };

    /// <summary>
    /// Maximum energy.
    /// </summary>
    public static int MaxEnergy = 5;
    /// <summary>
    /// Story progress at which the thermal and the stun grenade tutorials run.
    /// </summary>
    public static int ThermalHelpProgress = 4;
    public static int UseEnergyHelpProgress = 2;
    /// <summary>
    /// Camera sway frequency and amplitude, horizontal and vertical, and the base stun time.
    /// </summary>
    public static float ShakeFrequencyX = 2f;
    public static float ShakeFrequencyY = 2f;
    public static float ShakeAmplitudeX = 1f;
    public static float ShakeAmplitudeY = 1f;
    public static float StunTime = 2f;
    /// <summary>
    /// Weapon bundles kept loaded before all are unloaded.
    /// </summary>
    public static int MaxLoadedWeaponBundles = 2;

    // Session values, not saved.
    public static int playCount;
    public static int gameOverPlayCount;
    public static int GameOverCount;
    public static string string_42;
    /// <summary>
    /// The truck, shot and thermal tutorial missions; losing one shows the help screen.
    /// </summary>
    public static string TruckHelpLevel = "A_Level_1";
    public static string ShotHelpLevel = "A_Level_2";
    public static string ThermalHelpLevel = "B_Level_5";
    public static string summonerAdLevelName;
    public static bool testMode;
    public static bool countChallengeProgress;
    public static bool instanceTips;

    public const string DefaultWeapon = "rifle_bolt";
    public const string DefaultVision = "tvg_1";
    public const string DefaultTruck = "truck_1";
    /// <summary>
    /// One pass comes back every EnergyMinutes.
    /// </summary>
    public const int EnergyMinutes = 10;

    private const string FIRST_START = "FirstStartTime";
    private const string COINS_ONE = "CoinsOne";
    private const string COINS_TWO = "CoinsTwo";
    private const string ENERGY = "Energy";
    private const string ENERGY_TIME = "EnergyTime";
    private const string LEVEL = "PlayerLevel";
    private const string XP = "PlayerValue";
    private const string WEAPON_STATE = "WeaponState_";
    private const string SEVEN_DAY = "SevenDayDay";
    private const string SEVEN_COUNT = "SevenDayCount";

    private static TimeSpan EnergyInterval
    {
        get { return TimeSpan.FromMinutes(EnergyMinutes); }
    }

    public static void Init()
    {
        SetInt("GameTimes", GetGameTimes() + 1);
        UpdatePlayerEnergy();
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }

    #region storage
    /// <summary>
    /// Writes the starting values when the save has none yet.
    /// </summary>
    private static void Check()
    {
        if (PlayerPrefs.HasKey(FIRST_START))
            return;
        PlayerPrefs.SetString(FIRST_START, DateTime.UtcNow.Ticks.ToString());
        PlayerPrefs.SetInt(COINS_ONE, 1000);
        PlayerPrefs.SetInt(COINS_TWO, 10);
        PlayerPrefs.SetInt(ENERGY, MaxEnergy);
        PlayerPrefs.SetInt(LEVEL, 1);
        PlayerPrefs.SetInt("Drink", 1);
        PlayerPrefs.SetInt("Battery", 1);
        PlayerPrefs.SetString(WEAPON_STATE + DefaultWeapon, "1");
        PlayerPrefs.SetString(WEAPON_STATE + DefaultVision, "1");
        PlayerPrefs.SetString(WEAPON_STATE + DefaultTruck, "1");
        PlayerPrefs.Save();
    }

    private static int GetInt(string key, int defaultValue)
    {
        Check();
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    private static void SetInt(string key, int value)
    {
        Check();
        PlayerPrefs.SetInt(key, value);
    }

    private static bool GetBool(string key, bool defaultValue)
    {
        return GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    private static void SetBool(string key, bool value)
    {
        SetInt(key, value ? 1 : 0);
    }

    private static string GetString(string key, string defaultValue)
    {
        Check();
        return PlayerPrefs.GetString(key, defaultValue);
    }

    private static void SetString(string key, string value)
    {
        Check();
        PlayerPrefs.SetString(key, value);
    }

    private static DateTime GetTime(string key)
    {
        long ticks;
        if (long.TryParse(GetString(key, ""), out ticks))
            return new DateTime(ticks, DateTimeKind.Utc);
        return DateTime.UtcNow;
    }

    private static void SetTime(string key, DateTime time)
    {
        SetString(key, time.Ticks.ToString());
    }
    #endregion

    #region coins
    public static int GetCurrentCoinsOne()
    {
        return GetInt(COINS_ONE, 0);
    }

    public static int GetCurrentCoinsTwo()
    {
        return GetInt(COINS_TWO, 0);
    }

    public static void AddCoinsOne(int count)
    {
        SetInt(COINS_ONE, GetCurrentCoinsOne() + count);
    }

    public static void AddConisTwo(int count)
    {
        SetInt(COINS_TWO, GetCurrentCoinsTwo() + count);
    }

    /// <summary>
    /// Spends cost and returns the new balance; when the balance is short it spends nothing and
    /// returns the negative shortfall.
    /// </summary>
    public static int UseCoinsOne(int cost)
    {
        return Use(COINS_ONE, cost);
    }

    public static int UseCoinsTwo(int cost)
    {
        return Use(COINS_TWO, cost);
    }

    private static int Use(string key, int cost)
    {
        int left = GetInt(key, 0) - cost;
        if (left >= 0)
            SetInt(key, left);
        return left;
    }

    public static bool ReadAddFree()
    {
        return GetBool("AddFree", false);
    }

    public static void SetAddFree()
    {
        SetBool("AddFree", true);
    }
    #endregion

    #region energy
    public static int GetPlayerEnergy()
    {
        return GetInt(ENERGY, MaxEnergy);
    }

    public static bool isFullEnergy()
    {
        return GetPlayerEnergy() >= MaxEnergy;
    }

    /// <summary>
    /// True when the player has cost passes. Unless checkOnly, they are spent, and spending from a
    /// full pass starts the refill clock.
    /// </summary>
    public static bool UsePlayerEnergy(int cost, bool checkOnly)
    {
        UpdatePlayerEnergy();
        int energy = GetPlayerEnergy();
        if (energy < cost)
            return false;
        if (!checkOnly)
        {
            if (energy >= MaxEnergy)
                SetTime(ENERGY_TIME, DateTime.UtcNow);
            SetInt(ENERGY, energy - cost);
        }
        return true;
    }

    public static void AddFullEnergy()
    {
        SetInt(ENERGY, MaxEnergy);
    }

    /// <summary>
    /// Adds one pass for each interval passed since the refill clock, up to the maximum.
    /// </summary>
    public static void UpdatePlayerEnergy()
    {
        int energy = GetPlayerEnergy();
        if (energy >= MaxEnergy)
            return;
        DateTime time = GetTime(ENERGY_TIME);
        long count = (DateTime.UtcNow - time).Ticks / EnergyInterval.Ticks;
        if (count <= 0)
            return;
        SetInt(ENERGY, (int)Math.Min(MaxEnergy, energy + count));
        SetTime(ENERGY_TIME, time.AddTicks(count * EnergyInterval.Ticks));
    }

    /// <summary>
    /// Ticks until the next pass comes back; 0 when full.
    /// </summary>
    public static long GetNexRecordTimeOk()
    {
        UpdatePlayerEnergy();
        if (isFullEnergy())
            return 0;
        return (GetTime(ENERGY_TIME) + EnergyInterval - DateTime.UtcNow).Ticks;
    }

    /// <summary>
    /// Seconds until the pass is full; 0 when full.
    /// </summary>
    public static long GetEnergyFullTimes()
    {
        long next = GetNexRecordTimeOk();
        if (next <= 0)
            return 0;
        long ticks = (MaxEnergy - GetPlayerEnergy() - 1) * EnergyInterval.Ticks + next;
        return ticks / TimeSpan.TicksPerSecond;
    }

    /// <summary>
    /// After the clock moved backwards the refill clock restarts from now.
    /// </summary>
    public static void UpdateNoChangeTime()
    {
        if (!isFullEnergy() && GetTime(ENERGY_TIME) > DateTime.UtcNow)
            SetTime(ENERGY_TIME, DateTime.UtcNow);
        UpdatePlayerEnergy();
    }
    #endregion

    #region level
    public static int GetPlayerLevel()
    {
        return GetInt(LEVEL, 1);
    }

    /// <summary>
    /// Experience needed to leave a level.
    /// </summary>
    private static int GetLevelValue(int level)
    {
        return 100 * level;
    }

    public static float GetPlayerLevelProgress()
    {
        return (float)GetInt(XP, 0) / GetLevelValue(GetPlayerLevel());
    }

    /// <summary>
    /// Adds experience; true when it raised the level.
    /// </summary>
    public static bool AddPlayerValue(int value)
    {
        int level = GetPlayerLevel();
        int xp = GetInt(XP, 0) + value;
        bool levelUp = false;
        while (xp >= GetLevelValue(level))
        {
            xp -= GetLevelValue(level);
            level++;
            levelUp = true;
        }
        SetInt(XP, xp);
        SetInt(LEVEL, level);
        return levelUp;
    }

    /// <summary>
    /// Cash given for reaching the current level.
    /// </summary>
    public static int GetPlayerLevelupReward()
    {
        return 500 * GetPlayerLevel();
    }

    public static void AddPlayerLevelupReward()
    {
        AddCoinsOne(GetPlayerLevelupReward());
    }
    #endregion

    #region items
    public static int GetCurrentDrink()
    {
        return GetInt("Drink", 0);
    }

    public static void AddDrink(int count)
    {
        SetInt("Drink", GetCurrentDrink() + count);
    }

    public static bool UseCurrentDrink()
    {
        return UseItem("Drink");
    }

    public static int GetCurrentBattery()
    {
        return GetInt("Battery", 0);
    }

    public static void AddBattery(int count)
    {
        SetInt("Battery", GetCurrentBattery() + count);
    }

    public static bool UseCurrentBattery()
    {
        return UseItem("Battery");
    }

    public static int GetSummoner()
    {
        return GetInt("Summoner", 0);
    }

    public static void AddSummoner(int count)
    {
        SetInt("Summoner", GetSummoner() + count);
    }

    public static void UseSummoner()
    {
        UseItem("Summoner");
    }

    private static bool UseItem(string key)
    {
        int count = GetInt(key, 0);
        if (count <= 0)
            return false;
        SetInt(key, count - 1);
        return true;
    }

    /// <summary>
    /// Read once: the replay after a revive keeps the kills, and the flag is cleared on reading.
    /// </summary>
    public static bool IsUseAgain()
    {
        bool useAgain = GetBool("UseAgain", false);
        if (useAgain)
            SetBool("UseAgain", false);
        return useAgain;
    }

    public static void SetUseAgain(bool useAgain)
    {
        SetBool("UseAgain", useAgain);
    }
    #endregion

    #region weapons
    public static string GetCurrentUseWeapon()
    {
        return GetString("UseWeapon", DefaultWeapon);
    }

    public static string GetCurrentUseVision()
    {
        return GetString("UseVision", DefaultVision);
    }

    public static string GetCurrentUseTruck()
    {
        return GetString("UseTruck", DefaultTruck);
    }

    /// <summary>
    /// Equips an owned item by tableName; Player builds the weapon in use at the next level.
    /// </summary>
    public static void SetCurrentUseWeapon(string tableName)
    {
        SetString("UseWeapon", tableName);
    }

    public static void SetCurrentUseVision(string tableName)
    {
        SetString("UseVision", tableName);
    }

    public static void SetCurrentUseTruck(string tableName)
    {
        SetString("UseTruck", tableName);
    }

    public static void SetDefaultUseWeapon()
    {
        SetString("UseWeapon", DefaultWeapon);
    }

    public static void SetDefaultUseVision()
    {
        SetString("UseVision", DefaultVision);
    }

    /// <summary>
    /// 0 for a weapon not owned. Bit 0 is ownership and each upgrade slot has four bits above it
    /// (see GetUpgrade).
    /// </summary>
    public static long GetWeaponState(string tableName)
    {
        long state;
        if (long.TryParse(GetString(WEAPON_STATE + tableName, "0"), out state))
            return state;
        return 0;
    }

    public static void SaveWeaponState(string tableName, long state)
    {
        SetString(WEAPON_STATE + tableName, state.ToString());
    }

    /// <summary>
    /// Level of upgrade slot (0..11) packed in a weapon state.
    /// </summary>
    public static int GetUpgrade(long state, int slot)
    {
        return (int)((state >> (1 + 4 * slot)) & 0xF);
    }
    #endregion

    #region regions and missions
    public static string GetCurrentRegionName()
    {
        return GetString("CurrentRegion", DataManager.GetRegionDataList()[0].RegionName);
    }

    public static void SetCurrentRegionState(string regionName)
    {
        SetString("CurrentRegion", regionName);
    }

    /// <summary>
    /// Missions finished under key, which is a region name followed by a MissionMode name.
    /// </summary>
    public static int GetRegionLevelProgress(string key)
    {
        return GetInt("Progress_" + key, 0);
    }

    public static void AddRegionLevelName(string key)
    {
        SetInt("Progress_" + key, GetRegionLevelProgress(key) + 1);
    }

    public static int GetWorldMissionNumProgress(string regionName, LevelData.MissionMode missionMode)
    {
        return GetRegionLevelProgress(regionName + missionMode);
    }

    /// <summary>
    /// The mission slot chosen in a region; -1 for none.
    /// </summary>
    public static int GetCurrentSelectMission(string regionName)
    {
        return GetInt("SelectMission_" + regionName, -1);
    }

    public static void SetCurrentSelectMission(string regionName, int index)
    {
        SetInt("SelectMission_" + regionName, index);
    }

    public static void ClearSelectMission()
    {
        foreach (RegionData region in DataManager.GetRegionDataList())
            SetCurrentSelectMission(region.RegionName, -1);
    }

    public static void AddGameFaiure()
    {
        SetInt("GameFailure", GetGameFaiure() + 1);
    }

    public static int GetGameFaiure()
    {
        return GetInt("GameFailure", 0);
    }

    public static void RemoveGameFaiure()
    {
        SetInt("GameFailure", 0);
    }
    #endregion

    #region tutorials and tips
    /// <summary>
    /// True while the tutorial is still to run.
    /// </summary>
    public static bool GetGameHelper(GameHelperManager.HelpState helpState)
    {
        return GetInt("GameHelper_" + helpState, 0) == 0;
    }

    /// <summary>
    /// The number of tutorials finished.
    /// </summary>
    public static int GetGameHelper()
    {
        int count = 0;
        foreach (GameHelperManager.HelpState helpState in Enum.GetValues(typeof(GameHelperManager.HelpState)))
        {
            if (!GetGameHelper(helpState))
                count++;
        }
        return count;
    }

    public static void SetGameHelper(GameHelperManager.HelpState helpState)
    {
        SetGameHelper(helpState, 1);
    }

    /// <summary>
    /// 1 marks the tutorial done, 0 sets it to run again.
    /// </summary>
    public static void SetGameHelper(GameHelperManager.HelpState helpState, int value)
    {
        SetInt("GameHelper_" + helpState, value);
    }

    public static bool GetHelpUseBattery()
    {
        return GetBool("HelpUseBattery", true);
    }

    public static void SetHelpUseBattery()
    {
        SetBool("HelpUseBattery", false);
    }

    public static bool GetHelpAttackState()
    {
        return GetBool("HelpAttack", true);
    }

    public static void SetHelpAttackState()
    {
        SetBool("HelpAttack", false);
    }

    public static bool GetHelpUseEnergy()
    {
        return GetBool("HelpUseEnergy", true);
    }

    public static void SetHelpUseEnergy()
    {
        SetBool("HelpUseEnergy", false);
    }

    public static bool ReadThremalTips()
    {
        return GetBool("ThremalTips", true);
    }

    public static void SaveThremalTips()
    {
        SetBool("ThremalTips", false);
    }

    /// <summary>
    /// The rating prompt is at stage index; SetShowFiveStarState moves it past index.
    /// </summary>
    public static bool GetShowFiveStarState(int index)
    {
        return GetInt("FiveStar", 0) == index;
    }

    public static void SetShowFiveStarState(int index)
    {
        SetInt("FiveStar", index + 1);
    }

    public static int GetGameTimes()
    {
        return GetInt("GameTimes", 0);
    }

    public static bool GetMoreGameTips()
    {
        return GetBool("MoreGameTips", true);
    }

    public static void SetMoreGameTips()
    {
        SetBool("MoreGameTips", false);
    }
    #endregion

    #region options and notifications
    public static bool ReadMusic()
    {
        return GetBool("Music", true);
    }

    public static void SaveMusic(bool on)
    {
        SetBool("Music", on);
    }

    public static bool ReadSound()
    {
        return GetBool("Sound", true);
    }

    public static void SaveSound(bool on)
    {
        SetBool("Sound", on);
    }

    /// <summary>
    /// Push type 0 tells that the pass is full, type 1 that an upgrade is finished.
    /// </summary>
    public static bool ReadNotification(int type)
    {
        return GetBool("Notification" + type, false);
    }

    public static void SaveNotification(int type, bool on)
    {
        SetBool("Notification" + type, on);
    }

    /// <summary>
    /// True while the player has not yet been asked to turn push type on.
    /// </summary>
    public static bool ReadNotificationTips(int type)
    {
        return GetBool("NotificationTips" + type, true);
    }

    public static void SaveNotificationTips(int type)
    {
        SetBool("NotificationTips" + type, false);
    }

    public static void SaveRegisterLocalId(int count)
    {
        SetInt("RegisterLocalId", count);
    }

    public static int GetRegisterLocalId()
    {
        return GetInt("RegisterLocalId", 0);
    }
    #endregion

    #region timed upgrades
    public static int GetCurrentWeaponUpdateWaitCount()
    {
        return GetInt("WeaponUpdateCount", 0);
    }

    public static void UpdateWeaponWaitCount(int count)
    {
        SetInt("WeaponUpdateCount", count);
    }

    public static string GetCurrentWeaponUpdateStr(int index)
    {
        return GetString("WeaponUpdate" + index, "");
    }

    public static void SaveCurrentWeaponUpdateStr(string str, int index)
    {
        SetString("WeaponUpdate" + index, str);
    }
    #endregion

    #region first start, offers and daily reward
    /// <summary>
    /// The UTC time hours after the first start.
    /// </summary>
    public static DateTime GetFirstStartGameTime(float hours)
    {
        return GetTime(FIRST_START).AddHours(hours);
    }

    /// <summary>
    /// Whole weeks since the first start, cycling through the three weekly offers.
    /// </summary>
    public static int GetWeeksFromFirstStartGame()
    {
        return (int)((DateTime.UtcNow - GetTime(FIRST_START)).TotalDays / 7) % 3;
    }

    public static bool NeedChangeSpecialOfferState()
    {
        return GetInt("SpecialOfferWeek", -1) != GetWeeksFromFirstStartGame();
    }

    public static void SaveCurrentSpecialOfferState(int week)
    {
        SetInt("SpecialOfferWeek", week);
    }

    /// <summary>
    /// True once a day.
    /// </summary>
    public static bool GetSpecialOfferTips()
    {
        return GetString("SpecialOfferDay", "") != DateTime.Now.ToString("yyyyMMdd");
    }

    public static void SaveSpecialOfferTips()
    {
        SetString("SpecialOfferDay", DateTime.Now.ToString("yyyyMMdd"));
    }

    /// <summary>
    /// A pack bought, by its name (packageName, or weaponName for a single weapon).
    /// </summary>
    public static bool GetPackageBuy(string name)
    {
        return GetBool("PackageBuy_" + name, false);
    }

    public static void SavePackageBuy(string name)
    {
        SetBool("PackageBuy_" + name, true);
    }

    /// <summary>
    /// The server's day, counted from 1970, as GameManger.GetServerTime reads the server time (ms)
    /// from the activity; -1 when there is none (offline).
    /// </summary>
    private static long GetServerDay()
    {
        AndroidJavaObject activity = GameManger.currentActivity;
        long serverTime = activity == null ? -1 : activity.Call<long>("getServerTime");
        if (serverTime <= 0)
            return -1;
        return serverTime / (24L * 3600 * 1000);
    }

    /// <summary>
    /// The day of the seven-day reward to claim today; -1 when today's is claimed, -2 offline.
    /// </summary>
    public static int GetSevenDayReward()
    {
        long today = GetServerDay();
        if (today < 0)
            return -2;
        if (long.Parse(GetString(SEVEN_DAY, "0")) >= today)
            return -1;
        return GetInt(SEVEN_COUNT, 0);
    }

    public static void SaveSevenDayReward()
    {
        long today = GetServerDay();
        if (today < 0)
            return;
        SetString(SEVEN_DAY, today.ToString());
        SetInt(SEVEN_COUNT, GetInt(SEVEN_COUNT, 0) + 1);
    }

    /// <summary>
    /// The day of the last reward claimed.
    /// </summary>
    public static int GetBounsCount()
    {
        return GetInt(SEVEN_COUNT, 0) - 1;
    }
    #endregion
}
