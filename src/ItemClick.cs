/*
 * Shows one shop package. InitItem picks the display name, an optional deadline and the icon
 * prefab. Update redraws the remaining time each frame, and ClickShow opens the matching detail
 * screen.
 */
using UnityEngine;
using System;
using System.Text;

public class ItemClick : MonoBehaviour {
	public GameObject UIAdfree;

	public UILabel TimeUILabel;
	public UILabel Namelabel;
	private bool _isTime;
	
	private PackageData currentPackage;

	private UIClickGet uiClickGet;
	
	private DateTime finishTime;
	private StringBuilder _sb =new StringBuilder(512);
	void Start () {
	}
    public void InitItem(PackageData packData)
    {
        currentPackage = packData;
        // A negative limitTime means there is no deadline, so the timer label is hidden and Update
        // skips it.
        if (currentPackage.limitTime < 0)
        {
            TimeUILabel.enabled = false;
            _isTime = false;
        }
        else
        {
            TimeUILabel.enabled = true;
            _isTime = true;
            finishTime = PlayerDataManager.GetFirstStartGameTime(currentPackage.limitTime);
        }

        // A package with no name falls back to its weapon, so weaponName "X" loads
        // "PackageIcon/X_Package". Each call adds another icon child.
        string iconName = currentPackage.packageName;
        if (string.IsNullOrEmpty(currentPackage.packageName))
        {
            iconName = currentPackage.weaponName;
            Namelabel.text = DataManager.GetWeaponTableData(currentPackage.weaponName).BaseData.weaponDisplayName;
        }
        else {
            Namelabel.text = currentPackage.packageName;
        }


        if (packData.dollarCost < 0)
        {
            NGUITools.SetActive(UIAdfree, false);
        }
        string path = "PackageIcon/"+iconName+"_Package";
        GameObject obj = Instantiate(Resources.Load(path)) as GameObject;
        obj.transform.parent = this.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
    }
	void Update () {
		if (_isTime)
		{
			// The time stays at zero once the deadline has passed, so the label stops at 00:00:00.
			// Days fold into hours, so 1 day 2 h 3 min 4 s shows as 26:03:04.
			TimeSpan ts = TimeSpan.Zero;
			if (finishTime >= DateTime.UtcNow)
			{
				ts = finishTime - DateTime.UtcNow;
			}
			_sb.Length=0;
			TimeUILabel.text = _sb.AppendFormat("{0:D2}:{1:D2}:{2:D2}", ts.Hours+ts.Days*24, ts.Minutes, ts.Seconds).ToString();
		}
	}

	public void ClickBuy ()
	{
	}

	public void ClickShow ()
	{
        // Only a single-item package with a weapon opens the weapon offer screen. Every other
        // package opens the package info screen.
        if (currentPackage.packageCount == 1 && !string.IsNullOrEmpty(currentPackage.weaponName))
        {
            MenuUIManager.Instance.SetState(MenuUIManager.UIState.SpecialOfferWeaponState, MenuUIManager.UIState.UnknowState, currentPackage.weaponClass, currentPackage);
        }
        else {
			MenuUIManager.Instance.SetState(MenuUIManager.UIState.SpecilaPackageInfoState, currentPackage);

        }
	}
}
