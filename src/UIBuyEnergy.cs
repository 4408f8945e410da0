/*
 * Shows the hunting-pass dialog. With full energy it hides the buy panel and says so; otherwise it
 * offers a refill paid with UseCoinsTwo(15) and counts down to the next pass each frame.
 * dialogState is 1 while the countdown view is up, so Update switches to the full view only once,
 * when energy fills.
 */
using System;
using System.Text;
using UnityEngine;

public class UIBuyEnergy : MonoBehaviour
{
	public GameObject buyEnergyDialog;
	public UISprite BuyIcon;
	public UILabel labelInfo1;
	public UILabel labelInfo2;
	public UILabel labelInfo3;
	private int dialogState;
	private StringBuilder timeBuilder = new StringBuilder(256);

	public void OpenDialog()
	{
		NGUITools.SetActive(base.gameObject, true);
		if (PlayerDataManager.isFullEnergy())
		{
			NGUITools.SetActive(buyEnergyDialog, false);
			BuyIcon.enabled = false;
			labelInfo1.text = string.Empty;
			labelInfo3.text = string.Empty;
			labelInfo2.text = "Your Hunting Pass is full!";
			dialogState = 0;
			return;
		}
		NGUITools.SetActive(buyEnergyDialog, true);
		BuyIcon.enabled = true;
		labelInfo1.text = "Hunting requires Hunting Pass!";
		labelInfo3.text = string.Empty;
		labelInfo2.text = "You will receive one in:";
		dialogState = 1;
	}

	public void CloseDialog()
	{
		NGUITools.SetActive(base.gameObject, false);
	}

	public void ClickBuyEnergy()
	{
		SingletonDontDestoryUnity<GameManger>.Instance.FlurrySend(GameManger.EnergyEvents, GameManger.EnergyBuyClick, PlayerDataManager.GetPlayerLevel().ToString());
		// A negative result is treated as a shortfall: its magnitude opens buy dialog type 1 and
		// no energy is added.
		int left = PlayerDataManager.UseCoinsTwo(15);
		if (left < 0)
		{
			SingletonUnity<UITopMenu>.Instance.OpenBuyCoinDialog(1, -left);
			SingletonDontDestoryUnity<GameManger>.Instance.FlurrySend(GameManger.EnergyEvents, GameManger.JumpEnergyBuy, PlayerDataManager.GetPlayerLevel().ToString());
			return;
		}
		PlayerDataManager.AddFullEnergy();
		SingletonUnity<UITopMenu>.Instance.CloseDialog();
		SingletonDontDestoryUnity<GameManger>.Instance.FlurrySend(GameManger.EnergyEvents, GameManger.EnergyBuyOk, PlayerDataManager.GetPlayerLevel().ToString());
	}

	public void ClickCancel()
	{
		SingletonUnity<UITopMenu>.Instance.CloseDialog();
		// After cancelling with fewer than 2 energy, notify tip 0 is shown.
		if (PlayerDataManager.GetPlayerEnergy() < 2)
		{
			SingletonUnity<UITopMenu>.Instance.ShowNotifyTips(0);
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
		if (!PlayerDataManager.isFullEnergy())
		{
			long nexRecordTimeOk = PlayerDataManager.GetNexRecordTimeOk();
			// A zero or negative remaining time leaves the previous countdown text unchanged.
			if (nexRecordTimeOk <= 0L)
			{
				return;
			}
			// Only hours, minutes and seconds are printed, so a span of 1 day 2 hours displays as
			// 02:00:00.
			TimeSpan timeSpan = new TimeSpan(nexRecordTimeOk);
			timeBuilder.Length = 0;
			timeBuilder.AppendFormat("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
			labelInfo3.text = timeBuilder.ToString();
		}
		else if (dialogState == 1)
		{
			NGUITools.SetActive(buyEnergyDialog, false);
			BuyIcon.enabled = false;
			labelInfo1.text = string.Empty;
			labelInfo3.text = string.Empty;
			labelInfo2.text = "Your energy is full!";
			dialogState = 0;
		}
	}
}
