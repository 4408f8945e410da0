/*
 * Two-button prompt; both buttons pop it through the top menu, which destroys it, and OK then
 * leaves the game for the weapon upgrade shop state.
 */
using System;
using UnityEngine;
public class UIUpgradeTipsDialog : MonoBehaviour
{
	public void CloseDialog()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}
	public void ClickoK()
	{
		SingletonUnity<UITopMenu>.Instance.CloseDialog();
		SingletonDontDestoryUnity<GameManger>.Instance.ExitGamein(MenuUIManager.UIState.ShopWeaponUpgradeState);
	}
	public void ClickNo()
	{
		SingletonUnity<UITopMenu>.Instance.CloseDialog();
	}
}
