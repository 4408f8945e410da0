using UnityEngine;

public class UIBuyPackageOk : MonoBehaviour
{
	public UILabel NameLabel;

	public Transform ChildTrans;

	private PackageData packageData;

	public UILabel buttonLabel;

	/// <summary>
	/// Shows a purchased package. Weapon-only packages have no package name and use the weapon's
	/// display name.
	/// </summary>
	public void InitPackInfo(PackageData data)
	{
		packageData = data;
		string text = data.packageName;
		if (string.IsNullOrEmpty(text))
		{
			text = data.weaponName;
			WeaponData weaponData = DataManager.GetWeaponTableData(text).WeaponData_1;
			NameLabel.String_0 = weaponData.weaponDisplayName;
		}
		else
		{
			NameLabel.String_0 = data.packageName;
		}
		if (string.IsNullOrEmpty(data.weaponName))
		{
			buttonLabel.String_0 = "OK";
		}
		else
		{
			buttonLabel.String_0 = "View";
		}
		// The prefab is loaded from Resources under the package or weapon name.
		string text2 = "PackageIcon/" + text + "_Package";
		GameObject gameObject = Object.Instantiate(Resources.Load(text2)) as GameObject;
		gameObject.transform.parent = ChildTrans;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(AudioManager.UI_Pack_Open);
	}

	public void ClickView()
	{
		SingletonUnity<MenuUIManager>.Instance.RemoveDialog(8);
		Object.Destroy(base.gameObject);
		// "View" jumps to the weapon's shop page, and plain packages just close.
		if (!string.IsNullOrEmpty(packageData.weaponName))
		{
			int weaponClass = packageData.weaponClass;
			SingletonUnity<MenuUIManager>.Instance.SetState1(MenuUIManager.UIState.ShopShowWeaponState, MenuUIManager.UIState.UnknowState, weaponClass, packageData);
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
