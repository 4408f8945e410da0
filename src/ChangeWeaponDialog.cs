using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Top-menu dialog 6: shows one weapon of a class (by its index in the class) with its stats.
/// </summary>
public class ChangeWeaponDialog : MonoBehaviour
{
    public UILabel NameLabel;
    public UILabel InfoLabel;

    public void OpenDialog(int weaponType, int weaponIndex)
    {
        NGUITools.SetActive(gameObject, true);
        List<string> names = DataManager.GetWeaponTypeList((WeaponData.WeaponType)weaponType);
        WeaponData weapon = DataManager.GetWeaponTableData(names[weaponIndex]).CurrentData;
        NameLabel.text = weapon.weaponDisplayName;
        InfoLabel.text = "Damage " + weapon.damage + "  Magazine " + weapon.magazineCapacity + "  Zoom " + weapon.maxPower;
    }

    public void CloseDialog()
    {
        NGUITools.SetActive(gameObject, false);
    }

    public void ClickClose()
    {
        SingletonUnity<UITopMenu>.Instance.CloseDialog();
    }
}
