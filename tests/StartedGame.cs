using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start's scene table (example/Scenes.cs) launched on a fresh save, as the player starts the game; the base of the
/// tests that play from the start.
/// </summary>
public abstract class StartedGame
{
    protected StartedGame()
    {
        Environment.SetEnvironmentVariable("UNITY_PREFS_PATH", Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
        EngineHost.Reset();
        Singleton<DataManager>.ClearInstance();
        Singleton<AnimalFactroy>.ClearInstance();
        Singleton<NodeManager>.ClearInstance();
        EngineHost.Log = null;
        UIRoot.list.Clear();
        Scenes.Launch();
        EngineHost.Run(6f);
    }
}
