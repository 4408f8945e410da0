using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 8: from the start's scene table (example/Scenes.cs) through the menu into a level, on a fresh save.
/// </summary>
[Collection("PlayerPrefs")]
public class HuntTests
{
    public HuntTests()
    {
        Environment.SetEnvironmentVariable("UNITY_PREFS_PATH", Path.Combine(Path.GetTempPath(), "hunt-tests-" + Guid.NewGuid().ToString("N")));
        EngineHost.Reset();
        Singleton<DataManager>.ClearInstance();
        EngineHost.Log = null;
        UIRoot.list.Clear();
        Scenes.Launch();
        EngineHost.Run(6f);
    }

    static void Click(string handler)
    {
        Assert.True(UICamera.Click(handler), "no button for " + handler);
        EngineHost.Step();
    }

    /// <summary>Past the truck trial: the mission screen, the first mission, Go, then the preview.</summary>
    static LevelManager EnterHunt()
    {
        foreach (GameHelperManager.HelpState step in Enum.GetValues(typeof(GameHelperManager.HelpState))) PlayerDataManager.SetGameHelper(step);
        Click("UIMainMenu.ClickPlayButton");
        EngineHost.Run(1f);
        Click("UIShowMissionInfo.ClickSelectMissionA");
        Click("UIShowMissionInfo.ClickPlayButton");
        EngineHost.Run(4f);
        Assert.Equal(GameInUIManager.State.GamePreViewState, GameInUIManager.Instance.State_0);
        EngineHost.Drag(0, 0);
        EngineHost.Run(1f);
        Assert.Equal(GameInUIManager.State.GamePlayState, GameInUIManager.Instance.State_0);
        return GameManger.Instance.LevelManager;
    }

    [Fact]
    public void StartReachesTheMainMenuAndPlayOpensTheTruckTrial()
    {
        Assert.Equal(MenuUIManager.UIState.MainMenuState, MenuUIManager.Instance.CurrentUIState);
        Assert.Contains("\"" + PlayerDataManager.GetCurrentCoinsOne() + "\"", UIRoot.ScreenText());
        Click("UIMainMenu.ClickPlayButton");
        EngineHost.Run(4f);
        LevelData level = GameManger.Instance.LevelManager.LevelData_0;
        Assert.Equal(level.ScenceName, Application.loadedLevelName);
        Assert.Equal(DataManager.GetLevelDataList(level.RegionName, LevelData.MissionMode.LevelMode)[0], level);
        Assert.Contains("Kill 1 Deer", UIRoot.ScreenText());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void PauseResumeAndQuitToTheMissions()
    {
        EnterHunt();
        Assert.Contains("(0/", UIRoot.ScreenText());
        Click("GameInUIControl.ClickPauseButton");
        Assert.Equal(0f, Time.timeScale);
        Click("GameInPauseControl.ClickContineButton");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(GameInUIManager.State.GamePlayState, GameInUIManager.Instance.State_0);
        Click("GameInUIControl.ClickPauseButton");
        Click("GameInPauseControl.GameInPauseExit");
        EngineHost.Run(8f);
        Assert.Equal("Main", Application.loadedLevelName);
        Assert.Equal(MenuUIManager.UIState.ShowMissionState, MenuUIManager.Instance.CurrentUIState);
    }
}
