/// <summary>
/// Compares a mission's gear requirements with the gear in use. Each method returns a mask:
/// weapon bits 1 damage, 2 stability, 3 zoom, 5 wrong weapon type; other gear bit 4 goggles time.
/// </summary>
public class LevelRequireManager : Singleton<LevelRequireManager>
{
    public int UpdateLevelGunState(LevelData level)
    {
        WeaponData weapon = DataManager.GetWeaponTableData(PlayerDataManager.GetCurrentUseWeapon()).CurrentData;
        int mask = 0;
        if (!string.IsNullOrEmpty(level.requireTypeOne) && weapon.weaponType.ToString() != level.requireTypeOne)
        {
            mask |= 1 << 5;
        }
        if (level.requireTypeOneValue > 0 && weapon.damage < level.requireTypeOneValue)
        {
            mask |= 1 << 1;
        }
        // Stability is required as the most shake allowed.
        if (level.requireTypeTwoValue > 0 && weapon.Shake > level.requireTypeTwoValue)
        {
            mask |= 1 << 2;
        }
        if (level.requireTypeThirdValue > 0 && weapon.maxPower < level.requireTypeThirdValue)
        {
            mask |= 1 << 3;
        }
        // A wrong type alone still shows the damage row that names the type.
        if ((mask & (1 << 5)) != 0)
        {
            mask |= 1 << 1;
        }
        return mask;
    }

    public int UpdateOtherState(LevelData level)
    {
        WeaponData vision = DataManager.GetWeaponTableData(PlayerDataManager.GetCurrentUseVision()).CurrentData;
        int mask = 0;
        if (level.requireTypeFourValue > 0 && vision.batteryLife < level.requireTypeFourValue)
        {
            mask |= 1 << 4;
        }
        return mask;
    }
}
