
/*
 * Groups weapon table rows into one base row plus per-type lists of upgrade rows for each weapon,
 * and builds stat sets from them. GetAllTables is the only creator of instances: it walks a flat
 * row list, opens a table per base row, sorts the upgrade rows that follow into it, and fills shop
 * lists keyed by weapon type. CurrentData rebuilds the player's stats from the state stored in
 * PlayerDataManager whenever that state changes. GetMaxData and GetUpgradeData build preview stats
 * by folding upgrade levels onto m_baseData.Copy().
 */
using System;
using System.Security.Cryptography;
using System.Collections.Generic;

using UnityEngine;

public class WeaponTableData
{
    const int TYPECOUNT = 3;
    /// <summary>
    /// 基础枪械信息
    /// </summary>
    private WeaponData m_baseData;
    /// <summary>
    /// Result of the last rebuild in GetCurrentData. Combine(WeaponData) and Remove write into this
    /// object, so it stays null until a rebuild has run.
    /// </summary>
    private WeaponData m_currentWeaponData;
    /// <summary>
    /// 升级信息
    /// </summary>
    public List<WeaponData>[] WeaponUpdateData = new List<WeaponData>[12];

    /// <summary>
    /// The weapon state that m_currentWeaponData was built from. GetCurrentData rebuilds only when
    /// the state read from PlayerDataManager differs from this value.
    /// </summary>
    private long m_weaponState = -1;

    /// <summary>
    /// 基础枪械信息
    /// </summary>
    public WeaponData BaseData
    {
        get { return m_baseData; }
    }

    /// <summary>
    /// 包含所有升级信息的枪械数据
    /// </summary>
    public WeaponData CurrentData
    {
        get
        {
            // Reading the property refreshes the cache first, so callers see stats matching the
            // stored state for this weapon's tableName.
            GetCurrentData();
            return m_currentWeaponData;
        }
    }

    /// <summary>
    /// Private, so instances come only from GetAllTables. All 12 slots of WeaponUpdateData get
    /// empty lists, so a lookup on a valid slot never sees null.
    /// </summary>
    private WeaponTableData()
    {
        for (int i = 0; i < WeaponUpdateData.Length; i++)
        {
            WeaponUpdateData[i] = new List<WeaponData>();
        }
        m_weaponState = -1;
    }

    public void AddUpdateWeaponData(WeaponData weaponData)
    {
        // The slot is the enum value minus one, so types with values 1 to 12 land in slots 0 to
        // 11; any other value throws IndexOutOfRangeException. Rows keep the order in which they
        // were added, and that order is the level order read by GetUpdateWeaponData.
        WeaponUpdateData[(int)weaponData.weaponDataType - 1].Add(weaponData);
    }

    public void SetBaseData(WeaponData weaponData)
    {
        m_baseData = weaponData;
    }

    public WeaponData GetUpdateWeaponData(int type, int index)
    {
        // index is a 1-based level number, so level 1 reads element 0. A level of 0, a negative
        // level or one past the list's count returns null instead of throwing; type itself is not
        // range-checked.
        index -= 1;
        if (index >= 0 && index < WeaponUpdateData[type].Count)
            return WeaponUpdateData[type][index];
        return null;
    }

    public bool GetUpdatePartState(int type)
    {
        // Only the first row of the slot decides the flag; an empty slot reports false.
        if (WeaponUpdateData[type].Count > 0)
            return WeaponUpdateData[type][0].isNeedUpdatePart;
        return false;
    }

    /// <summary>
    /// 获取枪械当前最新数据
    /// </summary>
    private void GetCurrentData()
    {
        // Rebuilds only when the stored state differs from m_weaponState, so repeated reads with
        // an unchanged state cost one PlayerDataManager lookup each.
        long weaponState = PlayerDataManager.GetWeaponState(m_baseData.tableName);
        if (weaponState == m_weaponState)
            return;

        // Each rebuild starts again from the base row, so levels are never added twice onto an
        // earlier result.
        m_currentWeaponData = m_baseData.Copy();

        foreach (WeaponData.WeaponDataType dataType in Enum.GetValues(typeof(WeaponData.WeaponDataType)))
        {
            if (dataType != WeaponData.WeaponDataType.Base)
            {
                // Base is skipped, and every other type maps to its enum value minus one, matching
                // AddUpdateWeaponData.
                int typeIndex = (int)dataType - 1;
                long upgrade = PlayerDataManager.GetUpgrade(weaponState, typeIndex);
                // Applies levels 1 through upgrade in order. For example, an upgrade count of 2
                // adds slot rows 0 and 1, and levels with no row are skipped because
                // GetUpdateWeaponData returns null for them. Combine overwrites cost and the
                // position and angle fields, so the highest applied level decides those values.
                for (int j = 1; j < upgrade + 1; j++)
                {
                    WeaponData data = GetUpdateWeaponData(typeIndex, j);
                    if (data != null)
                    {
                        Combine(data);
                    }
                }
            }
        }


        // Stored only after the rebuild finishes, so the cache key matches the data.
        m_weaponState = weaponState;
    }

