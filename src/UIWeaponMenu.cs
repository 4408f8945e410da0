using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Weapon screen of ShowWeaponState and ShopShowWeaponState: the weapons of one class of the
/// weapon table (param1; the class of the weapon in use when none is given), one at a time, owned
/// or with its price. param2 is the item to show first (an index, or the pack whose weapon it is).
/// </summary>
public class UIWeaponMenu : MonoBehaviour
{
    public UILabel NameLabel;
    public UILabel CostLabel;

    private List<string> weapons = new List<string>();
    private int index;
    private int weaponClass;

    private void Awake()
    {
        SingletonUnity<MenuUIManager>.Instance.ExitState += this.ExitState;
        SingletonUnity<MenuUIManager>.Instance.EnterFourParmState += this.EnterState;
    }

    private void ExitState(MenuUIManager.UIState state, int value)
    {
    }

    private void EnterState(MenuUIManager.UIState state, MenuUIManager.UIState previousState, object param1, object param2)
    {
        if (state == MenuUIManager.UIState.ShowWeaponState || state == MenuUIManager.UIState.ShopShowWeaponState)
        {
            SingletonUnity<UITopMenu>.Instance.SetEnableOptions(false);
            string current = PlayerDataManager.GetCurrentUseWeapon();
            this.weaponClass = param1 != null ? (int)param1 : (int)DataManager.GetWeaponTableData(current).BaseData.weaponType;
            this.weapons = DataManager.GetWeaponTypeList((WeaponData.WeaponType)this.weaponClass);
            this.index = param2 is int ? (int)param2 : 0;
            PackageData pack = param2 as PackageData;
            if (pack != null && this.weapons.Contains(pack.weaponName))
            {
                this.index = this.weapons.IndexOf(pack.weaponName);
            }
            this.ShowWeapon();
        }
    }

    private void ShowWeapon()
    {
        if (this.weapons.Count == 0)
        {
            // An empty class shows no weapon.
            this.NameLabel.text = string.Empty;
            this.CostLabel.text = string.Empty;
            SingletonUnity<MenuUIManager>.Instance.CreateWeapon(null, Vector3.zero, Vector3.zero, 1f);
            return;
        }
        this.index = Mathf.Clamp(this.index, 0, this.weapons.Count - 1);
        WeaponTableData table = DataManager.GetWeaponTableData(this.weapons[this.index]);
        this.NameLabel.text = table.BaseData.weaponDisplayName;
        if (PlayerDataManager.GetWeaponState(table.BaseData.tableName) < 1)
        {
            this.CostLabel.text = GetPrice(table);
        }
        else
        {
            this.CostLabel.text = IsInUse(table.BaseData) ? "EQUIPPED" : "OWNED";
        }
        SingletonUnity<MenuUIManager>.Instance.CreateWeapon(table, Vector3.zero, Vector3.zero, 1f);
    }

    /// <summary>
    /// The price of a weapon: its row's cost at its discount, in its row's currency.
    /// </summary>
    public static string GetPrice(WeaponTableData table)
    {
        return GetCost(table) + (table.BaseData.costType == 1 ? " diamonds" : " cash");
    }

    private static int GetCost(WeaponTableData table)
    {
        return Mathf.CeilToInt(table.BaseData.cost * table.BaseData.discountAmount);
    }

    public void ClickLeft()
    {
        this.index--;
        this.ShowWeapon();
    }

    public void ClickRight()
    {
        this.index++;
        this.ShowWeapon();
    }

    /// <summary>
    /// Goggles and the truck have their own slot; every other class is the weapon in use.
    /// </summary>
    private static bool IsInUse(WeaponData data)
    {
        switch (data.weaponType)
        {
            case WeaponData.WeaponType.Vision:
                return PlayerDataManager.GetCurrentUseVision() == data.tableName;
            case WeaponData.WeaponType.Truck:
                return PlayerDataManager.GetCurrentUseTruck() == data.tableName;
            default:
                return PlayerDataManager.GetCurrentUseWeapon() == data.tableName;
        }
    }

    /// <summary>
    /// Buys a weapon not owned at its price, in its row's currency (costType 1 diamonds, else cash);
    /// a shortfall opens the coin shop at the shortfall. True when it was bought.
    /// </summary>
    public static bool Buy(string tableName)
    {
        if (PlayerDataManager.GetWeaponState(tableName) > 0)
        {
            return false;
        }
        WeaponTableData table = DataManager.GetWeaponTableData(tableName);
        int costType = table.BaseData.costType;
        int left = costType == 1 ? PlayerDataManager.UseCoinsTwo(GetCost(table)) : PlayerDataManager.UseCoinsOne(GetCost(table));
        if (left < 0)
        {
            SingletonUnity<UITopMenu>.Instance.OpenBuyCoinDialog(costType, -left);
            return false;
        }
        PlayerDataManager.SaveWeaponState(tableName, 1L);
        PlayerDataManager.Save();
        return true;
    }

    /// <summary>
    /// Buys the weapon on show; an empty class has none.
    /// </summary>
    public void ClickBuy()
    {
        if (this.weapons.Count > 0 && Buy(this.weapons[this.index]))
        {
            this.ShowWeapon();
        }
    }

    /// <summary>
    /// Equips the owned item on show in its slot; Player builds the weapon in use.
    /// </summary>
    public void ClickEquip()
    {
        if (this.weapons.Count == 0)
        {
            return;
        }
        WeaponData data = DataManager.GetWeaponTableData(this.weapons[this.index]).BaseData;
        if (PlayerDataManager.GetWeaponState(data.tableName) < 1)
        {
            return;
        }
        switch (data.weaponType)
        {
            case WeaponData.WeaponType.Vision:
                PlayerDataManager.SetCurrentUseVision(data.tableName);
                break;
            case WeaponData.WeaponType.Truck:
                PlayerDataManager.SetCurrentUseTruck(data.tableName);
                break;
            default:
                PlayerDataManager.SetCurrentUseWeapon(data.tableName);
                break;
        }
        PlayerDataManager.Save();
        this.ShowWeapon();
    }

    public void ClickInfo()
    {
        if (this.weapons.Count == 0)
        {
            return;
        }
        SingletonUnity<UITopMenu>.Instance.ChangWeaponDialog(this.weaponClass, this.index);
    }

    private void OnDestroy()
    {
        if (SingletonUnity<MenuUIManager>.IsCreated)
        {
            SingletonUnity<MenuUIManager>.Instance.ExitState -= this.ExitState;
            SingletonUnity<MenuUIManager>.Instance.EnterFourParmState -= this.EnterState;
        }
    }
}
