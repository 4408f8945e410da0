/// <summary>
/// One achievement: reach count events of type, limited to param (an animal, an organ, a weapon
/// type or a region; empty for any).
/// </summary>
public class AchievementData
{
    public enum AchievementType
    {
        KillAnimal,
        KillOrgan,
        KillWithWeaponType,
        FinishRegion,
        UseDrink,
        UseBattery,
        UseSummoner,
    }

    public int id;
    public AchievementType type;
    public string param;
    public int count;
    public int rewardCoins;
    public int rewardDiamonds;
    public string title;
    public string desc;
}