    public WeaponData GetMaxData()
    {
        WeaponData weaponData = m_baseData.Copy();

        foreach (WeaponData.WeaponDataType dataType in Enum.GetValues(typeof(WeaponData.WeaponDataType)))
        {
            if (dataType != WeaponData.WeaponDataType.Base)
            {
                int typeIndex = (int)dataType - 1;
                // Uses every level in each slot, giving fully upgraded stats without reading
                // player state.
                int levelCount = GetUpdateWeaponList(typeIndex).Count;
                for (int j = 1; j < levelCount + 1; j++)
                {
                    WeaponData data = GetUpdateWeaponData(typeIndex, j);
                    if (data != null)
                    {
                        Combine(weaponData, data);
                    }
                }
            }
        }
        return weaponData;
    }

    //获取强化页面展示数据
    public WeaponData GetUpgradeData(int count)
    {
        WeaponData weaponData = m_baseData.Copy();

        foreach (WeaponData.WeaponDataType dataType in Enum.GetValues(typeof(WeaponData.WeaponDataType)))
        {
            if (dataType != WeaponData.WeaponDataType.Base)
            {
                int typeIndex = (int)dataType - 1;
                // Caps each type at count levels. With five rows and count 3, levels 1 to 3 are
                // added; a count of 0 or below leaves the base values.
                int levelCount = Mathf.Min(GetUpdateWeaponList(typeIndex).Count, count);
                for (int j = 1; j < levelCount + 1; j++)
                {
                    WeaponData data = GetUpdateWeaponData(typeIndex, j);
                    if (data != null)
                    {
                        Combine(weaponData, data);
                    }
                }
            }
        }
        return weaponData;
    }

    //获取单个升级数据
    public WeaponData GetCurrentWeaponData(int index)
    {
        return null;
    }

    /// <summary>
    /// 用于相加后数值,不改变基本类型
    /// </summary>
    /// <param name="weaponData"></param>
    /// <param name="weaponData2"></param>
    public void Combine(WeaponData weaponData, WeaponData weaponData2)
    {
        // Adds weaponData2's numeric stats onto weaponData. cost is replaced rather than summed.
        // The onePos and oneEuler fields are set to the base row's value plus the row's value, so
        // each call replaces the previous offset: base onePosX 0.1 with rows of 0.02 and then 0.05
        // ends at 0.15, not 0.17.
        weaponData.damage += weaponData2.damage;
        weaponData.minPower += weaponData2.minPower;
        weaponData.maxPower += weaponData2.maxPower;
        weaponData.Shake += weaponData2.Shake;
        weaponData.magazineCapacity += weaponData2.magazineCapacity;
        weaponData.cost = weaponData2.cost;
        weaponData.batteryLife += weaponData2.batteryLife;
        weaponData.PutOnTime += weaponData2.PutOnTime;
        weaponData.shock += weaponData2.shock;
        weaponData.frequency += weaponData2.frequency;
        weaponData.Quality += weaponData2.Quality;
        weaponData.onePosX = m_baseData.onePosX + weaponData2.onePosX;
        weaponData.onePosY = m_baseData.onePosY + weaponData2.onePosY;
        weaponData.onePosZ = m_baseData.onePosZ + weaponData2.onePosZ;

        weaponData.oneEulerX = m_baseData.oneEulerX + weaponData2.oneEulerX;
        weaponData.oneEulerY = m_baseData.oneEulerY + weaponData2.oneEulerY;
        weaponData.oneEulerZ = m_baseData.oneEulerZ + weaponData2.oneEulerZ;

        // The twoPos fields change only for ZoomUpgrade rows; other rows leave them as they are.
        if (weaponData2.weaponDataType == WeaponData.WeaponDataType.ZoomUpgrade)
        {
            weaponData.twoPosX = m_baseData.twoPosX + weaponData2.twoPosX;
            weaponData.twoPosY = m_baseData.twoPosY + weaponData2.twoPosY;
            weaponData.twoPosZ = m_baseData.twoPosZ + weaponData2.twoPosZ;
        }

        // Undefine means the row does not change the sight, so the previous sight type stays.
        if (weaponData2.sightType != Sight.SightType.Undefine)
            weaponData.sightType = weaponData2.sightType;
    }

