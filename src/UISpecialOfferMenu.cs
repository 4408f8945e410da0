using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Special offer screen: one ItemClick row per pack of the package table; a row opens the pack. A
/// single-weapon pack (param2, from its row) is shown here with its price and bought here; without
/// a pack the offer is the first weapon of the class in param1 (the week's discount class), at
/// its discounted price.
/// </summary>
public class UISpecialOfferMenu : MonoBehaviour
{
    public UIGrid uiGrid;
    public UILabel OfferLabel;
    public UILabel CostLabel;

    private PackageData offer;
    private string weapon;

    private List<GameObject> itemList = new List<GameObject>();

    private void Awake()
    {
        SingletonUnity<MenuUIManager>.Instance.ExitState += this.ExitState;
        SingletonUnity<MenuUIManager>.Instance.EnterFourParmState += this.EnterState;
    }

    private void ExitState(MenuUIManager.UIState state, int value)
    {
        if (state == MenuUIManager.UIState.SpecialOfferWeaponState)
        {
            for (int i = 0; i < this.itemList.Count; i++)
            {
                Destroy(this.itemList[i]);
            }
            this.itemList.Clear();
        }
    }

    private void EnterState(MenuUIManager.UIState state, MenuUIManager.UIState previousState, object param1, object param2)
    {
        if (state == MenuUIManager.UIState.SpecialOfferWeaponState)
        {
            SingletonUnity<UITopMenu>.Instance.SetEnableOptions(false);
            GameObject original = Resources.Load("ItemClick") as GameObject;
            List<PackageData> list = DataManager.GetPackageDataList();
            for (int i = 0; i < list.Count; i++)
            {
                GameObject item = NGUITools.AddChild(this.uiGrid.gameObject, original);
                item.name = "Item" + i;
                this.itemList.Add(item);
                item.GetComponent<ItemClick>().InitItem(list[i]);
            }
            this.uiGrid.Reposition();
            this.offer = param2 as PackageData;
            List<string> weapons = DataManager.GetWeaponTypeList((WeaponData.WeaponType)(int)param1);
            this.weapon = this.offer != null ? this.offer.weaponName : (weapons.Count > 0 ? weapons[0] : null);
            this.ShowOffer();
        }
    }

    private void ShowOffer()
    {
        WeaponTableData table = this.weapon == null ? null : DataManager.GetWeaponTableData(this.weapon);
        this.OfferLabel.text = table == null ? string.Empty : table.BaseData.weaponDisplayName;
        if (this.offer != null)
        {
            this.CostLabel.text = this.offer.isHaveBuy ? "View" : (this.offer.dollarCost > -1 ? "$" : this.offer.diamondCost + " diamonds");
        }
        else
        {
            this.CostLabel.text = table == null ? string.Empty : (PlayerDataManager.GetWeaponState(this.weapon) > 0 ? "OWNED" : UIWeaponMenu.GetPrice(table));
        }
    }

    /// <summary>
    /// Buys the weapon offer on show as UIPackageInfo buys a pack: with diamonds, or through the
    /// store for a dollar pack; a bought pack opens its weapon's screen instead (View). A weapon of
    /// the class is bought as the weapon screen buys it.
    /// </summary>
    public void ClickBuy()
    {
        if (this.offer == null)
        {
            if (this.weapon != null && UIWeaponMenu.Buy(this.weapon))
            {
                this.ShowOffer();
            }
            return;
        }
        if (this.offer.isHaveBuy)
        {
            SingletonUnity<MenuUIManager>.Instance.SetState(MenuUIManager.UIState.ShopShowWeaponState, MenuUIManager.UIState.UnknowState, this.offer.weaponClass, this.offer);
            return;
        }
        if (this.offer.dollarCost > -1)
        {
            SingletonDontDestoryUnity<GameManger>.Instance.Purchase(13);
            return;
        }
        int num = PlayerDataManager.UseCoinsTwo(this.offer.diamondCost);
        if (num < 0)
        {
            SingletonUnity<UITopMenu>.Instance.OpenBuyCoinDialog(1, -num);
            return;
        }
        SingletonUnity<MenuUIManager>.Instance.PackageBuyOk(this.offer.packageName ?? this.offer.weaponName);
        this.ShowOffer();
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
