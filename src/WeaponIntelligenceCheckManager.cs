using System;

/// <summary>
/// Decides whether a mission needs another kind of weapon than the one in use, and which shop
/// page to recommend: RecommendWeaponID is the weapon class, RecommendWeaponPartID the item.
/// </summary>
public class WeaponIntelligenceCheckManager : Singleton<WeaponIntelligenceCheckManager>
{
    public int RecommendWeaponID;
    public int RecommendWeaponPartID;

    public bool CheckNeedChangeWeapon(LevelData level, WeaponTableData current)
    {
        if (string.IsNullOrEmpty(level.requireTypeOne) || current.BaseData.weaponType.ToString() == level.requireTypeOne)
        {
            return false;
        }
        RecommendWeaponID = (int)(WeaponData.WeaponType)Enum.Parse(typeof(WeaponData.WeaponType), level.requireTypeOne);
        RecommendWeaponPartID = 0;
        return true;
    }
}
