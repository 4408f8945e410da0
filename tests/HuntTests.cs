/*
 * Plays hunts from the game that StartedGame leaves running. EnterHunt marks the first
 * tutorialsDone tutorials done, records one Desert story win and walks through the menu and the
 * preview into play. Hunt zooms the scope and fires at the first living animal until the level
 * ends. Click delivers the press inside a frame's Step callback. Each test checks the level state,
 * the screen text or the menu reached, and that no errors were logged.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// From the start's scene table (example/Scenes.cs) through the menu into a level, on a fresh save.
/// </summary>
[Collection("PlayerPrefs")]
public class HuntTests : StartedGame
{
    /// <summary>Presses the button wired to the handler inside a frame, as NGUI does from UICamera's Update.</summary>
    static void Click(string handler)
    {
        bool delivered = false;
        // The press runs inside the stepped frame, and the result tells whether any button
        // matched.
        EngineHost.Step(() => delivered = UICamera.Click(handler));
        Assert.True(delivered, "no button for " + handler);
    }

    /// <summary>Past the first tutorialsDone tutorials (the truck trial won, the tips seen): the mission screen, the first mission, Go, then the preview.</summary>
    static LevelManager EnterHunt(int tutorialsDone = 3)
    {
        // Compares each HelpState's integer value with tutorialsDone, so the steps with values
        // below it are the ones marked done.
        foreach (GameHelperManager.HelpState step in Enum.GetValues(typeof(GameHelperManager.HelpState))) if ((int)step < tutorialsDone) PlayerDataManager.SetGameHelper(step);
        PlayerDataManager.SetHelpUseBattery();
        // One win makes the first offered mission A_Level_2; tests that add another win get
        // A_Level_3.
        PlayerDataManager.AddRegionLevelName("DesertLevelMode");
        Click("UIMainMenu.ClickPlayButton");
        EngineHost.Run(1f);
        Click("UIShowMissionInfo.ClickSelectMissionA");
        Click("UIShowMissionInfo.ClickPlayButton");
        EngineHost.Run(4f);
        Assert.Equal(GameInUIManager.State.GamePreViewState, GameInUIManager.Instance.CurrentState);
        EngineHost.Drag(0, 0);
        EngineHost.Run(1f);
        Assert.Equal(GameInUIManager.State.GamePlayState, GameInUIManager.Instance.CurrentState);
        return GameManger.Instance.LevelManager;
    }

    /// <summary>Zooms the scope, then shoots at the heads until the level ends.</summary>
    static void Hunt(LevelManager level)
    {
        Click("GameInUIControl.ClickSightButton");
        EngineHost.Run(1f);
        // At most five shots, and none once the level leaves Playing.
        for (int shot = 0; shot < 5 && level.CurrentLeveState == LevelManager.LevelState.Playing; shot++)
        {
            while (GameInUIManager.Instance.CurrentState == GameInUIManager.State.GameLastShowState) EngineHost.Step();
            // Waits out the last-shot replay before each shot, then shoots the first living
            // animal.
            Shoot(Target(), 1f);
        }
        // Three seconds lets the end of the level reach the game-over state.
        EngineHost.Run(3f);
    }

    /// <summary>
    /// Null when no animal is alive.
    /// </summary>
    static Animal Target() => ListedUnity<Animal>.List.Find(a => a.IsAlive);

    [Fact]
    public void FirstStoryMissionIsWonByHeadShots()
    {
        LevelManager level = EnterHunt();
        Assert.Equal("A_Level_2", level.LevelData.LevelName);
        // A_Level_2 starts with two live animals and a head-shot goal of 0/2.
        Assert.Equal(2, ListedUnity<Animal>.List.FindAll(a => a.IsAlive).Count);
        Assert.Contains("Head[-] shot (0/2)", UIRoot.ScreenText());
        Hunt(level);
        Assert.Equal(LevelManager.LevelState.Won, level.CurrentLeveState);
        Assert.Equal(2, level.HitCount);
        Assert.Equal(GameInUIManager.State.GameOverState, GameInUIManager.Instance.CurrentState);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>The sight asked for again with the gun a short way back from the scope (the button is off meanwhile):
    /// the gun turns back from where it is.</summary>
    [Fact]
    public void SightAskedForOnTheWayBackTurnsBackFromWhereTheGunIs()
    {
        EnterHunt();
        Player player = GameManger.Instance.Player;
        // The gun's distance from WeaponLocalPosition1 as a fraction of the full travel to
        // WeaponLocalPosition2. For example, 0.3 means 30 % of the travel away from position 1.
        Func<float> aimed = () => Vector3.Distance(player.Weapon.transform.localPosition, player.WeaponLocalPosition1) / Vector3.Distance(player.WeaponLocalPosition2, player.WeaponLocalPosition1);
        Click("GameInUIControl.ClickSightButton");
        EngineHost.Run(1f);
        Click("GameInUIControl.ClickSightButton");
        // The second click starts the gun back; 0.1 s later its fraction is recorded.
        EngineHost.Run(0.1f);
        float back = aimed();
        // Asks for the sight directly, as the button is off during the return.
        player.SetTouchEvent(Player.TouchEvent.Sight);
        EngineHost.Step();
        EngineHost.Step();
        // Two frames later the fraction lies between the recorded value and 1, so the gun moved on
        // from where it was and did not restart.
        Assert.InRange(aimed(), back, 1f);
        EngineHost.Run(1f);
        Assert.True(player.IsInSight);
    }

    /// <summary>A spread shot from the hip into a wall that hides the deer: no pellet reaches it.</summary>
    [Fact]
    public void SpreadShotStopsAtAWall()
    {
        EnterHunt();
        // Switches the gun to shotgun_pump stats so the shot spreads.
        GameManger.Instance.Player.Weapon.InitWeapon(DataManager.GetWeaponTableData("shotgun_pump").CurrentData);
        // A 20 × 20 wall on layer 11, 3 units ahead of the camera, covers the whole view.
        GameObject wall = new GameObject("wall") { layer = 11 };
        wall.AddComponent<BoxCollider>().size = new Vector3(20f, 20f, 0.1f);
        wall.transform.parent = PlayerCamera.Instance.transform;
        wall.transform.localPosition = new Vector3(0f, 0f, 3f);
        wall.transform.localRotation = Quaternion.identity;
        Animal deer = Target();
        Shoot(deer, 1f);
        // No shot info recorded on the deer means no pellet reached it.
        Assert.Null(deer.GetLastShotInfo(false));
    }

    /// <summary>A bought magazine upgrade is fitted in place of the gun's own magazine, a part with a part inside.</summary>
    [Fact]
    public void BoughtMagazineTakesThePlaceOfTheGunsOwn()
    {
        // The value is 1 + 8192 = 8193: owned, plus the upgrade at bit 13.
        PlayerDataManager.SaveWeaponState("rifle_bolt", 1 | 1L << 13);
        EnterHunt();
        Transform magazine = GameObject.Find("rifle_bolt(Clone)").transform.FindChild("magazineParent");
        // Exactly one transform lies under magazineParent, and it is the bought part, so the gun's
        // own magazine is gone.
        Assert.Equal("rifle_bolt_mag2(Clone)", Assert.Single(magazine.GetComponentsInChildren<Transform>(), t => t != magazine).name);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void LastStoryMissionOfARegionMovesThePlayerToTheNextRegion()
    {
        // Clearing these helps and recording a second win leads EnterHunt to A_Level_3, the last
        // Desert story mission.
        PlayerDataManager.SetHelpUseEnergy();
        PlayerDataManager.SetHelpAttackState();
        PlayerDataManager.AddRegionLevelName("DesertLevelMode");
        LevelManager level = EnterHunt();
        Assert.Equal("A_Level_3", level.LevelData.LevelName);
        Click("GameInUIControl.ClickShotButton");
        // Taps the rings every frame for up to 120 s of game time while the level is playing.
        for (float end = Time.time + 120f; level.CurrentLeveState == LevelManager.LevelState.Playing && Time.time < end; TapRings()) EngineHost.Step();
        Assert.Equal(LevelManager.LevelState.Won, level.CurrentLeveState);
        Assert.Equal(3, level.HitCount);
        EngineHost.Run(5f);
        // Winning the region's last story mission moves the player to Advanced.
        Assert.Equal("Advanced", PlayerDataManager.GetCurrentRegionName());
        Click("GameEndControl.ClickContinueButton");
        EngineHost.Run(8f);
        Assert.Equal(MenuUIManager.UIState.ShowMissionState, MenuUIManager.Instance.CurrentUIState);
        Click("UIShowMissionInfo.ClickSelectMissionA");
        Assert.Equal("B_Level_1", MenuUIManager.Instance.SelectLevelData.LevelName);
        // Every mission now offered belongs to Advanced, starting with B_Level_1.
        Assert.All(UIShowMissionInfo.currentSelectLevelDatas, m => Assert.Equal("Advanced", m.RegionName));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>The sight tutorial after the truck trial (two story wins, level 2) won without a level-up.</summary>
    [Fact]
    public void AWinWithoutLevelUpAsksForARatingAndItsOkOpensTheStore()
    {
        PlayerDataManager.AddRegionLevelName("DesertLevelMode");
        // One extra win and 120 experience lead to A_Level_3 without a level-up on winning; only
        // the first tutorial is marked done.
        PlayerDataManager.AddPlayerValue(120);
        LevelManager level = EnterHunt(1);
        Assert.Equal("A_Level_3", level.LevelData.LevelName);
        Hunt(level);
        Assert.Equal(LevelManager.LevelState.Won, level.CurrentLeveState);
        Click("UIFiveStarDialog.ClickoK");
        // OK on the rating dialog calls internalDirectToMarket on the stub activity.
        Assert.Contains("internalDirectToMarket", AndroidJavaObject.Activity.Calls);
        Assert.Empty(EngineHost.Errors);
    }

    [Theory, InlineData(false), InlineData(true)]
    public void LostByTimeOutOrWhenEveryAnimalLeaves(bool scare)
    {
        LevelManager level = EnterHunt();
        if (scare)
        {
            // Turns the view away from the herd, then fires blind up to three times, 5 s apart,
            // while an animal is still alive.
            EngineHost.MouseMove(400, 240);
            EngineHost.Drag(-300, 200);
            for (int shot = 0; shot < 3 && Target() != null; shot++)
            {
                Shoot(null, 1f);
                EngineHost.Run(5f);
            }
        }
        while (level.CurrentLeveState == LevelManager.LevelState.Playing && Time.time < 200f) EngineHost.Step();
        // Steps until the level ends or 200 s of game time pass; either way the level is lost.
        Assert.Equal(LevelManager.LevelState.Lost, level.CurrentLeveState);
        // LevelTime is left above 0 only when the animals fled; a time-out uses it all.
        Assert.True(scare == level.LevelTime > 0f, level.LevelTime + " " + Time.time + " " + level.LevelData.LevelName + " " + GameInUIManager.Instance.CurrentState);
        EngineHost.Run(3f);
        Assert.Equal(GameInUIManager.State.GameHelpOverState, GameInUIManager.Instance.CurrentState);
        Click("UIOrganTipsDialog.ClickCloseDialog");
        Assert.Equal(GameInUIManager.State.GameOverState, GameInUIManager.Instance.CurrentState);
        int energy = PlayerDataManager.GetPlayerEnergy();
        // Retry charges the level's energy cost at once and reloads A_Level_2 into its preview.
        Click("GameEndControl.ClickRetryButton");
        Assert.Equal(energy - level.LevelData.energyCost, PlayerDataManager.GetPlayerEnergy());
        EngineHost.Run(5f);
        Assert.Equal(GameInUIManager.State.GamePreViewState, GameInUIManager.Instance.CurrentState);
        Assert.Equal("A_Level_2", GameManger.Instance.LevelManager.LevelData.LevelName);
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData("ClickExitButton", MenuUIManager.UIState.MainMenuState)]
    [InlineData("ClickContinueButton", MenuUIManager.UIState.ShowMissionState)]
    [InlineData("UpgradeClickButton", MenuUIManager.UIState.ShopWeaponUpgradeState)]
    [InlineData("WeaponStore", MenuUIManager.UIState.ShopMenuState)]
    public void EndScreenPaysTheRewardAndLevelsUp(string button, MenuUIManager.UIState menu)
    {
        // The 70 experience plus this win reach level 2, so the end screen also pays the level-up
        // reward.
        PlayerDataManager.AddPlayerValue(70);
        LevelManager level = EnterHunt();
        int coins = PlayerDataManager.GetCurrentCoinsOne();
        Click("GameInUIControl.InfraredOnClick");
        EngineHost.Run(1f);
        Hunt(level);
        EngineHost.Run(5f);
        Assert.Equal(LevelManager.LevelState.Won, level.CurrentLeveState);
        string screen = UIRoot.ScreenText();
        // The coin gain minus the level-up reward is the mission reward, which the screen shows in
        // quotes.
        int reward = PlayerDataManager.GetCurrentCoinsOne() - coins - PlayerDataManager.GetPlayerLevelupReward();
        Assert.Contains("\"" + reward + "\"", screen);
        Assert.Contains(" Bonus\"", screen);
        Assert.Contains("\"30\"", screen);
        Assert.Equal(2, PlayerDataManager.GetPlayerLevel());
        // Energy is full after the win.
        Assert.True(PlayerDataManager.isFullEnergy());
        Click("GameEndControl." + button);
        // Each end button leads to its menu within 8 s.
        EngineHost.Run(8f);
        Assert.Equal(menu, MenuUIManager.Instance.CurrentUIState);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void StartReachesTheMainMenuAndPlayOpensTheTruckTrial()
    {
        Assert.Equal(MenuUIManager.UIState.MainMenuState, MenuUIManager.Instance.CurrentUIState);
        Assert.Contains("\"" + PlayerDataManager.GetCurrentCoinsOne() + "\"", UIRoot.ScreenText());
        Click("UIMainMenu.ClickPlayButton");
        // With no story wins, Play goes straight to the region's first story mission, the truck
        // trial, and its goal text.
        EngineHost.Run(4f);
        LevelData level = GameManger.Instance.LevelManager.LevelData;
        Assert.Equal(level.ScenceName, Application.loadedLevelName);
        Assert.Equal(DataManager.GetLevelDataList(level.RegionName, LevelData.MissionMode.LevelMode)[0], level);
        Assert.Contains("Kill 1 Deer", UIRoot.ScreenText());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void PauseResumeRetryAndQuitToTheMissions()
    {
        EnterHunt();
        Assert.Contains("(0/", UIRoot.ScreenText());
        Click("GameInUIControl.ClickPauseButton");
        // Pause stops time and Continue restores it.
        Assert.Equal(0f, Time.timeScale);
        Click("GameInPauseControl.ClickContineButton");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(GameInUIManager.State.GamePlayState, GameInUIManager.Instance.CurrentState);
        Click("GameInUIControl.ClickPauseButton");
        int energy = PlayerDataManager.GetPlayerEnergy();
        Click("GameInPauseControl.ClicRetry");
        // Retry from pause charges the energy cost before reloading.
        Assert.Equal(energy - GameManger.Instance.LevelManager.LevelData.energyCost, PlayerDataManager.GetPlayerEnergy());
        EngineHost.Run(4f);
        Assert.Equal(GameInUIManager.State.GamePreViewState, GameInUIManager.Instance.CurrentState);
        Assert.Equal("A_Level_2", GameManger.Instance.LevelManager.LevelData.LevelName);
        EngineHost.Drag(0, 0);
        EngineHost.Run(1f);
        Click("GameInUIControl.ClickPauseButton");
        // Exiting returns to the Main scene on the mission screen.
        Click("GameInPauseControl.GameInPauseExit");
        EngineHost.Run(8f);
        Assert.Equal("Main", Application.loadedLevelName);
        Assert.Equal(MenuUIManager.UIState.ShowMissionState, MenuUIManager.Instance.CurrentUIState);
        Assert.Empty(EngineHost.Errors);
    }
}
