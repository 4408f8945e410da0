/// <summary>
/// One shop bundle. An empty packageName is null: the offer is the weapon alone.
/// </summary>
public class PackageData
{
    public string packageName;
    /// <summary>
    /// tableName of the weapon granted, or null.
    /// </summary>
    public string weaponName;
    /// <summary>
    /// The shop category (a WeaponData.WeaponType value) to open.
    /// </summary>
    public int weaponClass;
    public int packageCount;
    /// <summary>
    /// -1 priced in diamonds; otherwise an index into the dollar prices.
    /// </summary>
    public int dollarCost;
    public int diamondCost;
    public string originalP;
    /// <summary>
    /// Hours after the first start that the offer ends; negative for never.
    /// </summary>
    public float limitTime;
    public bool isHaveBuy;
    public int drinkCount;
    public int batteryCount;
    public int summonerCount;
    public int diamondCount;
    public int CoinCount;
}
