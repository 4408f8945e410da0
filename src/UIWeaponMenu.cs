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

    private static Dictionary<WeaponData.WeaponType, List<string>> classWeapons;
    private List<string> weapons = new List<string>();
    private int index;
    private int weaponClass;

    /// <summary>
    /// tableNames of a shop class, discount classes included, in table order.
    /// </summary>
    public static List<string> GetClassWeapons(int weaponClass)
    {
        if (classWeapons == null)
        {
            WeaponTableData.GetAllTables(DataReader.LoadList<WeaponData>("Weapon"), out classWeapons);
        }
        List<string> list;
        if (!classWeapons.TryGetValue((WeaponData.WeaponType)weaponClass, out list))
        {
            list = new List<string>();
        }
        return list;
    }

    private void Awake()
    {
        SingletonUnity<MenuUIManager>.Prop_0.ExitState += this.ExitState;
        SingletonUnity<MenuUIManager>.Prop_0.EnterFourParmState += this.EnterState1;
    }

    private void ExitState(MenuUIManager.UIState state, int value)
    {
    }

    private void EnterState1(MenuUIManager.UIState state, MenuUIManager.UIState previousState, object param1, object param2)
    {
        if (state == MenuUIManager.UIState.ShowWeaponState || state == MenuUIManager.UIState.ShopShowWeaponState)
        {
            SingletonUnity<UITopMenu>.Prop_0.SetEnableOptions(false);
            string current = PlayerDataManager.GetCurrentUseWeapon();
            this.weaponClass = param1 != null ? (int)param1 : (int)DataManager.GetWeaponTableData(current).WeaponData_0.weaponType;
            this.weapons = GetClassWeapons(this.weaponClass);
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
            return;
        }
        this.index = Mathf.Clamp(this.index, 0, this.weapons.Count - 1);
        WeaponTableData table = DataManager.GetWeaponTableData(this.weapons[this.index]);
        this.NameLabel.String_0 = table.WeaponData_0.weaponDisplayName;
        this.CostLabel.String_0 = PlayerDataManager.GetWeaponState(table.WeaponData_0.tableName) > 0 ? "OWNED" : this.GetCost(table).ToString();
        SingletonUnity<MenuUIManager>.Prop_0.CreateWeapon(table, Vector3.zero, Vector3.zero, 1f);
    }

    private int GetCost(WeaponTableData table)
    {
        return Mathf.CeilToInt(table.WeaponData_0.cost * table.WeaponData_0.discountAmount);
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
    /// Buys the weapon on show with cash; a shortfall opens the coin shop at the shortfall.
    /// </summary>
    public void ClickBuy()
    {
        string tableName = this.weapons[this.index];
        if (PlayerDataManager.GetWeaponState(tableName) > 0)
        {
            return;
        }
        int num = PlayerDataManager.UseCoinsOne(this.GetCost(DataManager.GetWeaponTableData(tableName)));
        if (num < 0)
        {
            SingletonUnity<UITopMenu>.Prop_0.OpenBuyCoinDialog(0, -num);
            return;
        }
        PlayerDataManager.SaveWeaponState(tableName, 1L);
        PlayerDataManager.Save();
        this.ShowWeapon();
    }

    public void ClickInfo()
    {
        SingletonUnity<UITopMenu>.Prop_0.ChangWeaponDialog(this.weaponClass, this.index);
    }

    private void OnDestroy()
    {
        if (SingletonUnity<MenuUIManager>.Boolean_0)
        {
            SingletonUnity<MenuUIManager>.Prop_0.ExitState -= this.ExitState;
            SingletonUnity<MenuUIManager>.Prop_0.EnterFourParmState -= this.EnterState1;
        }
    }
}
