/*
 * Shows the confirmation after a package is bought. InitPackInfo shows the package name, or the
 * weapon's display name when packageName is empty; it then instantiates the matching icon prefab
 * from Resources under ChildTrans and plays the open sound. ClickView closes the dialog and, when
 * the package carries a weapon, opens the shop view for it.
 */
using UnityEngine;

public class UIBuyPackageOk : MonoBehaviour
{
	public UILabel NameLabel;

	public Transform ChildTrans;

	private PackageData packageData;

	public UILabel buttonLabel;

	public void InitPackInfo(PackageData data)
	{
		packageData = data;
		string iconName = data.packageName;
		if (string.IsNullOrEmpty(iconName))
		{
			iconName = data.weaponName;
			WeaponData weaponData = DataManager.GetWeaponTableData(iconName).CurrentData;
			NameLabel.text = weaponData.weaponDisplayName;
		}
		else
		{
			NameLabel.text = data.packageName;
		}
		if (string.IsNullOrEmpty(data.weaponName))
		{
			buttonLabel.text = "OK";
		}
		else
		{
			buttonLabel.text = "View";
		}
		// Uses the same name that was chosen above, e.g. a weapon named Rifle loads
		// PackageIcon/Rifle_Package.
		string path = "PackageIcon/" + iconName + "_Package";
		GameObject icon = Object.Instantiate(Resources.Load(path)) as GameObject;
		icon.transform.parent = ChildTrans;
		icon.transform.localScale = Vector3.one;
		icon.transform.localPosition = Vector3.zero;
		SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(AudioManager.UI_Pack_Open);
	}

	public void ClickView()
	{
		// Deregisters dialog 8 first; Destroy takes effect at frame end, so packageData is still
		// readable for the state change below.
		SingletonUnity<MenuUIManager>.Instance.RemoveDialog(8);
		Object.Destroy(base.gameObject);
		if (!string.IsNullOrEmpty(packageData.weaponName))
		{
			SingletonUnity<MenuUIManager>.Instance.SetState(MenuUIManager.UIState.ShopShowWeaponState, MenuUIManager.UIState.UnknowState, packageData.weaponClass, packageData);
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
