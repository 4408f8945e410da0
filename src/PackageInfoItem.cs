using UnityEngine;

/// <summary>
/// One row of a pack's contents: kind 0 weapon, 1 drink, 2 battery, 3 summoner, 4 diamonds,
/// 5 cash.
/// </summary>
public class PackageInfoItem : MonoBehaviour
{
    public UISprite IconSprite;
    public UILabel NameLabel;
    public UILabel CountLabel;

    /// <summary>
    /// The seven-day bonus icons of the same rewards.
    /// </summary>
    private string[] icons = new string[]
    {
        "",
        "UI_dailybonus_4",
        "UI_dailybonus_2",
        "UI_dailybonus_1",
        "UI_dailybonus_3",
        "UI_dailybonus_5"
    };

    public void Init(PackageData data, int kind)
    {
        int count = 1;
        NameLabel.text = string.Empty;
        IconSprite.spriteName = icons[kind];
        switch (kind)
        {
            case 0:
                NameLabel.text = DataManager.GetWeaponTableData(data.weaponName).BaseData.weaponDisplayName;
                break;
            case 1: count = data.drinkCount; break;
            case 2: count = data.batteryCount; break;
            case 3: count = data.summonerCount; break;
            case 4: count = data.diamondCount; break;
            case 5: count = data.CoinCount; break;
        }
        CountLabel.text = "x" + count;
    }
}
