/*
 * Drives the main menu as a player would, with clicks and key presses, and checks player data,
 * screen text and the calls recorded on the Android activity and the ad plugin. Boot starts the
 * game, usually on a fresh save, and returns the menu manager once a scene holding the persistent
 * managers and the menu UI has run for six seconds. Click and Key each advance one frame after the
 * input, so a handler's effects can be asserted right away. EngineHost and AndroidJavaObject keep
 * static state that tests change, so Dispose puts DebugBuild and Offline back after each test.
 */
using System;
using System.IO;
using System.Linq;
using AdUnionPlugin;
using UnityEngine;
using Xunit;

// The main menu's screens and dialogs, through the menu scene (MenuUIRoot) and the persistent managers.
[Collection("engine")]
public class MenuTests : IDisposable
{
    /// <summary>
    /// The shared activity object, whose recorded Calls, Purchases and Notifications the tests
    /// inspect.
    /// </summary>
    static AndroidJavaObject Activity => AndroidJavaObject.Activity;

    // A start of the game with a fresh save; release: as a release player, with the Android activity.
    static MenuUIManager Boot(bool release = false, bool keepSave = false)
    {
        // A unique temp folder per boot gives each test an empty save. With keepSave the previous
        // path stays, so the new boot reads what the earlier one wrote.
        if (!keepSave) Environment.SetEnvironmentVariable("UNITY_PREFS_PATH", Path.Combine(Path.GetTempPath(), "menu-tests-" + Guid.NewGuid().ToString("N")));
        EngineHost.DebugBuild = !release;
        // This static flag would otherwise carry over from an earlier boot in the same process.
        UIMainMenu.sevenDayChecked = false;
        EngineHost.Reset();
        // Cleared so that checks such as Contains("MoreGame") only see requests made by this test.
        Adunion4Unity.Instance.Requests.Clear();
        if (!keepSave) PlayerDataManager.SetGameHelper(GameHelperManager.HelpState.TRUCK_STATE); // a player past the truck tutorial
        EngineHost.RegisterScene("Main", () =>
        {
            // The managers are built only while no GameManger exists yet, so a second boot in one
            // test does not make duplicates.
            if (!SingletonDontDestoryUnity<GameManger>.IsCreated)
            {
                GameObject managers = new GameObject("GameManger");
                // The components are added while the object is inactive and are woken together by
                // the activation below, so each one starts with the others already attached.
                managers.active = false;
                managers.AddComponent<GameManger>();
                Scenes.Audio();
                managers.AddComponent<AssetManager>();
                managers.AddComponent<DownLoadManager>();
                managers.active = true;
            }
            UnityEngine.Object.Instantiate(Resources.Load("MenuUIRoot"));
        });
        EngineHost.LoadLevel("Main");
        EngineHost.Run(6f); // a release player waits out the activity's 5 s splash
        return MenuUIManager.Instance;
    }

    public void Dispose()
    {
        // Release boots and the offline test change these static values; they are put back here so
        // later tests in the collection start from the defaults.
        EngineHost.DebugBuild = true;
        AndroidJavaObject.Offline = false;
    }

    static void Click(string handler)
    {
        // UICamera.Click returns false when no live handler has that name. Tests rely on this to
        // show that a dialog has closed or a button is unavailable. The handler name is the
        // failure message.
        Assert.True(UICamera.Click(handler), handler);
        EngineHost.Step();
    }

    static void Key(KeyCode key)
    {
        EngineHost.KeyDown(key);
        EngineHost.Step();
    }

    [Fact]
    public void StartShowsMainMenuWithTopBar()
    {
        MenuUIManager menu = Boot();
        Assert.Equal(MenuUIManager.UIState.MainMenuState, menu.CurrentUIState);
        // The top bar's first label shows the current coin count.
        Assert.Equal(PlayerDataManager.GetCurrentCoinsOne().ToString(), UITopMenu.Instance.uilabel_0.text);
    }

