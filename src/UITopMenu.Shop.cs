using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The other half of the top bar: its lists, and the cash and diamond buttons that open the coin
/// shop on their page.
/// </summary>
public partial class UITopMenu
{
	protected override void Awake()
	{
		base.Awake();
		this.textBuilder = new StringBuilder();
		this.openDialogs = new List<int>();
	}

	public void ClickOpenMoney()
	{
		if (this.openDialogs.Count == 0 && this.lockLevel == 0)
		{
			this.uibuyCoins_0.OpenDialog(0);
			this.OpenTopShop();
		}
	}

	public void ClickOpenDiamond()
	{
		if (this.openDialogs.Count == 0 && this.lockLevel == 0)
		{
			this.uibuyCoins_0.OpenDialog(1);
			this.OpenTopShop();
		}
	}

	private void OpenTopShop()
	{
		this.optionsWereShown = this.gameObject_0.active;
		this.SetEnableOptions(false);
		this.openDialogs.Add(0);
	}
}
