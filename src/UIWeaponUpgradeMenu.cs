using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Upgrade screen of ShopWeaponUpgradeState: the upgrade slots of the gear in use (param2: 1
/// weapon, 2 goggles, 3 truck; the weapon when none is given), one at a time. An upgrade costs its
/// row's price and runs on ImportUpdateManager's timer; the speed-up tips finish it for diamonds.
/// </summary>
public class UIWeaponUpgradeMenu : MonoBehaviour
{
    /// <summary>
    /// Seconds an upgrade to level n takes: n times this.
    /// </summary>
    public const int UPGRADE_SECONDS = 300;

    public UILabel NameLabel;
    public UILabel SlotLabel;
    public UILabel CostLabel;
    public UILabel StatsLabel;

    private string tableName;
    private List<int> slots = new List<int>();
    private int index;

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
        if (state == MenuUIManager.UIState.ShopWeaponUpgradeState)
        {
            SingletonUnity<UITopMenu>.Instance.SetEnableOptions(false);
            int part = param2 is int ? (int)param2 : 1;
            this.tableName = part == 2 ? PlayerDataManager.GetCurrentUseVision() : (part == 3 ? PlayerDataManager.GetCurrentUseTruck() : PlayerDataManager.GetCurrentUseWeapon());
            WeaponTableData table = DataManager.GetWeaponTableData(this.tableName);
            this.slots.Clear();
            for (int i = 0; i < table.WeaponUpdateData.Length; i++)
            {
                if (table.GetUpdateWeaponList(i).Count > 0)
                {
                    this.slots.Add(i);
                }
            }
            this.index = 0;
            this.Show();
        }
    }

    private void Show()
    {
        WeaponTableData table = DataManager.GetWeaponTableData(this.tableName);
        WeaponData data = table.CurrentData;
        this.NameLabel.text = data.weaponDisplayName;
        this.StatsLabel.text = "Damage " + data.damage + "  Magazine " + data.magazineCapacity + "  Zoom " + data.maxPower + "  Battery " + data.batteryLife + "  Shock " + data.shock;
        if (this.slots.Count == 0)
        {
            this.SlotLabel.text = string.Empty;
            this.CostLabel.text = "MAX";
            return;
        }
        this.index = Mathf.Clamp(this.index, 0, this.slots.Count - 1);
        int slot = this.slots[this.index];
        int level = PlayerDataManager.GetUpgrade(PlayerDataManager.GetWeaponState(this.tableName), slot);
        int max = table.GetUpdateWeaponList(slot).Count;
        this.SlotLabel.text = (WeaponData.WeaponDataType)(slot + 1) + " " + level + "/" + max;
        ImportUpdateManager.UpdateWeaponInfo info;
        WeaponData next = table.GetUpdateWeaponData(slot, level + 1);
        if (Singleton<ImportUpdateManager>.Instance.isHaveWait(this.tableName, slot, out info))
        {
            this.CostLabel.text = "UPGRADING";
        }
        else if (next == null)
        {
            this.CostLabel.text = "MAX";
        }
        else
        {
            this.CostLabel.text = next.cost + (next.costType == 1 ? " diamonds" : " cash");
        }
    }

    public void ClickLeft()
    {
        this.index--;
        this.Show();
    }

    public void ClickRight()
    {
        this.index++;
        this.Show();
    }

    /// <summary>
    /// Pays the next level of the slot on show and starts its timer; on a slot already upgrading it
    /// opens the speed-up tips. A shortfall opens the coin shop at the shortfall.
    /// </summary>
    public void ClickUpgrade()
    {
        if (this.slots.Count == 0)
        {
            return;
        }
        int slot = this.slots[this.index];
        ImportUpdateManager.UpdateWeaponInfo info;
        if (Singleton<ImportUpdateManager>.Instance.isHaveWait(this.tableName, slot, out info))
        {
            int seconds = Mathf.Max(0, (int)(info.dateTime - DateTime.UtcNow).TotalSeconds);
            SingletonUnity<UITopMenu>.Instance.ShowSpeedUpTips(delegate(object result)
            {
                this.FinishUpgrade(info);
            }, null, info.btnName, (seconds + 60) / 60, seconds);
            return;
        }
        int level = PlayerDataManager.GetUpgrade(PlayerDataManager.GetWeaponState(this.tableName), slot);
        WeaponData next = DataManager.GetWeaponTableData(this.tableName).GetUpdateWeaponData(slot, level + 1);
        if (next == null)
        {
            return;
        }
        int left = next.costType == 1 ? PlayerDataManager.UseCoinsTwo(next.cost) : PlayerDataManager.UseCoinsOne(next.cost);
        if (left < 0)
        {
            SingletonUnity<UITopMenu>.Instance.OpenBuyCoinDialog(next.costType, -left);
            return;
        }
        Singleton<ImportUpdateManager>.Instance.AddWeaponInfo(this.tableName, ((WeaponData.WeaponDataType)(slot + 1)).ToString(), slot, UPGRADE_SECONDS * (level + 1));
        PlayerDataManager.Save();
        this.Show();
    }

    /// <summary>
    /// Raises the slot of a waiting upgrade by one level, once, whether its timer ran out or it
    /// was sped up.
    /// </summary>
    public void FinishUpgrade(ImportUpdateManager.UpdateWeaponInfo info)
    {
        ImportUpdateManager.UpdateWeaponInfo waiting;
        if (!Singleton<ImportUpdateManager>.Instance.isHaveWait(info.skinName, info.weaponIndex, out waiting) || waiting != info)
        {
            return;
        }
        Singleton<ImportUpdateManager>.Instance.DeletaWeaponInfo(info);
        PlayerDataManager.SaveWeaponState(info.skinName, PlayerDataManager.GetWeaponState(info.skinName) + (1L << (1 + 4 * info.weaponIndex)));
        PlayerDataManager.Save();
        if (base.gameObject.active && this.tableName != null)
        {
            this.Show();
        }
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