    [Fact]
    public void OptionsAreKeptInTheSave()
    {
        Boot();
        Click("UITopMenu.ClickOptions");
        // Each option is toggled once. After the reload, music and sound read off and both
        // notifications read on, which shows that every setting flipped and was saved.
        foreach (string m in new[] { "ClickMusic", "ClickSound", "ClickNotify", "ClickNotify2" }) Click("UIOptions." + m);
        Click("UITopMenu.ClickBackButton");
        Boot(keepSave: true);
        Click("UITopMenu.ClickOptions");
        Assert.False(PlayerDataManager.ReadMusic() || PlayerDataManager.ReadSound());
        Assert.True(PlayerDataManager.ReadNotification(0) && PlayerDataManager.ReadNotification(1));
        Assert.Matches(@"OFF\W+Options_OFF\W+OFF\W+Options_ON\W+ON\W+Options_ON\W+ON", UIRoot.ScreenText());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SevenDayBonusIsClaimedOnceAndNeedsTheServer()
    {
        // A release boot opens the seven-day bonus dialog on its own. Two OK clicks together add
        // 800 coins. Opening it again from the main menu and pressing OK closes it and pays
        // nothing more.
        Boot(release: true);
        int cash = PlayerDataManager.GetCurrentCoinsOne();
        Click("UISevenDayBouns.ClickOK");
        Click("UISevenDayBouns.ClickOK");
        Assert.Equal(cash + 800, PlayerDataManager.GetCurrentCoinsOne());
        Click("UIMainMenu.ClickBouns");
        Click("UISevenDayBouns.ClickOK");
        Assert.False(UICamera.Click("UISevenDayBouns.ClickOK"));
        Assert.Equal(cash + 800, PlayerDataManager.GetCurrentCoinsOne());
        // With the activity offline, the bonus button shows a toast and no dialog, so no OK
        // handler is live.
        AndroidJavaObject.Offline = true;
        Click("UIMainMenu.ClickBouns");
        Assert.Contains("internalShowTotal", Activity.Calls); // the toast
        Assert.False(UICamera.Click("UISevenDayBouns.ClickOK"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void BuyEnergyForDiamondsOrOpenShopAtShortfall()
    {
        Boot();
        Click("UITopMenu.ClickBuyEnergy");
        // Energy starts full, so there is no buy button yet. Using 2 energy makes one available.
        Assert.False(UICamera.Click("UIBuyEnergy.ClickBuyEnergy")); // the pass is full
        Click("UIBuyEnergy.ClickCancel");
        PlayerDataManager.UsePlayerEnergy(2, false);
        Click("UITopMenu.ClickBuyEnergy");
        Click("UIBuyEnergy.ClickBuyEnergy");
        // With no diamonds, the dialog shows the shortfall text and the shop opens. Going back
        // leaves the energy dialog up.
        Assert.Contains("10 [65ea37][ENOUGH][-]", UIRoot.ScreenText());
        Click("UITopMenu.ClickBackButton");
        // Buying with the 10 diamonds added leaves 5, so the refill cost 5 and the energy is full
        // again.
        PlayerDataManager.AddConisTwo(10);
        Click("UIBuyEnergy.ClickBuyEnergy");
        Assert.Equal(5, PlayerDataManager.GetCurrentCoinsTwo());
        Assert.True(PlayerDataManager.isFullEnergy());
        Assert.False(UICamera.Click("UIBuyEnergy.ClickBuyEnergy"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void CoinShopPurchaseIsPaidOnlyOnSuccess()
    {
        Boot(release: true);
        int cash = PlayerDataManager.GetCurrentCoinsOne();
        Click("UITopMenu.ClickOpenMoney");
        // Every pack size of both currencies appears, quoted, in the shop's screen text.
        foreach (int n in PlayerDataManager.CoinsOnePackCounts.Concat(PlayerDataManager.CoinsTwoPackCounts)) Assert.Contains($"\"{n}\"", UIRoot.ScreenText());
        Click("UIBuyCoins.ClickMoneyTwo");
        // After a second the activity has been asked for purchase 1, but no coins are paid until
        // the success message arrives.
        EngineHost.Run(1f);
        Assert.Equal(new[] { 1 }, Activity.Purchases);
        Assert.Equal(cash, PlayerDataManager.GetCurrentCoinsOne());
        // Sends the platform's success callback for that product to GameManger. It adds 26000
        // coins and sets the flag read by ReadAddFree.
        GameManger.Instance.SendMessage("onPurcaseSuccess", "money_499");
        Assert.Equal(cash + 26000, PlayerDataManager.GetCurrentCoinsOne());
        Assert.True(PlayerDataManager.ReadAddFree());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void RewardedVideoPaysOnlyWhenWatched()
    {
        Boot();
        int diamonds = PlayerDataManager.GetCurrentCoinsTwo();
        Click("UITopMenu.ClickOpenDiamond");
        Click("VideoAdsMoneyControl.ClickVideoAds");
        // The ad plugin records the request with its argument.
        Assert.Contains("ShowVideoAd 18", Adunion4Unity.Instance.Requests);
        EngineHost.Run(1f);
        // One second on, with the video not yet reported as watched, the reward dialog is not
        // shown.
        Assert.False(UICamera.Click("UIVideoRewardDialog.ClickCloseDialog"));
        Assert.True(AdVedioCallBack.Instance.Watched());
        // One frame after Watched, the reward dialog is up. Closing it pays 2 diamonds.
        EngineHost.Step();
        Click("UIVideoRewardDialog.ClickCloseDialog");
        Assert.Equal(diamonds + 2, PlayerDataManager.GetCurrentCoinsTwo());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ExitDialogSchedulesNotificationsSavesAndQuits()
    {
        Boot(release: true);
        // Using 1 energy leaves the pass short of full, so the full-pass notification has
        // something to wait for.
        PlayerDataManager.UsePlayerEnergy(1, false);
        Key(KeyCode.Escape); // closes the seven-day bonus
        Click("UITopMenu.ClickOptions");
        Click("UIOptions.ClickNotify"); // the full-pass notification
        Click("UITopMenu.ClickBackButton");
        // Escape on the main menu opens the exit dialog. Each later Escape reopens it so that More
        // Games, No and Yes can each be tried.
        Key(KeyCode.Escape);
        Click("UICloseDialog.ClickMoreGame");
        Assert.Contains("MoreGame", Adunion4Unity.Instance.Requests);
        Key(KeyCode.Escape);
        Click("UICloseDialog.ClickNo");
        // No closed the dialog, so Yes is no longer live.
        Assert.False(UICamera.Click("UICloseDialog.ClickYes"));
        Key(KeyCode.Escape);
        Click("UICloseDialog.ClickYes");
        Assert.Equal(4, Activity.Notifications.Count); // full pass, and back in 1, 3 and 7 days
        Assert.True(EngineHost.QuitRequested);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void CreditsOpenFromTheOptionsAndClose()
    {
        Boot();
        Click("UITopMenu.ClickOptions");
        Click("UIOptions.ClickCredits");
        Click("UICreditsDialog.ClickClose");
        // The closed dialog's handler is gone.
        Assert.False(UICamera.Click("UICreditsDialog.ClickClose"));
    }

    [Fact]
    public void MissionScreenOffersTheFourMissions()
    {
        Boot();
        Click("UIMainMenu.ClickPlayButton");
        // Selects missions A to D in turn and records the mode of the level data each selection
        // leaves on the menu manager.
        LevelData.MissionMode[] modes = "ABCD".Select(m =>
        {
            Click("UIShowMissionInfo.ClickSelectMission" + m);
            return MenuUIManager.Instance.SelectLevelData.missionMode;
        }).ToArray();
        Assert.Equal(new[] { LevelData.MissionMode.LevelMode, LevelData.MissionMode.RandomMode, LevelData.MissionMode.RandomMode }, modes[..3]);
        Assert.Contains(modes[3], new[] { LevelData.MissionMode.SpecialMode, LevelData.MissionMode.ChallengeMode });
        // B and C share a mode but hold separate level data objects.
        Assert.NotSame(UIShowMissionInfo.currentSelectLevelDatas[1], UIShowMissionInfo.currentSelectLevelDatas[2]);
    }
}
