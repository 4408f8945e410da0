using System.Collections.Generic;

/// <summary>
/// Holds the game's tables, each read once from Resources and handed out as the same objects on
/// every call. The static getters read the tables on first use if InitData has not run.
/// </summary>
public class DataManager : Singleton<DataManager>
{
    private bool loaded;
    private List<WeaponData> weaponList;
    private Dictionary<string, WeaponTableData> weaponTables;
    /// <summary>
    /// tableNames per shop category, discount tabs included.
    /// </summary>
    private Dictionary<WeaponData.WeaponType, List<string>> weaponTypeDic;
    private Dictionary<string, WeaponAudioData> weaponAudios = new Dictionary<string, WeaponAudioData>();
    private Dictionary<string, AnimalData> animals = new Dictionary<string, AnimalData>();
    private Dictionary<string, AnimalAudioData> animalAudios = new Dictionary<string, AnimalAudioData>();
    private Dictionary<string, BodyData> bodies = new Dictionary<string, BodyData>();
    private Dictionary<string, List<RandomAnimData>> randomAnims = new Dictionary<string, List<RandomAnimData>>();
    private Dictionary<string, Dictionary<LevelData.MissionMode, List<LevelData>>> levels = new Dictionary<string, Dictionary<LevelData.MissionMode, List<LevelData>>>();
    private List<RegionData> regions;
    private List<PackageData> packages;
    private List<AchievementData> achievements;

    public void InitData()
    {
        if (loaded)
            return;
        loaded = true;
        weaponList = DataReader.LoadList<WeaponData>("Weapon");
        foreach (WeaponAudioData data in DataReader.LoadList<WeaponAudioData>("WeaponAudio"))
            weaponAudios[data.name] = data;
        foreach (AnimalData data in DataReader.LoadList<AnimalData>("Animal"))
            animals[data.AnimalName] = data;
        foreach (AnimalAudioData data in DataReader.LoadList<AnimalAudioData>("AnimalAudio"))
            animalAudios[data.name] = data;
        foreach (BodyData data in DataReader.LoadList<BodyData>("Body"))
            bodies[data.BodyName] = data;
        foreach (RandomAnimData data in DataReader.LoadList<RandomAnimData>("RandomAnim"))
        {
            List<RandomAnimData> list;
            if (!randomAnims.TryGetValue(data.listName, out list))
                randomAnims[data.listName] = list = new List<RandomAnimData>();
            list.Add(data);
        }
        // Rows keep file order within a region and mode: story missions are played in that order.
        foreach (LevelData data in DataReader.LoadList<LevelData>("Level"))
            GetLevels(data.RegionName, data.missionMode).Add(data);
        regions = DataReader.LoadList<RegionData>("Region");
        packages = DataReader.LoadList<PackageData>("Package");
        // A pack's bought state is kept in the save.
        foreach (PackageData data in packages)
            data.isHaveBuy = PlayerDataManager.GetPackageBuy(data.packageName ?? data.weaponName);
        achievements = DataReader.LoadList<AchievementData>("Achievement");
    }

    private static DataManager Data
    {
        get
        {
            Instance.InitData();
            return Instance;
        }
    }

    private List<LevelData> GetLevels(string regionName, LevelData.MissionMode missionMode)
    {
        Dictionary<LevelData.MissionMode, List<LevelData>> modes;
        if (!levels.TryGetValue(regionName, out modes))
            levels[regionName] = modes = new Dictionary<LevelData.MissionMode, List<LevelData>>();
        List<LevelData> list;
        if (!modes.TryGetValue(missionMode, out list))
            modes[missionMode] = list = new List<LevelData>();
        return list;
    }

    /// <summary>
    /// The weapon tables are built on first use, as the discounts they file depend on the save.
    /// </summary>
    private static DataManager Weapons
    {
        get
        {
            DataManager data = Data;
            if (data.weaponTables == null)
                data.weaponTables = WeaponTableData.GetAllTables(data.weaponList, out data.weaponTypeDic);
            return data;
        }
    }

    public static WeaponTableData GetWeaponTableData(string tableName)
    {
        WeaponTableData table;
        Weapons.weaponTables.TryGetValue(tableName, out table);
        return table;
    }

    /// <summary>
    /// The tableNames of a shop category in table order, discount tabs included; empty for a
    /// category without weapons.
    /// </summary>
    public static List<string> GetWeaponTypeList(WeaponData.WeaponType weaponType)
    {
        List<string> list;
        if (!Weapons.weaponTypeDic.TryGetValue(weaponType, out list))
            list = new List<string>();
        return list;
    }

    public static WeaponAudioData GetWeaponAudioData(string name)
    {
        return Find(Data.weaponAudios, name);
    }

    public static AnimalData GetAnimData(string animalName)
    {
        return Find(Data.animals, animalName);
    }

    public static AnimalAudioData GetAnimalAudioData(string name)
    {
        return Find(Data.animalAudios, name);
    }

    public static BodyData GetBodyData(string bodyName)
    {
        return Find(Data.bodies, bodyName);
    }

    /// <summary>
    /// null for an unknown list.
    /// </summary>
    public static List<RandomAnimData> GetRandomAnimDataList(string listName)
    {
        return Find(Data.randomAnims, listName);
    }

    /// <summary>
    /// The missions of a region and mode in file order; empty, never null.
    /// </summary>
    public static List<LevelData> GetLevelDataList(string regionName, LevelData.MissionMode missionMode)
    {
        return Data.GetLevels(regionName, missionMode);
    }

    /// <summary>
    /// The regions in unlock order.
    /// </summary>
    public static List<RegionData> GetRegionDataList()
    {
        return Data.regions;
    }

    /// <summary>
    /// The packs a region needs, or null for an unknown region.
    /// </summary>
    public static List<string> GetRegionList(string regionName)
    {
        foreach (RegionData region in Data.regions)
        {
            if (region.RegionName == regionName)
                return string.IsNullOrEmpty(region.assets) ? new List<string>() : new List<string>(region.assets.Split('|'));
        }
        return null;
    }

    public static List<PackageData> GetPackageDataList()
    {
        return Data.packages;
    }

    public static List<AchievementData> GetAchievementDataList()
    {
        return Data.achievements;
    }

    private static T Find<T>(Dictionary<string, T> dictionary, string key) where T : class
    {
        T value;
        if (key == null || !dictionary.TryGetValue(key, out value))
            return null;
        return value;
    }
}
