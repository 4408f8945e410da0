/*
 * Scripted play sessions run from a fresh launch, which the StartedGame base constructor sets up.
 * They press UI handlers by name through UICamera.Click, tap and drag through EngineHost, then
 * check screen text, level names and manager states. Enter skips the truck and rifle tutorials by
 * setting their helper flags, then starts a mission directly. Shots aim at the first living,
 * active animal through the base Shoot. Most tests end by asserting that EngineHost logged no
 * errors.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// From the start's scene table on a fresh save: the tutorial, a wave mission and a motion (truck) mission; and
/// the truck-row check.
/// </summary>
[Collection("PlayerPrefs")]
public class ModeTests : StartedGame
{
    /// <summary>
    /// Fails the test if no button answers this handler, then steps one frame so the click's
    /// effects reach the next assertion.
    /// </summary>
    static void Click(string handler)
    {
        Assert.True(UICamera.Click(handler), "no button for " + handler);
        EngineHost.Step();
    }

    /// <summary>
    /// Press and release fall on separate frames, so the game sees a down frame followed by an up
    /// frame.
    /// </summary>
    static void Tap()
    {
        EngineHost.MousePress(0);
        EngineHost.Step();
        EngineHost.MouseRelease(0);
        EngineHost.Step();
    }

    /// <summary>
    /// Read on every use, so it follows the current level after a scene change.
    /// </summary>
    static LevelManager Level => GameManger.Instance.LevelManager;

    /// <summary>Drags the view onto the first living animal, then shoots.</summary>
    static void Shoot() => Shoot(ListedUnity<Animal>.List.Find(a => a.IsAlive && a.gameObject.active), 1.5f);

    [Fact]
    public void TutorialTruckTrialThenRifleAndScopeEachStepByATap()
    {
        // The truck trial: the menu's dialog, Play straight into the first story mission, the target shown.
        Assert.Contains("upgrading trial", UIRoot.ScreenText());
        Click("UIMainMenu.ClickPlayButton");
        EngineHost.Run(4f);
        Assert.Equal("A_Level_1", Level.LevelData.LevelName);
        Assert.Contains("This is your target", UIRoot.ScreenText());
        EngineHost.Run(1.5f);
        Tap();
        Assert.DoesNotContain("This is your target", UIRoot.ScreenText());
        Click("GameInPreviewControl.ClickStart");
        EngineHost.Run(2.5f);
        Assert.Contains("Move your finger", UIRoot.ScreenText());
        // While the tutorial asks for a drag, the shot button does not take the click.
        Assert.False(UICamera.Click("GameInUIControl.ClickShotButton"));
        EngineHost.MouseMove(400, 300);
        // A 60-pixel drag from the screen point set just above moves the view, and the tutorial
        // then moves on to its aim step.
        EngineHost.Drag(60, 0);
        Assert.Contains("Aim and shot", UIRoot.ScreenText());
        // Up to five shots, stopping as soon as the level leaves Playing, so no shot is fired on
        // the end screen.
        for (int shot = 0; shot < 5 && Level.CurrentLeveState == LevelManager.LevelState.Playing; shot++) Shoot();
        EngineHost.Run(4f);
        Assert.Equal(GameInUIManager.State.GameOverState, GameInUIManager.Instance.CurrentState);
        Assert.Contains("completed the upgrading trial", UIRoot.ScreenText());
        Tap();
        Assert.DoesNotContain("completed the upgrading trial", UIRoot.ScreenText());
        Click("GameEndControl.ClickContinueButton");
        EngineHost.Run(6f);
        Assert.Equal(MenuUIManager.UIState.ShowMissionState, MenuUIManager.Instance.CurrentUIState);
        // Finishing the trial left the truck helper flag set.
        Assert.True(PlayerDataManager.GetGameHelper(GameHelperManager.HelpState.TRUCK_STATE));
        Assert.Empty(EngineHost.Errors);

        // The trial ends after a second story mission (GameEndControl); from here the rifle and its scope.
        PlayerDataManager.SetGameHelper(GameHelperManager.HelpState.TRUCK_STATE);
        // Selects mission A on the mission screen before its Play button starts the next story
        // mission.
        Click("UIShowMissionInfo.ClickSelectMissionA");
        Click("UIShowMissionInfo.ClickPlayButton");
        EngineHost.Run(4f);
        Tap();
        EngineHost.Run(1f);
        Assert.Equal("A_Level_2", Level.LevelData.LevelName);
        Assert.Contains("bring up your sight", UIRoot.ScreenText());
        // Until the sight is raised, the shot button does not take the click.
        Assert.False(UICamera.Click("GameInUIControl.ClickShotButton"));
        Click("GameInUIControl.ClickSightButton");
        EngineHost.Run(1f);
        Assert.Contains("Aim and shot", UIRoot.ScreenText());
        // Shoots until the level counts a hit, five tries at most; the text then shows one of two
        // head shots.
        for (int shot = 0; shot < 5 && Level.HitCount == 0; shot++) Shoot();
        Assert.Contains("Head[-] shot (1/2)", UIRoot.ScreenText());
    }

    /// <summary>Tutorials of the truck and rifle done; the mission started by GameManger.SetLevel, as the mission screen's Play does, then
    /// the preview ended by a drag.</summary>
    static void Enter(string region, LevelData.MissionMode mode, int index)
    {
        // Both helper flags are set first, so the truck and rifle tutorials do not run in the
        // mission.
        PlayerDataManager.SetGameHelper(GameHelperManager.HelpState.TRUCK_STATE);
        PlayerDataManager.SetGameHelper(GameHelperManager.HelpState.SHOT_STATE);
        // Picks the index-th level of the region's list for this mode, so index 0 is the first
        // mission.
        GameManger.Instance.SetLevel(DataManager.GetLevelDataList(region, mode)[index]);
        EngineHost.Run(4f);
        Assert.Equal(GameInUIManager.State.GamePreViewState, GameInUIManager.Instance.CurrentState);
        // A zero-length drag is enough to end the preview.
        EngineHost.Drag(0, 0);
    }

    [Fact]
    public void TutorialThermalGogglesOnTheFifthAdvancedStoryMission()
    {
        // Four calls come before entering index 4, the fifth mission of the list.
        for (int i = 0; i < 4; i++) PlayerDataManager.AddRegionLevelName("AdvancedLevelMode");
        Enter("Advanced", LevelData.MissionMode.LevelMode, 4);
        EngineHost.Run(3f);
        Assert.Equal("B_Level_5", Level.LevelData.LevelName);
        Assert.Contains("Put it on and get a", UIRoot.ScreenText());
        Assert.Contains("Kill 5 Deer with a [65ea37]Lung", UIRoot.ScreenText());
        // The goggles step comes first, so the sight button does not take the click yet.
        Assert.False(UICamera.Click("GameInUIControl.ClickSightButton"));
        Tap();
        Assert.Contains("Tap to active thermal vision", UIRoot.ScreenText());
        Click("GameInUIControl.InfraredOnClick");
        EngineHost.Run(1.5f);
        Assert.Equal(InfraredManager.ViewMode.Infrared, ViewManager.Instance.ViewMode);
        Click("GameInUIControl.ClickSightButton");
        EngineHost.Run(1.5f);
        Assert.Contains("Aim at the [65ea37]Lung", UIRoot.ScreenText());
        Shoot();
        Assert.DoesNotContain("Aim at the", UIRoot.ScreenText());
        // Two minutes pass with no more kills, so the mission is lost and the organ hint opens
        // first.
        EngineHost.Run(120f);
        Click("UIOrganTipsDialog.ClickCloseDialog"); // a tutorial mission lost: the organ hint first
        EngineHost.Run(1f);
        Assert.Contains("you can keep this [65ea37]TVG", UIRoot.ScreenText());
        // After the loss, the thermal helper flag stays unset.
        Assert.False(PlayerDataManager.GetGameHelper(GameHelperManager.HelpState.THERMAL_STATE));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void WaveMissionSendsItsEaglesUntilTheTimeRunsOut()
    {
        Enter("Desert", LevelData.MissionMode.SpecialMode, 0);
        EngineHost.Run(2f);
        Assert.Equal(LevelData.GameMode.Wave_Mode, Level.LevelData.gameMode);
        // The first eagle appears above a height of 1.
        Assert.True(ListedUnity<Animal>.List.Find(a => a.IsAlive && a.gameObject.active).transform.position.y > 1f);
        Shoot();
        Assert.Contains("Kill 5 Eagles (1/5)", UIRoot.ScreenText());
        EngineHost.Run(20f);
        // After 20 seconds living eagles still remain.
        Assert.True(ListedUnity<Animal>.List.Exists(a => a.IsAlive && a.gameObject.active));
        EngineHost.Run(110f);
        // About 132 seconds after the start the time has run out and the level is lost.
        Assert.Equal(LevelManager.LevelState.Lost, Level.CurrentLeveState);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>On a layout whose region has no InState node the wave mission sends nothing and runs on.</summary>
    [Fact]
    public void WaveMissionWithoutAnInStateNodeRunsOn()
    {
        // Turns every InState node in the asset that Resources.Load returns into a NearState node
        // before Enter starts the mission.
        foreach (Node node in ((GameObject)Resources.Load("Desert_layout")).GetComponentsInChildren<Node>(true))
            if (node.levelState == Node.LevelState.InState) node.levelState = Node.LevelState.NearState;
        Enter("Desert", LevelData.MissionMode.SpecialMode, 0);
        EngineHost.Run(12f);
        // The mission is still Playing after 12 seconds with no errors logged.
        Assert.Equal(LevelManager.LevelState.Playing, Level.CurrentLeveState);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>The truck passes the layout's triggers: the eagle left on its node takes off at its tip, the second
    /// wave of two comes at "TrigerNew", and the four kills win.</summary>
    [Fact]
    public void MotionWaveMissionsTriggersLetTheEaglesTakeOffAndBringTheSecondWave()
    {
        Enter("Desert", LevelData.MissionMode.SpecialMode, 1);
        EngineHost.Run(2f);
        Shoot();
        Assert.Contains("Kill 4 Eagles (1/4)", UIRoot.ScreenText());
        Animal eagle = ListedUnity<Animal>.List.Find(a => a.IsAlive && a.gameObject.active);
        // The truck's front z minus the trigger's near z: 0 when the front just reaches the
        // trigger, and 0.005 when it is half a hundredth past.
        Func<string, float> passed = trigger => GameObject.Find("Truck").collider.bounds.max.z - GameObject.Find(trigger).collider.bounds.min.z;
        while (!eagle.IsFleeing && Time.time < 120f) EngineHost.Step();
        // The eagle began to flee within 0.01 of the truck's front reaching node_5Tip.
        Assert.InRange(passed("node_5Tip"), 0f, 0.01f);
        // Up to three shots, stopping once that eagle is dead.
        for (int shot = 0; shot < 3 && eagle.IsAlive; shot++) Shoot();
        Assert.Contains("Kill 4 Eagles (2/4)", UIRoot.ScreenText());
        while (!ListedUnity<Animal>.List.Exists(a => a.IsAlive && a.RegionIndex == 1) && Time.time < 120f) EngineHost.Step();
        // The first region-1 animal appeared as the truck's front reached TrigerNew.
        Assert.InRange(passed("TrigerNew"), 0f, 0.01f);
        EngineHost.Run(1f);
        // One second later, exactly two living, active animals belong to region 1.
        Assert.Equal(2, ListedUnity<Animal>.List.FindAll(a => a.IsAlive && a.gameObject.active && a.RegionIndex == 1).Count);
        // FindLast aims at the last living, active animal in the list rather than the first.
        Shoot(ListedUnity<Animal>.List.FindLast(a => a.IsAlive && a.gameObject.active), 1.5f);
        Assert.Contains("Kill 4 Eagles (3/4)", UIRoot.ScreenText());
        // Up to three more shots, stopping when no living, active animal is left.
        for (int shot = 0; shot < 3 && ListedUnity<Animal>.List.Exists(a => a.IsAlive && a.gameObject.active); shot++) Shoot();
        EngineHost.Run(6f);
        Assert.Equal(LevelManager.LevelState.Won, Level.CurrentLeveState);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>Also the truck row: the jolt comes after 250 frames (frequency 0.5) with the truck's shock; the
    /// gun's row (no frequency, no shock) would give a still camera.</summary>
    [Fact]
    public void MotionMissionDrivesTheTruckAlongThePathJoltingByTheTruckRow()
    {
        Enter("Desert", LevelData.MissionMode.SpecialMode, 1);
        Assert.Equal(LevelData.GameMode.Motion_Wave_Mode, Level.LevelData.gameMode);
        Transform camera = PlayerCamera.Instance.transform;
        // The camera starts near z 0, at the beginning of the path.
        Assert.True(camera.position.z < 0.1f);
        int start = Time.frameCount;
        while (camera.position.y > 0.9f && Time.frameCount < start + 420) EngineHost.Step();
        // The camera's height first drops below 0.9 after 245 to 255 frames, matching the jolt of
        // the truck row.
        Assert.InRange(Time.frameCount - start, 245, 255);
        Assert.True(ListedUnity<Animal>.List.Exists(a => a.IsAlive && a.gameObject.active));
        EngineHost.Run(52f);
        // After 52 more seconds the camera is near z 1, so the truck has moved along the path.
        Assert.InRange(camera.position.z, 0.9f, 1.1f);
        EngineHost.Run(60f);
        // After another minute the camera is past z 1.95 and the level is lost.
        Assert.True(camera.position.z > 1.95f);
        Assert.Equal(LevelManager.LevelState.Lost, Level.CurrentLeveState);
        Assert.Empty(EngineHost.Errors);
    }
}
