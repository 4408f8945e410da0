/*
 * Runs the top bar shared by the menus and in-game screens. It shows the two coin balances, the
 * player level, level progress and energy, and it tracks its dialogs on one stack of integer ids.
 * Most openers refuse when another dialog is already open; otherwise they hide the options button,
 * show the dialog and push its id. CloseDialog pops the top id and closes the matching dialog, and
 * once the stack is empty it restores the options button and feature views for the current menu or
 * game state. Update refreshes energy and steps the shown coin counts toward the stored values
 * each frame, and lockLevel can block dialogs and back navigation.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
public partial class UITopMenu : SingletonUnity<UITopMenu>
{
	public GameObject gameObject_0;
	public GameObject gameObject_1;
	public UILabel uilabel_0;
	public UILabel uilabel_1;
	public UISlider uislider_0;
	public EnergySlider energySlider_0;
	public UILabel uilabel_2;
	public UIBuyCoins uibuyCoins_0;
	public UIBuyCoinDialog uibuyCoinDialog_0;
	public UIBuyEnergy uibuyEnergy_0;
	public UIGameInBuy uigameInBuy_0;
	public UIOptions uioptions_0;
	public UIUseSummoner uiuseSummoner_0;
	public UIOrganTipsDialog uiorganTipsDialog_0;
	public ChangeWeaponDialog changeWeaponDialog_0;
	public UIPlayerLevelUp uiplayerLevelUp_0;
	public ImportTipsDialog importTipsDialog_0;
	public UIMissionTips uimissionTips_0;
	private UIFiveStarDialog fiveStarDialog;
	private UIUpgradeTipsDialog upgradeTipsDialog;
	private UiDialog notifyDialog;
	private UIVideoWaitDialog videoWaitDialog;
	private UIVideoRewardDialog videoRewardDialog;
	/// <summary>
	/// Reused for every label text; each writer clears it by setting Length to 0 before appending.
	/// </summary>
	private StringBuilder textBuilder;
	/// <summary>
	/// Values currently on screen. They can lag behind PlayerDataManager while UpdateCoins animates
	/// toward it, and a mismatch with the stored value is what triggers a redraw.
	/// </summary>
	private int shownEnergy;
	private int shownCoinsOne;
	private int shownCoinsTwo;
	/// <summary>
	/// Per-call step sizes, recomputed in UpdateCoins from the remaining gap.
	/// </summary>
	private int coinsOneStep;
	private int coinsTwoStep;
	private bool spareFlag;
	private bool optionsWereShown;
	private bool infoInitialized;
	/// <summary>
	/// Stack of open dialog ids with the top at the end: 0 coin shop, 1 buy-coin dialog, 2 energy,
	/// 3 in-game buy, 4 options, 5 summoner, 6 weapon change, 7 level up, 8 import tips, 9
	/// five-star, 10 upgrade tips, 11 notify, 12 mission tips, 13 organ tips, 15 video wait, 16
	/// video reward.
	/// </summary>
	private List<int> openDialogs;
	public GameObject gameObject_2;
	/// <summary>
	/// At 0 the guarded openers run; any other value blocks them, and 2 or more also blocks
	/// ClickBackButton.
	/// </summary>
	public int lockLevel;
	private GameObject achievementToast;
	public bool NoDialogOpen
	{
		get
		{
			return this.openDialogs.Count == 0;
		}
	}
	/// <summary>
	/// True when the top entry is 0 or 1, the ids of uibuyCoins_0 and uibuyCoinDialog_0. The
	/// NoDialogOpen check makes it false on an empty stack and keeps the index valid.
	/// </summary>
	public bool CoinShopOnTop
	{
		get
		{
			return !this.NoDialogOpen && (this.openDialogs[this.openDialogs.Count - 1] == 1 || this.openDialogs[this.openDialogs.Count - 1] == 0);
		}
	}
	/// <summary>
	/// Touches gameObject_2 only when its active state differs from the request, and does nothing
	/// if it is unassigned.
	/// </summary>
	public void ShowVideAds(bool show)
	{
		if (this.gameObject_2 != null && this.gameObject_2.active != show)
		{
			this.gameObject_2.SetActiveRecursively(show);
		}
	}
	/// <summary>
	/// Shows the stored value at once and makes it the shown value, so UpdateCoins has nothing left
	/// to animate for this currency.
	/// </summary>
	public void ShowConisOne()
	{
		this.textBuilder.Length = 0;
		this.shownCoinsOne = PlayerDataManager.GetCurrentCoinsOne();
		this.textBuilder.AppendFormat("{0}", PlayerDataManager.GetCurrentCoinsOne());
		this.uilabel_0.text = this.textBuilder.ToString();
	}
	public void ShowConisTwo()
	{
		this.textBuilder.Length = 0;
		this.shownCoinsTwo = PlayerDataManager.GetCurrentCoinsTwo();
		this.textBuilder.AppendFormat("{0}", PlayerDataManager.GetCurrentCoinsTwo());
		this.uilabel_1.text = this.textBuilder.ToString();
	}
	/// <summary>
	/// Moves each shown balance one step toward the stored value and rewrites its label, snapping
	/// to the target when a step would pass it. The step is a twentieth of the remaining gap, at
	/// least 50 for the first currency and 3 for the second. Going from 0 to 3000 it steps by 150,
	/// then by smaller amounts, and once the gap is under 1000 it moves 50 at a time; a gap of 30
	/// jumps straight to the target.
	/// </summary>
	public void UpdateCoins()
	{
		if (this.shownCoinsOne != PlayerDataManager.GetCurrentCoinsOne())
		{
			this.coinsOneStep = Mathf.Clamp(Mathf.Abs(this.shownCoinsOne - PlayerDataManager.GetCurrentCoinsOne()) / 20, 50, int.MaxValue);
			if (this.shownCoinsOne > PlayerDataManager.GetCurrentCoinsOne())
			{
				this.shownCoinsOne -= this.coinsOneStep;
				if (this.shownCoinsOne < PlayerDataManager.GetCurrentCoinsOne())
				{
					this.shownCoinsOne = PlayerDataManager.GetCurrentCoinsOne();
				}
			}
			else
			{
				this.shownCoinsOne += this.coinsOneStep;
				if (this.shownCoinsOne > PlayerDataManager.GetCurrentCoinsOne())
				{
					this.shownCoinsOne = PlayerDataManager.GetCurrentCoinsOne();
				}
			}
			this.textBuilder.Length = 0;
			this.textBuilder.AppendFormat("{0}", this.shownCoinsOne);
			this.uilabel_0.text = this.textBuilder.ToString();
		}
		if (this.shownCoinsTwo != PlayerDataManager.GetCurrentCoinsTwo())
		{
			this.coinsTwoStep = Mathf.Clamp(Mathf.Abs(this.shownCoinsTwo - PlayerDataManager.GetCurrentCoinsTwo()) / 20, 3, int.MaxValue);
			if (this.shownCoinsTwo > PlayerDataManager.GetCurrentCoinsTwo())
			{
				this.shownCoinsTwo -= this.coinsTwoStep;
				if (this.shownCoinsTwo < PlayerDataManager.GetCurrentCoinsTwo())
				{
					this.shownCoinsTwo = PlayerDataManager.GetCurrentCoinsTwo();
				}
			}
			else
			{
				this.shownCoinsTwo += this.coinsTwoStep;
				if (this.shownCoinsTwo > PlayerDataManager.GetCurrentCoinsTwo())
				{
					this.shownCoinsTwo = PlayerDataManager.GetCurrentCoinsTwo();
				}
			}
			this.textBuilder.Length = 0;
			this.textBuilder.AppendFormat("{0}", this.shownCoinsTwo);
			this.uilabel_1.text = this.textBuilder.ToString();
		}
	}
	/// <summary>
	/// Opens only when no dialog is open and lockLevel is 0. The options button state is remembered
	/// before it gets hidden, and id 4 is pushed onto the dialog stack.
	/// </summary>
	public void ClickOptions()
	{
		if (this.openDialogs.Count == 0 && this.lockLevel == 0)
		{
			this.uioptions_0.OpenDialog();
			this.optionsWereShown = this.gameObject_0.active;
			this.SetEnableOptions(false);
			this.openDialogs.Add(4);
		}
	}
	/// <summary>
	/// Shows the notify dialog only if ReadNotificationTips allows this type, then calls
	/// SaveNotificationTips and logs an event: energy names for type 0, weapon upgrade names for
	/// any other type.
	/// </summary>
	public void ShowNotifyTips(int tipType)
	{
		if (PlayerDataManager.ReadNotificationTips(tipType))
		{
			this.ShowNotifyTipsDialog(tipType);
			PlayerDataManager.SaveNotificationTips(tipType);
			if (tipType == 0)
			{
				SingletonDontDestoryUnity<GameManger>.Instance.FlurrySend(GameManger.EnergyEvents, GameManger.EnergyNotificationDialogTips, PlayerDataManager.GetPlayerLevel().ToString());
				return;
			}
			SingletonDontDestoryUnity<GameManger>.Instance.FlurrySend(GameManger.WeaponUpgradeEvents, GameManger.UpgradeNotificationDialogTips, PlayerDataManager.GetPlayerLevel().ToString());
		}
	}
	/// <summary>
	/// The dialog is built from the UIDialog resource under the first UIRoot and given tipType + 11
	/// as its state. YesNotify and CancelNotify subtract 11 to recover the type, so type 1 travels
	/// as 12. A cached instance is reused without new callbacks, but id 11 is still pushed.
	/// </summary>
	public void ShowNotifyTipsDialog(int tipType)
	{
		if (this.notifyDialog == null)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("UIDialog")) as GameObject;
			gameObject.transform.parent = UIRoot.list[0].transform;
			gameObject.transform.localScale = Vector3.one;
			this.notifyDialog = gameObject.GetComponent<UiDialog>();
			this.notifyDialog.InitDialog(new Action<object>(this.YesNotify), new Action<object>(this.CancelNotify), new object[]
			{
				tipType + 11
			});
		}
		this.optionsWereShown = false;
		this.SetEnableOptions(false);
		this.openDialogs.Add(11);
	}
	/// <summary>
	/// Saves true, removes id 11 wherever it sits, then calls CloseDialog, which works on whatever
	/// is now on top or returns at once if the stack is empty. Clearing the reference makes the
	/// next ShowNotifyTipsDialog build a fresh dialog.
	/// </summary>
	public void YesNotify(object state)
	{
		int tipType = (int)state - 11;
		PlayerDataManager.SaveNotification(tipType, true);
		if (this.openDialogs.Contains(11))
		{
			this.openDialogs.Remove(11);
		}
		this.CloseDialog();
		this.notifyDialog = null;
		if (tipType == 0)
		{
			SingletonDontDestoryUnity<GameManger>.Instance.FlurrySend(GameManger.EnergyEvents, GameManger.EnergyNotificationDialogTipsYes, PlayerDataManager.GetPlayerLevel().ToString());
			return;
		}
		SingletonDontDestoryUnity<GameManger>.Instance.FlurrySend(GameManger.WeaponUpgradeEvents, GameManger.UpgradeNotificationDialogTipsYes, PlayerDataManager.GetPlayerLevel().ToString());
	}
	/// <summary>
	/// Same steps as YesNotify, but saves false and logs nothing.
	/// </summary>
	public void CancelNotify(object state)
	{
		int tipType = (int)state - 11;
		PlayerDataManager.SaveNotification(tipType, false);
		if (this.openDialogs.Contains(11))
		{
			this.openDialogs.Remove(11);
		}
		this.CloseDialog();
		this.notifyDialog = null;
	}
	/// <summary>
	/// Besides the options toggle, both option objects are hidden outright. CloseDialog hides them
	/// again after a coin shop closes in the pre-over and help-over game states.
	/// </summary>
	public void ClikcPreOverDialog()
	{
		if (this.openDialogs.Count == 0 && this.lockLevel == 0)
		{
			this.uiuseSummoner_0.OpenDialog();
			this.optionsWereShown = false;
			this.SetEnableOptions(false);
			this.SetBkAndOptionEnable(false);
			this.openDialogs.Add(5);
		}
	}
	/// <summary>
	/// If no instance is assigned, the organ tips dialog is loaded from resources the first time.
	/// </summary>
	public void ClikcHelpOverDialog()
	{
		if (this.openDialogs.Count == 0 && this.lockLevel == 0)
		{
			if (this.uiorganTipsDialog_0 == null)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("UIOrganTipsDialog")) as GameObject;
				gameObject.transform.parent = UIRoot.list[0].transform;
				gameObject.transform.localScale = Vector3.one;
				this.uiorganTipsDialog_0 = gameObject.GetComponent<UIOrganTipsDialog>();
			}
			this.uiorganTipsDialog_0.OpenDialog();
			this.optionsWereShown = false;
			this.SetEnableOptions(false);
			this.SetBkAndOptionEnable(false);
			this.openDialogs.Add(13);
		}
	}
	/// <summary>
	/// Neither in-game buy opener checks the stack or lockLevel. Pages 0 and 1 of the same dialog
	/// both push id 3.
	/// </summary>
	public void ClickGameInBuyDrink()
	{
		this.uigameInBuy_0.OpenDialog(0);
		this.openDialogs.Add(3);
	}
	public void ClickGameInBuyBattery()
	{
		this.uigameInBuy_0.OpenDialog(1);
		this.openDialogs.Add(3);
	}
	/// <summary>
	/// Also hides the feature view; CloseDialog shows one again in some states once the stack
	/// empties.
	/// </summary>
	public void ClickBuyEnergy()
	{
		if (this.openDialogs.Count == 0 && this.lockLevel == 0)
		{
			this.uibuyEnergy_0.OpenDialog();
			this.optionsWereShown = this.gameObject_0.active;
			this.SetEnableOptions(false);
			this.openDialogs.Add(2);
			SingletonDontDestoryUnity<GameManger>.Instance.DisableFeatureView();
		}
	}
	/// <summary>
	/// Passes the callbacks and arguments to importTipsDialog_0 unchanged. When blocked, this call
	/// does nothing.
	/// </summary>
	public void ShowSpeedUpTips(Action<object> onConfirm, Action<object> onCancel, params object[] args)
	{
		if (this.openDialogs.Count == 0 && this.lockLevel == 0)
		{
			this.importTipsDialog_0.OpenDialog(onConfirm, onCancel, args);
			this.optionsWereShown = this.gameObject_0.active;
			this.SetEnableOptions(false);
			this.openDialogs.Add(8);
		}
	}
	public void SetEnergyDepth()
	{
	}
	public void ShowPlayerLevel()
	{
		this.textBuilder.Length = 0;
		this.textBuilder.AppendFormat("{0}", PlayerDataManager.GetPlayerLevel());
		this.uilabel_2.text = this.textBuilder.ToString();
		this.ShowPlayerProgress();
	}
	public void ShowPlayerProgress()
	{
		// Skips writing the slider when it is already within 0.001 of the stored progress.
		float playerLevelProgress = PlayerDataManager.GetPlayerLevelProgress();
		if (Mathf.Abs(this.uislider_0.value - playerLevelProgress) > 0.001f)
		{
			this.uislider_0.value = playerLevelProgress;
		}
	}
	public void ShowPlayerEnery()
	{
		// The energy slider is updated only when stored energy differs from the last value shown.
		if (this.shownEnergy != PlayerDataManager.GetPlayerEnergy())
		{
			this.energySlider_0.UpdateSlider(PlayerDataManager.GetPlayerEnergy());
			this.shownEnergy = PlayerDataManager.GetPlayerEnergy();
		}
	}
	/// <summary>
	/// Shows gameObject_0 and hides gameObject_1, or the reverse. Nothing changes while this menu's
	/// own object is inactive.
	/// </summary>
	public void SetEnableOptions(bool enable)
	{
		if (base.gameObject.active)
		{
			NGUITools.SetActive(this.gameObject_0, enable);
			NGUITools.SetActive(this.gameObject_1, !enable);
		}
	}
	/// <summary>
	/// Unlike SetEnableOptions, this sets both objects to the same state, recursively.
	/// </summary>
	public void SetBkAndOptionEnable(bool enable)
	{
		if (base.gameObject.active)
		{
			this.gameObject_0.SetActiveRecursively(enable);
			this.gameObject_1.SetActiveRecursively(enable);
		}
	}
	/// <summary>
	/// Picks the first of six packs worth more than the shortfall, using CoinsOnePackCounts for currency 0 and
	/// CoinsTwoPackCounts otherwise. If no pack is large enough, -1 is passed on.
	/// </summary>
	public void OpenBuyCoinDialog(int currencyType, int shortfall)
	{
		// Returns if id 0 is anywhere in the stack, not only on top.
		if (this.openDialogs.Contains(0))
		{
			return;
		}
		int index = -1;
		if (currencyType == 0)
		{
			for (int i = 0; i < 6; i++)
			{
				// The test is strictly greater, so a pack exactly equal to the shortfall is passed
				// over.
				if (PlayerDataManager.CoinsOnePackCounts[i] > shortfall)
				{
					index = i;
					break;
				}
			}
		}
		else
		{
			for (int j = 0; j < 6; j++)
			{
				if (PlayerDataManager.CoinsTwoPackCounts[j] > shortfall)
				{
					index = j;
					break;
				}
			}
		}
		if (currencyType == 0)
		{
			this.ClickBuyMoney(index);
			return;
		}
		this.ClickBuyDiamond(index);
	}
	public void ClickBuyMoney(int index)
	{
		this.OpenCoinShop(0, index);
	}
	public void ClickBuyDiamond(int index)
	{
		this.OpenCoinShop(1, index);
	}
	/// <summary>
	/// Page 0 is the first currency and page 1 the second. Index -1 comes through from
	/// OpenBuyCoinDialog when no pack is large enough.
	/// </summary>
	private void OpenCoinShop(int page, int index)
	{
		this.uibuyCoins_0.OpenDialog(page, index);
		this.OpenTopShop();
	}
	/// <summary>
	/// Unlike the other openers, this one ignores lockLevel.
	/// </summary>
	public void ChangWeaponDialog(int weaponType, int weaponIndex)
	{
		if (this.openDialogs.Count != 0)
		{
			return;
		}
		this.changeWeaponDialog_0.OpenDialog(weaponType, weaponIndex);
		this.optionsWereShown = false;
		this.SetEnableOptions(false);
		this.openDialogs.Add(6);
	}
	/// <summary>
	/// Runs only while a GameInUIManager exists, and ignores lockLevel.
	/// </summary>
	public void OpenLevelUpDialog()
	{
		if (this.openDialogs.Count == 0 && SingletonUnity<GameInUIManager>.IsCreated)
		{
			this.uiplayerLevelUp_0.OpenDialog();
			this.optionsWereShown = false;
			this.SetEnableOptions(false);
			this.openDialogs.Add(7);
		}
	}
	public void OpenFiveStarTips()
	{
		Debug.Log("five star");
		if (this.openDialogs.Count != 0)
		{
			return;
		}
		// The rating dialog destroys itself on close, so it is created again on each opening.
		if (this.fiveStarDialog == null)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("UIFiveStarDialog")) as GameObject;
			gameObject.transform.parent = UIRoot.list[0].transform;
			gameObject.transform.localScale = Vector3.one;
			this.fiveStarDialog = gameObject.GetComponent<UIFiveStarDialog>();
		}
		this.optionsWereShown = false;
		this.SetEnableOptions(false);
		this.openDialogs.Add(9);
	}
	public void OpenUpgradeTips()
	{
		if (this.openDialogs.Count != 0)
		{
			return;
		}
		if (this.upgradeTipsDialog == null)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("UIUpgradeTipsDialog")) as GameObject;
			gameObject.transform.parent = UIRoot.list[0].transform;
			gameObject.transform.localScale = Vector3.one;
			this.upgradeTipsDialog = gameObject.GetComponent<UIUpgradeTipsDialog>();
		}
		this.optionsWereShown = false;
		this.SetEnableOptions(false);
		this.openDialogs.Add(10);
	}
	/// <summary>
	/// Has no guard: id 12 is pushed on top of whatever is open.
	/// </summary>
	public void OpenTips(LevelData levelData, UIWidget anchor)
	{
		this.optionsWereShown = false;
		this.SetEnableOptions(false);
		this.openDialogs.Add(12);
		this.uimissionTips_0.ShowTips(levelData, anchor);
	}
	/// <summary>
	/// Only a second id 15 is refused, so this can stack over other dialogs, and the options bar is
	/// left as it is. The wait dialog destroys itself on close, so Unity's null comparison makes
	/// the cached field read as null afterwards and a new instance is loaded next time.
	/// </summary>
	public void WaitVideoStart()
	{
		if (this.openDialogs.Contains(15))
		{
			return;
		}
		this.optionsWereShown = false;
		if (this.videoWaitDialog == null)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("UIVideoWaitDialog")) as GameObject;
			gameObject.transform.parent = UIRoot.list[0].transform;
			gameObject.transform.localScale = Vector3.one;
			this.videoWaitDialog = gameObject.GetComponent<UIVideoWaitDialog>();
		}
		this.videoWaitDialog.OpenDialog();
		this.openDialogs.Add(15);
	}
	/// <summary>
	/// Same pattern as WaitVideoStart, using id 16; the reward dialog also destroys itself on
	/// close.
	/// </summary>
	public void GetVideoReward(int rewardType)
	{
		if (this.openDialogs.Contains(16))
		{
			return;
		}
		this.optionsWereShown = false;
		if (this.videoRewardDialog == null)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("UIVideoRewardDialog")) as GameObject;
			gameObject.transform.parent = UIRoot.list[0].transform;
			gameObject.transform.localScale = Vector3.one;
			this.videoRewardDialog = gameObject.GetComponent<UIVideoRewardDialog>();
		}
		this.videoRewardDialog.OpenDialog(rewardType);
		this.openDialogs.Add(16);
	}
	/// <summary>
	/// Pops the top id and closes the matching dialog; id 11 is left in place because the notify
	/// handlers remove it themselves. If a pop leaves the stack empty, the options bar is hidden,
	/// and in the menu the back button is enabled. The mission and weapon screens then show feature
	/// view 0, the main menu gets its options bar back, and a paused game shows feature view 1. An
	/// empty stack on entry returns with none of this.
	/// </summary>
	public void CloseDialog()
	{
		int count = this.openDialogs.Count;
		if (count == 0)
		{
			return;
		}
		int topDialog = this.openDialogs[count - 1];
		switch (topDialog)
		{
		case 0:
			this.openDialogs.RemoveAt(count - 1);
			this.uibuyCoins_0.CloseDialog();
			// These game states are where the summoner and organ tips dialogs hid both option
			// objects, so they are hidden again after the shop closes.
			if (SingletonUnity<GameInUIManager>.IsCreated && (SingletonUnity<GameInUIManager>.Instance.CurrentState == GameInUIManager.State.GamePreOverState || SingletonUnity<GameInUIManager>.Instance.CurrentState == GameInUIManager.State.GameHelpOverState))
			{
				this.SetBkAndOptionEnable(false);
			}
			break;
		case 1:
			this.openDialogs.RemoveAt(count - 1);
			this.uibuyCoinDialog_0.CloseDialog();
			if (SingletonUnity<GameInUIManager>.IsCreated && (SingletonUnity<GameInUIManager>.Instance.CurrentState == GameInUIManager.State.GamePreOverState || SingletonUnity<GameInUIManager>.Instance.CurrentState == GameInUIManager.State.GameHelpOverState))
			{
				this.SetBkAndOptionEnable(false);
			}
			break;
		case 2:
			this.openDialogs.RemoveAt(count - 1);
			this.uibuyEnergy_0.CloseDialog();
			break;
		case 3:
			this.openDialogs.RemoveAt(count - 1);
			this.uigameInBuy_0.CloseDialog();
			// The pause screen resumes only when the in-game buy dialog was the last one open.
			if (this.openDialogs.Count == 0)
			{
				SingletonUnity<GameInUIManager>.Instance.ReturnPause();
			}
			break;
		case 4:
			this.openDialogs.RemoveAt(count - 1);
			this.uioptions_0.CloseDialog();
			break;
		case 5:
			this.openDialogs.RemoveAt(count - 1);
			this.uiuseSummoner_0.CloseDialog();
			break;
		case 6:
			this.openDialogs.RemoveAt(count - 1);
			this.changeWeaponDialog_0.CloseDialog();
			break;
		case 7:
			this.openDialogs.RemoveAt(count - 1);
			this.uiplayerLevelUp_0.CloseDialog();
			break;
		case 8:
			this.openDialogs.RemoveAt(count - 1);
			this.importTipsDialog_0.CloseDialog();
			break;
		case 9:
			this.openDialogs.RemoveAt(count - 1);
			this.fiveStarDialog.CloseDialog();
			break;
		case 10:
			this.openDialogs.RemoveAt(count - 1);
			this.upgradeTipsDialog.CloseDialog();
			break;
		case 11:
			break;
		case 12:
			this.openDialogs.RemoveAt(count - 1);
			this.uimissionTips_0.CloseDialog();
			break;
		case 13:
			this.openDialogs.RemoveAt(count - 1);
			this.uiorganTipsDialog_0.CloseDialog();
			break;
		default:
			// Ids 15 and 16 are closed here; any other unlisted id is only popped.
			switch (topDialog)
			{
			case 15:
				this.openDialogs.RemoveAt(count - 1);
				this.videoWaitDialog.CloseDialog();
				break;
			case 16:
				this.openDialogs.RemoveAt(count - 1);
				this.videoRewardDialog.CloseDialog();
				break;
			default:
				this.openDialogs.RemoveAt(count - 1);
				break;
			}
			break;
		}
		if (this.openDialogs.Count == 0)
		{
			// Hidden first, so that below only the main menu state turns it back on.
			this.SetEnableOptions(false);
			if (SingletonUnity<MenuUIManager>.IsCreated)
			{
				SingletonUnity<MenuUIManager>.Instance.SetBackButtonEnable(true);
				MenuUIManager.UIState uiState = SingletonUnity<MenuUIManager>.Instance.CurrentUIState;
				if (uiState == MenuUIManager.UIState.ShowMissionState || uiState == MenuUIManager.UIState.ShowWeaponState)
				{
					if (SingletonUnity<UITopMenu>.Instance.NoDialogOpen)
					{
						SingletonDontDestoryUnity<GameManger>.Instance.showFeatureView(0);
					}
				}
				else if (uiState == MenuUIManager.UIState.MainMenuState)
				{
					this.SetEnableOptions(true);
				}
			}
			if (SingletonUnity<GameInUIManager>.IsCreated && SingletonUnity<GameInUIManager>.Instance.CurrentState == GameInUIManager.State.GamePauseState)
			{
				SingletonDontDestoryUnity<GameManger>.Instance.showFeatureView(1);
			}
		}
	}
	public void ClickBackButton()
	{
		// A lockLevel of 2 or more blocks going back.
		if (SingletonUnity<MenuUIManager>.IsCreated && this.lockLevel < 2)
		{
			SingletonUnity<MenuUIManager>.Instance.BackPreState();
		}
		// Checked separately from the menu manager, so when both exist both step back.
		if (SingletonUnity<GameInUIManager>.IsCreated && this.lockLevel < 2)
		{
			SingletonUnity<GameInUIManager>.Instance.BackState(true);
		}
	}
	/// <summary>
	/// Syncs the shown values with stored data so UpdateCoins and ShowPlayerEnery start with
	/// nothing to animate. It also builds the energy slider from MaxEnergy and current energy.
	/// </summary>
	private void InitInfo()
	{
		this.ShowConisOne();
		this.ShowConisTwo();
		this.ShowPlayerLevel();
		this.energySlider_0.CreateSlider(PlayerDataManager.MaxEnergy, PlayerDataManager.GetPlayerEnergy());
		this.shownEnergy = PlayerDataManager.GetPlayerEnergy();
		this.infoInitialized = true;
	}
	/// <summary>
	/// Re-syncs on show only after InitInfo has already run once, which Start does.
	/// </summary>
	public void SetTopShow(bool show)
	{
		NGUITools.SetActive(base.gameObject, show);
		if (show && this.infoInitialized)
		{
			this.InitInfo();
		}
	}
	/// <summary>
	/// The toast object is created once and reused. It is reactivated on every call and initialized
	/// only if it carries a ToastAchievementDialog.
	/// </summary>
	public void Toast(AchievementData achievement, float duration)
	{
		if (this.achievementToast == null)
		{
			this.achievementToast = (UnityEngine.Object.Instantiate(Resources.Load("ToastAchievementDialog")) as GameObject);
			this.achievementToast.transform.parent = UIRoot.list[0].transform;
			this.achievementToast.transform.localScale = Vector3.one;
		}
		this.achievementToast.SetActiveRecursively(true);
		ToastAchievementDialog component = this.achievementToast.GetComponent<ToastAchievementDialog>();
		if (component != null)
		{
			component.Init(achievement, duration);
		}
	}
	private void Start()
	{
		this.InitInfo();
	}
	/// <summary>
	/// Each frame, PlayerDataManager updates energy, the slider is redrawn if energy changed, and
	/// the coin animation advances.
	/// </summary>
	private void Update()
	{
		PlayerDataManager.UpdatePlayerEnergy();
		this.ShowPlayerEnery();
		this.UpdateCoins();
	}
}
