/*
 * Tests drive the menu scene by handler name, then check saved player data, screen text and which
 * dialogs are open. The constructor runs before every fact, since xUnit makes a new instance per
 * test. It points prefs and persistent data at a new temp folder, resets the host and the
 * DataManager singleton, and marks three tutorial helpers done. It then registers and loads the
 * "Main" scene and runs it for two seconds. Click asserts that a handler was hit and steps one
 * frame, so each check sees the state after that frame. The "PlayerPrefs" collection keeps these
 * tests from running in parallel with others in that collection, which matters because they set
 * process-wide environment variables and static singletons.
 */
using System;
using System.IO;
using AdUnionPlugin;
using UnityEngine;
using Xunit;

// Missions, weapon shop, upgrades, packs and achievements through the menu scene (MenuUIRoot), with the
// tutorials done and a fresh save.
[Collection("PlayerPrefs")]
public class ShopTests
{
    public ShopTests()
    {
        // A GUID in "N" form gives each test its own folder, so no save carries over between
        // tests.
        string tmp = Path.Combine(Path.GetTempPath(), "shop-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PREFS_PATH", Path.Combine(tmp, "prefs"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(tmp, "data"));
        EngineHost.Reset();
        // This drops any DataManager kept from an earlier test;
        // BoughtPackIsNotSoldAgainAfterARestart makes the same call before reloading Main.
        Singleton<DataManager>.ClearInstance();
        // These three helper states cover the truck, shot and thermal tutorials, so the menu opens
        // past them.
        PlayerDataManager.SetGameHelper(GameHelperManager.HelpState.TRUCK_STATE);
        PlayerDataManager.SetGameHelper(GameHelperManager.HelpState.SHOT_STATE);
        PlayerDataManager.SetGameHelper(GameHelperManager.HelpState.THERMAL_STATE);
        EngineHost.RegisterScene("Main", () =>
        {
            // The managers are built only when no GameManger exists, so reloading Main later in a
            // test only instantiates another MenuUIRoot.
            if (!SingletonDontDestoryUnity<GameManger>.IsCreated)
            {
                GameObject managers = new GameObject("GameScripts");
                managers.AddComponent<GameManger>();
                Scenes.Audio();
                managers.AddComponent<AssetManager>();
                managers.AddComponent<DownLoadManager>();
            }
            UnityEngine.Object.Instantiate(Resources.Load("MenuUIRoot"));
        });
        EngineHost.LoadLevel("Main");
        // Two seconds of frames let the menu finish opening before the first click.
        EngineHost.Run(2f);
    }

    /// <summary>
    /// n goes straight to UICamera.Click; the handler name is the assert message, so a failure
    /// names the handler that was missed.
    /// </summary>
    static void Click(string handler, int n = 1)
    {
        Assert.True(UICamera.Click(handler, n), handler);
        EngineHost.Step();
    }

    /// <summary>
    /// activeInHierarchy is false when any parent is inactive, so a dialog under a hidden root
    /// counts as closed.
    /// </summary>
    static bool Open(Component dialog) => dialog.gameObject.activeInHierarchy;

    [Fact]
    public void MissionStartsWithEnergyAndGearElseOpensBuyEnergyOrTips()
    {
        Click("UIMainMenu.ClickPlayButton");
        Click("UIShowMissionInfo.ClickSelectMissionA");
        LevelData level = MenuUIManager.Instance.SelectLevelData;
        // The first selection shows the mission's energy cost on screen before any requirement is
        // changed.
        Assert.Contains(level.energyCost.ToString(), UIRoot.ScreenText());
        level.isMustSpecilaRequire = true;
        level.requireTypeOneValue = 1000;
        // Mission A is selected again after the requirement fields change, and only then is Play
        // clicked.
        Click("UIShowMissionInfo.ClickSelectMissionA");
        Click("UIShowMissionInfo.ClickPlayButton");
        Assert.True(Open(UITopMenu.Instance.uimissionTips_0));
        Assert.False(UICamera.Click("UIMissionTips.AcceptClick")); // the gear is a must
        Click("UIMissionTips.CancleClick");
        level.requireTypeOneValue = 0;
        Click("UITopMenu.ClickBackButton");
        Assert.Equal(MenuUIManager.UIState.ShowMissionState, MenuUIManager.Instance.CurrentUIState);
        // Spending the whole current balance leaves zero energy, so Play must open the buy-energy
        // dialog.
        PlayerDataManager.UsePlayerEnergy(PlayerDataManager.GetPlayerEnergy(), false);
        Click("UIShowMissionInfo.ClickPlayButton");
        Assert.True(Open(UITopMenu.Instance.uibuyEnergy_0));
        PlayerDataManager.AddConisTwo(10);
        Click("UIBuyEnergy.ClickBuyEnergy");
        // Energy is read after buying, so the expected value covers whatever amount the purchase
        // granted.
        int energy = PlayerDataManager.GetPlayerEnergy();
        Click("UIShowMissionInfo.ClickPlayButton");
        // With E energy after the purchase, starting the mission leaves E minus energyCost.
        Assert.Equal(energy - level.energyCost, PlayerDataManager.GetPlayerEnergy());
        Assert.Same(level, SingletonDontDestoryUnity<GameManger>.Instance.LevelManager.LevelData);
    }

    [Fact]
    public void TipsOfAMissionWhoseGearIsMetMeanwhileShowNoRow()
    {
        Click("UIMainMenu.ClickPlayButton");
        MenuUIManager.Instance.SelectLevelData.requireTypeOneValue = 1000;
        Click("UIShowMissionInfo.ClickSelectMissionA");
        // The requirement is cleared between selection and Play, so Play still opens the tips.
        MenuUIManager.Instance.SelectLevelData.requireTypeOneValue = 0;
        Click("UIShowMissionInfo.ClickPlayButton");
        Assert.True(Open(UITopMenu.Instance.uimissionTips_0));
        Assert.False(Open(UnityEngine.Object.FindObjectOfType<UIShowMissionInfo>().uiWidget));
    }

    [Fact]
    public void WeaponIsBoughtInItsRowsCurrencyAndAShortfallOpensTheCoinShop()
    {
        Click("UIMainSelect.ClickAchivement");
        Click("UIShopMenu.ClickWeaponClassA");
        Click("UIWeaponMenu.ClickRight");
        // 5000 at 70% is 3500, and CeilToInt rounds any fraction up.
        int cost = Mathf.CeilToInt(5000 * 0.7f);
        Assert.Contains(cost + " cash", UIRoot.ScreenText());
        Click("UIWeaponMenu.ClickBuy");
        Assert.True(Open(UITopMenu.Instance.uibuyCoins_0));
        Assert.Contains("ENOUGH", UITopMenu.Instance.uibuyCoins_0.NumLable[0].text);
        // State 0 means the short purchase did not add the weapon.
        Assert.Equal(0, PlayerDataManager.GetWeaponState("rifle_auto"));
        Click("UITopMenu.ClickBackButton");
        PlayerDataManager.AddCoinsOne(5000);
        Click("UIWeaponMenu.ClickBuy");
        Assert.Equal(1, PlayerDataManager.GetWeaponState("rifle_auto"));
        // 5000 cash was added and 6000 minus 3500 = 2500 remains, so the save began with 1000
        // cash.
        Assert.Equal(6000 - cost, PlayerDataManager.GetCurrentCoinsOne());
        Click("UITopMenu.ClickBackButton");
        Click("UIShopMenu.ClickWeaponClassD");
        PlayerDataManager.AddConisTwo(90);
        Click("UIWeaponMenu.ClickBuy");
        Assert.Equal(1, PlayerDataManager.GetWeaponState("rocket_1"));
        // 90 diamonds were added and 10 remain, while cash is unchanged, so the rocket is paid
        // only in the second currency.
        Assert.Equal(10, PlayerDataManager.GetCurrentCoinsTwo());
        Assert.Equal(6000 - cost, PlayerDataManager.GetCurrentCoinsOne());
    }

    [Fact]
    public void EmptyWeaponClassShowsNoWeaponAndItsButtonsDoNothing()
    {
        Click("UIMainSelect.ClickAchivement");
        Click("UIShopMenu.ClickWeaponClassA");
        Click("UITopMenu.ClickBackButton");
        Click("UIShopMenu.ClickWeaponClassE");
        Click("UIWeaponMenu.ClickBuy");
        Click("UIWeaponMenu.ClickEquip");
        Assert.DoesNotContain("Bolt Rifle", UIRoot.ScreenText());
        Assert.Null(MenuUIManager.Instance.WeaponObject);
        // Errors stays empty, so Buy and Equip with no weapon on show log nothing.
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void EquippedWeaponIsTheOnePlayerBuilds()
    {
        Click("UIMainSelect.ClickAchivement");
        Click("UIShopMenu.ClickWeaponClassA");
        // The menu camera's OutLine puts the weapon on show in the rim shader.
        Assert.Equal("Custom/LightShader1", MenuUIManager.Instance.WeaponObject.GetComponent<Renderer>().sharedMaterial.shader.name);
        // ClickRight shows rifle_auto, which is not yet owned, so Equip leaves rifle_bolt in use.
        Click("UIWeaponMenu.ClickRight");
        Click("UIWeaponMenu.ClickEquip");
        Assert.Equal("rifle_bolt", PlayerDataManager.GetCurrentUseWeapon());
        // State 1 is the same "bought" value the buy test reads back.
        PlayerDataManager.SaveWeaponState("rifle_auto", 1L);
        Click("UIWeaponMenu.ClickEquip");
        Assert.Contains("EQUIPPED", UIRoot.ScreenText());
        // Player.Awake builds the weapon in use from its table row's asset.
        Assert.Equal("rifle_auto", DataManager.GetWeaponTableData(PlayerDataManager.GetCurrentUseWeapon()).CurrentData.weaponName);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>The first mission asks for more damage: its tips' gun button opens the upgrade menu.</summary>
    static void OpenUpgradeMenu()
    {
        Click("UIMainMenu.ClickPlayButton");
        // The high requirement is set before selection, so Play opens the mission tips and their
        // gun button.
        MenuUIManager.Instance.SelectLevelData.requireTypeOneValue = 1000;
        Click("UIShowMissionInfo.ClickSelectMissionA");
        Click("UIShowMissionInfo.ClickPlayButton");
        Click("UIMissionTips.ClickGunButton");
    }

    [Fact]
    public void UpgradeIsPaidRunsOnTheTimerAndSpeedUpChangesTheStats()
    {
        OpenUpgradeMenu();
        Assert.Contains("DamageUpgrade 0/2", UIRoot.ScreenText());
        Click("UIWeaponUpgradeMenu.ClickUpgrade");
        // 1000 starting cash minus a 500 upgrade price leaves 500.
        Assert.Equal(500, PlayerDataManager.GetCurrentCoinsOne());
        Assert.Contains("UPGRADING", UIRoot.ScreenText());
        // Damage stays at 100 while the timer runs.
        Assert.Equal(100f, DataManager.GetWeaponTableData("rifle_bolt").CurrentData.damage);
        Click("UIWeaponUpgradeMenu.ClickUpgrade");
        // A second Upgrade click during the timer opens the speed-up dialog instead of paying
        // again.
        Assert.True(Open(UITopMenu.Instance.importTipsDialog_0));
        Click("ImportTipsDialog.ClickYes");
        // The price is whole minutes rounded up: if UPGRADE_SECONDS were 300, (300+59)/60 = 5
        // diamonds, leaving 5 of 10.
        Assert.Equal(10 - (UIWeaponUpgradeMenu.UPGRADE_SECONDS + 59) / 60, PlayerDataManager.GetCurrentCoinsTwo());
        Assert.Contains("DamageUpgrade 1/2", UIRoot.ScreenText());
        // With the level now at 1/2, damage goes from 100 to 120.
        Assert.Equal(120f, DataManager.GetWeaponTableData("rifle_bolt").CurrentData.damage);
    }

    [Fact]
    public void TimerEndingUnderTheSpeedUpTipsFinishesTheUpgradeFree()
    {
        OpenUpgradeMenu();
        Click("UIWeaponUpgradeMenu.ClickUpgrade");
        // The whole diamond balance is spent, so any paid speed-up would fall short and open the
        // coin shop.
        PlayerDataManager.UseCoinsTwo(10);
        ImportUpdateManager.UpdateWeaponInfo info;
        Singleton<ImportUpdateManager>.Instance.isHaveWait("rifle_bolt", 0, out info);
        // The wait entry's dateTime is moved a second into the past, so the timer has ended when
        // the speed-up tips are asked for.
        info.dateTime = DateTime.UtcNow.AddSeconds(-1);
        Click("UIWeaponUpgradeMenu.ClickUpgrade");
        EngineHost.Step();
        Assert.False(Open(UITopMenu.Instance.uibuyCoins_0));
        // With no coin shop and no dialog open, the upgrade finished without charging.
        Assert.True(UITopMenu.Instance.NoDialogOpen);
        Assert.Contains("DamageUpgrade 1/2", UIRoot.ScreenText());
    }

    [Fact]
    public void SpeedUpByVideoFinishesTheUpgradeOnlyOnceWatched()
    {
        OpenUpgradeMenu();
        Click("UIWeaponUpgradeMenu.ClickUpgrade");
        Click("UIWeaponUpgradeMenu.ClickUpgrade");
        Click("ImportTipsDialog.ClickAds");
        // Right after the video starts, the upgrade is still running.
        Assert.Contains("UPGRADING", UIRoot.ScreenText());
        Assert.True(AdVedioCallBack.Instance.Watched());
        EngineHost.Step();
        Assert.Contains("DamageUpgrade 1/2", UIRoot.ScreenText());
        // Diamonds stay at 10, so the video route costs nothing.
        Assert.Equal(10, PlayerDataManager.GetCurrentCoinsTwo());
    }

    [Fact]
    public void WeeksOfferWeaponIsSoldAtItsDiscountAndAShortfallOpensTheCoinShop()
    {
        Click("UIMainMenu.ClickOpenSpecialOfferWeapon");
        // The quoted "3500 cash" matches the 70% price in the weapon test.
        Assert.Contains("\"3500 cash\"", UIRoot.ScreenText());
        Click("UISpecialOfferMenu.ClickBuy");
        Assert.True(Open(UITopMenu.Instance.uibuyCoins_0));
        Click("UITopMenu.ClickBackButton");
        PlayerDataManager.AddCoinsOne(2500);
        Click("UISpecialOfferMenu.ClickBuy");
        Assert.Equal(1, PlayerDataManager.GetWeaponState("rifle_auto"));
        // 1000 starting cash plus 2500 is exactly 3500, so the balance ends at 0.
        Assert.Equal(0, PlayerDataManager.GetCurrentCoinsOne());
    }

    [Fact]
    public void OfferIconCountsDownToTheNewbiePackThenSaysSpecialOffer()
    {
        // "71:59:" means just under 72 hours remain on a fresh start.
        Assert.Contains("\"71:59:", UIRoot.ScreenText());
        // FirstStartTime is saved as ticks; setting it four days back puts it past 72 hours, and
        // the label changes once Main reloads.
        PlayerPrefs.SetString("FirstStartTime", DateTime.UtcNow.AddDays(-4).Ticks.ToString());
        EngineHost.LoadLevel("Main");
        EngineHost.Run(2f);
        Assert.Contains("\"Special Offer\"", UIRoot.ScreenText());
    }

    [Fact]
    public void BoughtPackIsNotSoldAgainAfterARestart()
    {
        PlayerDataManager.AddConisTwo(110);
        Click("UIMainMenu.ClickOpenSpecialOfferWeapon");
        // n = 2 picks the second pack item.
        Click("ItemClick.ClickShow", 2);
        Click("UISpecialOfferMenu.ClickBuy");
        // Clearing DataManager and reloading Main makes the purchase survive only through the
        // saved prefs.
        Singleton<DataManager>.ClearInstance();
        EngineHost.LoadLevel("Main");
        EngineHost.Run(2f);
        PlayerDataManager.AddConisTwo(120);
        Click("UIMainMenu.ClickOpenSpecialOfferWeapon");
        Click("ItemClick.ClickShow", 2);
        Assert.Contains("\"View\"", UIRoot.ScreenText());
        Click("UISpecialOfferMenu.ClickBuy");
        // The 120 diamonds are untouched, so the bought pack is not charged a second time.
        Assert.Equal(120, PlayerDataManager.GetCurrentCoinsTwo());
    }

    [Fact]
    public void DiamondPackIsPaidAndItsContentsGranted()
    {
        Click("UIMainMenu.ClickOpenSpecialOfferWeapon");
        Click("ItemClick.ClickShow");
        Assert.Equal(MenuUIManager.UIState.SpecilaPackageInfoState, MenuUIManager.Instance.CurrentUIState);
        // The first pack lists three content rows.
        Assert.Equal(3, UnityEngine.Object.FindObjectsOfType(typeof(PackageInfoItem)).Length);
        int drinks = PlayerDataManager.GetCurrentDrink();
        Click("UIPackageInfo.ClickBuy");
        Assert.True(Open(UITopMenu.Instance.uibuyCoins_0));
        // The short purchase grants nothing.
        Assert.Equal(drinks, PlayerDataManager.GetCurrentDrink());
        Click("UITopMenu.ClickBackButton");
        PlayerDataManager.AddConisTwo(30);
        Click("UIPackageInfo.ClickBuy");
        // Assuming the same 10-diamond start as elsewhere, 10 + 30 − 30 = 10, so the pack costs
        // 30.
        Assert.Equal(10, PlayerDataManager.GetCurrentCoinsTwo());
        Assert.Equal(drinks + 2, PlayerDataManager.GetCurrentDrink());
        Assert.Equal(1, PlayerDataManager.GetSummoner());
        Assert.Contains("\"OK\"", UIRoot.ScreenText());
        Click("UIBuyPackageOk.ClickView");
        // ClickView removes the UIBuyPackageOk object, not just hides it.
        Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(UIBuyPackageOk)));
    }

    [Fact]
    public void DoneAchievementIsClaimedOnce()
    {
        // Recording one summoner use fills "Second Chance" to 1/1.
        Singleton<AchievementManager>.Instance.AddAchievementSummoner();
        Click("UIMainMenu.ClickAchievement");
        Assert.Contains("Second Chance  1/1", UIRoot.ScreenText());
        Click("UIAchievementMenu.ClickClaim");
        Click("UIAchievementMenu.ClickClaim");
        // 10 starting diamonds plus a single reward of 2 gives 12, so the second claim paid
        // nothing.
        Assert.Equal(12, PlayerDataManager.GetCurrentCoinsTwo());
        Assert.Equal(0, Singleton<AchievementManager>.Instance.GetAchievementState());
        Assert.Contains("CLAIMED", UIRoot.ScreenText());
    }
}