    /// <summary>
    /// 在已有枪械数据基础上相加
    /// </summary>
    /// <param name="weaponData"></param>
    public void Combine(WeaponData weaponData)
    {
        // Follows the same folding rules as the two-argument form, but the target is
        // m_currentWeaponData and loadSpeed is also summed. GetCurrentData calls this after
        // starting from a fresh base copy.
        m_currentWeaponData.damage += weaponData.damage;
        m_currentWeaponData.minPower += weaponData.minPower;
        m_currentWeaponData.maxPower += weaponData.maxPower;
        m_currentWeaponData.Shake += weaponData.Shake;
        m_currentWeaponData.magazineCapacity += weaponData.magazineCapacity;
        m_currentWeaponData.cost = weaponData.cost;
        m_currentWeaponData.batteryLife += weaponData.batteryLife;
        m_currentWeaponData.loadSpeed += weaponData.loadSpeed;

        m_currentWeaponData.PutOnTime += weaponData.PutOnTime;
        m_currentWeaponData.shock += weaponData.shock;
        m_currentWeaponData.frequency += weaponData.frequency;
        m_currentWeaponData.Quality += weaponData.Quality;

        m_currentWeaponData.onePosX = m_baseData.onePosX + weaponData.onePosX;
        m_currentWeaponData.onePosY = m_baseData.onePosY + weaponData.onePosY;
        m_currentWeaponData.onePosZ = m_baseData.onePosZ + weaponData.onePosZ;

        m_currentWeaponData.oneEulerX = m_baseData.oneEulerX + weaponData.oneEulerX;
        m_currentWeaponData.oneEulerY = m_baseData.oneEulerY + weaponData.oneEulerY;
        m_currentWeaponData.oneEulerZ = m_baseData.oneEulerZ + weaponData.oneEulerZ;

        if (weaponData.weaponDataType == WeaponData.WeaponDataType.ZoomUpgrade)
        {
            m_currentWeaponData.twoPosX = m_baseData.twoPosX + weaponData.twoPosX;
            m_currentWeaponData.twoPosY = m_baseData.twoPosY + weaponData.twoPosY;
            m_currentWeaponData.twoPosZ = m_baseData.twoPosZ + weaponData.twoPosZ;
        }

        if (weaponData.sightType != Sight.SightType.Undefine)
            m_currentWeaponData.sightType = weaponData.sightType;
    }

    public WeaponData Remove(WeaponData weaponData, WeaponData weaponData2)
    {
        // Subtracts weaponData2's damage, power, shake, magazine and battery values from the
        // cached current data, sets its cost, and returns that same object. m_weaponState is
        // untouched, so the change lasts while the stored state stays the same and is discarded at
        // the next rebuild.
        m_currentWeaponData.damage -= weaponData2.damage;
        m_currentWeaponData.minPower -= weaponData2.minPower;
        m_currentWeaponData.maxPower -= weaponData2.maxPower;
        m_currentWeaponData.Shake -= weaponData2.Shake;
        m_currentWeaponData.magazineCapacity -= weaponData2.magazineCapacity;
        m_currentWeaponData.cost = weaponData2.cost;
        m_currentWeaponData.batteryLife -= weaponData2.batteryLife;
        return m_currentWeaponData;
    }

    public List<WeaponData> GetUpdateWeaponList(int upgradeType)
    {
        // Returns the stored list itself, so changes made by the caller alter this table.
        return WeaponUpdateData[upgradeType];
    }

