using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Special offer screen: one ItemClick row per pack of the package table; a row opens the pack.
/// </summary>
public class UISpecialOfferMenu : MonoBehaviour
{
    public UIGrid uiGrid;

    private List<GameObject> itemList = new List<GameObject>();

    private void Awake()
    {
        SingletonUnity<MenuUIManager>.Prop_0.ExitState += this.ExitState;
        SingletonUnity<MenuUIManager>.Prop_0.EnterFourParmState += this.EnterState1;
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

    private void EnterState1(MenuUIManager.UIState state, MenuUIManager.UIState previousState, object param1, object param2)
    {
        if (state == MenuUIManager.UIState.SpecialOfferWeaponState)
        {
            SingletonUnity<UITopMenu>.Prop_0.SetEnableOptions(false);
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
        }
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
