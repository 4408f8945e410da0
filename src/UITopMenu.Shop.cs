using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The coin shop openers of the top bar, and the names other panels use for its members.
/// </summary>
public partial class UITopMenu
{
	/// <summary>
	/// Same value as int_5, the input lock of tutorials and pending dialogs.
	/// </summary>
	public int int_openLevel
	{
		get { return this.int_5; }
		set { this.int_5 = value; }
	}

	public int type_state1
	{
		get { return this.int_5; }
		set { this.int_5 = value; }
	}

	/// <summary>
	/// True while a coin shop dialog covers the others.
	/// </summary>
	public bool ShowAccelerate
	{
		get { return this.Boolean_2; }
	}

	protected override void Awake()
	{
		base.Awake();
		this.textBuilder = new StringBuilder();
		this.openDialogs = new List<int>();
	}

	/// <summary>
	/// Opens the cash page with pack enoughIndex marked; there is no empty-stack check, because
	/// other dialogs open the shop over themselves.
	/// </summary>
	public void ClickBuyMoney(int enoughIndex)
	{
		this.uibuyCoins_0.OpenDialog(0, enoughIndex);
		this.OpenCoinShop();
	}

	public void ClickBuyDiamond(int enoughIndex)
	{
		this.uibuyCoins_0.OpenDialog(1, enoughIndex);
		this.OpenCoinShop();
	}

	/// <summary>
	/// The top bar's cash and diamond buttons.
	/// </summary>
	public void ClickOpenMoney()
	{
		if (this.openDialogs.Count == 0 && this.int_5 == 0)
		{
			this.uibuyCoins_0.OpenDialog(0);
			this.OpenCoinShop();
		}
	}

	public void ClickOpenDiamond()
	{
		if (this.openDialogs.Count == 0 && this.int_5 == 0)
		{
			this.uibuyCoins_0.OpenDialog(1);
			this.OpenCoinShop();
		}
	}

	private void OpenCoinShop()
	{
		this.optionsWereShown = this.gameObject_0.active;
		this.SetEnableOptions(false);
		this.openDialogs.Add(0);
	}
}