    /// <summary>
    /// Upgrade rows go to the table held in data, which is set only when a new tableName is seen,
    /// so each base row must come before its upgrade rows. Upgrade rows before any base row are
    /// dropped. A base row with a repeated tableName creates nothing, so the upgrade rows after it
    /// join the most recently created table. Both dictionaries stay null when no base row is
    /// present.
    /// </summary>
    public static Dictionary<string, WeaponTableData> GetAllTables(List<WeaponData> list, out Dictionary<WeaponData.WeaponType, List<string>> outDicWeaponType)
    {
        int i = 0;
        Dictionary<string, WeaponTableData> weaponTableDataDic = null;
        outDicWeaponType = null;
        WeaponTableData data = null;

        for (i = 0; i < list.Count; i++)
        {
            WeaponData weaponData = list[i];
            if (weaponData == null)
            {
                continue;
            }

            if (weaponData.weaponDataType == WeaponData.WeaponDataType.Base)
            {
                if (outDicWeaponType == null)
                {
                    outDicWeaponType = new Dictionary<WeaponData.WeaponType, List<string>>();
                }

                List<string> weaponTypeTable = null;

                WeaponData.WeaponType weaponType = weaponData.weaponType;

                // Base rows whose type is DisCount1 or above are listed under Other.
                if (weaponType >= WeaponData.WeaponType.DisCount1)
                {
                    weaponType = WeaponData.WeaponType.Other;
                }

                if (!outDicWeaponType.TryGetValue(weaponType, out weaponTypeTable))
                {
                    weaponTypeTable = new List<string>();
                    outDicWeaponType.Add(weaponType, weaponTypeTable);
                }

                weaponTypeTable.Add(weaponData.tableName);
                
                // A discountType of -1 or below means the weapon gets no discount listing.
                if (weaponData.discountType > -1)
                {
                    List<string> weaponTypeTable1 = null;
                    List<string> weaponTypeTable2 = null;
                    List<string> weaponTypeTable3 = null;

                    if (weaponData.discountType == 3)
                    {
                        // discountType 3 lists the weapon under DisCount1, DisCount2 and DisCount3
                        // only while GetFirstStartGameTime(discountTime) is not yet past in UTC
                        // and the weapon state is below 1.
                        if (PlayerDataManager.GetFirstStartGameTime(weaponData.discountTime) >= DateTime.UtcNow && PlayerDataManager.GetWeaponState(weaponData.tableName) < 1)
                        {
                            WeaponData.WeaponType weaponType1 = WeaponData.WeaponType.DisCount1;
                            if (!outDicWeaponType.TryGetValue(WeaponData.WeaponType.DisCount1, out weaponTypeTable1))
                            {
                                weaponTypeTable1 = new List<string>();
                                outDicWeaponType.Add(weaponType1, weaponTypeTable1);
                            }

                            weaponTypeTable1.Add(weaponData.tableName);

                            weaponType1 = WeaponData.WeaponType.DisCount2;
                            if (!outDicWeaponType.TryGetValue(WeaponData.WeaponType.DisCount2, out weaponTypeTable2))
                            {
                                weaponTypeTable2 = new List<string>();
                                outDicWeaponType.Add(weaponType1, weaponTypeTable2);
                            }

                            weaponTypeTable2.Add(weaponData.tableName);

                            weaponType1 = WeaponData.WeaponType.DisCount3;
                            if (!outDicWeaponType.TryGetValue(WeaponData.WeaponType.DisCount3, out weaponTypeTable3))
                            {
                                weaponTypeTable3 = new List<string>();
                                outDicWeaponType.Add(weaponType1, weaponTypeTable3);
                            }

                            weaponTypeTable3.Add(weaponData.tableName);
                        }
                        else
                        {
                            // The reset changes the row object itself, and SetBaseData later
                            // stores that same object, so the table sees the weapon as
                            // undiscounted with amount 1.
                            weaponData.discountType = -1;
                            weaponData.discountAmount = 1f;
                        }
                    }
                    else
                    {
                        // Other discount types must equal the week count from
                        // GetWeeksFromFirstStartGame; otherwise the row's discount is reset to -1
                        // with amount 1.
                        if (weaponData.discountType != PlayerDataManager.GetWeeksFromFirstStartGame())
                        {
                            weaponData.discountType = -1;
                            weaponData.discountAmount = 1f;
                        }

                        // The list key is 11 plus discountType, computed after any reset:
                        // discountType 1 gives (WeaponType)12, and a reset row gives
                        // (WeaponType)10.
                        WeaponData.WeaponType weaponType1 = (WeaponData.WeaponType)(11 + weaponData.discountType);
                        if (!outDicWeaponType.TryGetValue(weaponType1, out weaponTypeTable1))
                        {
                            weaponTypeTable1 = new List<string>();
                            outDicWeaponType.Add(weaponType1, weaponTypeTable1);
                        }

                        weaponTypeTable1.Add(weaponData.tableName);
                    }
                    
                }

                if (weaponTableDataDic == null)
                {
                    weaponTableDataDic = new Dictionary<string, WeaponTableData>();
                }
                // The first base row for a tableName wins; later base rows with the same name are
                // not stored.
                if (!weaponTableDataDic.ContainsKey(weaponData.tableName))
                {
                    data = new WeaponTableData();
                    weaponTableDataDic.Add(weaponData.tableName, data);
                    data.SetBaseData(weaponData);
                }
            }
            else if (data != null)
            {
                // Appended in list order, which becomes the level order for that type.
                data.AddUpdateWeaponData(weaponData);
            }
        }
        
        // Null when the list held no base row.
        return weaponTableDataDic;
    }
}
