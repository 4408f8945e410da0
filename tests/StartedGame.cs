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

    /// <summary>Taps each ring as its shrinking circle closes on the mark, until the attack ends: the n-th active ring
    /// by the start's `click UIAttackButton.ClickButton n`.</summary>
    protected static void TapRings()
    {
        while (GameInUIManager.Instance.CurrentState == GameInUIManager.State.GameAttackState)
        {
            EngineHost.Step();
            UIAttackButton[] rings = GameInUIManager.Instance.GetComponentsInChildren<UIAttackButton>();
            for (int n = 1; n <= rings.Length; n++)
                if (rings[n - 1].ChangeTransform.localScale.x <= 0.62f && rings[n - 1].ShowTransform.localScale.x == 1f && !UICamera.Click("UIAttackButton.ClickButton", n))
                    throw new InvalidOperationException("no ring " + n);
        }
    }

    /// <summary>Aims at the animal's head (if any) by dragging, shoots with key A (the handler toggles: press, release,
    /// as in the editor), then lets the game run that long.</summary>
    protected static void Shoot(Animal animal, float seconds)
    {
        Camera camera = PlayerCamera.Instance.camera;
        for (int i = 0; animal != null && i < 40; i++)
        {
            Vector3 at = camera.WorldToScreenPoint(animal.HeadTransform.position) - new Vector3(Screen.width / 2f, Screen.height / 2f);
            if (Mathf.Abs(at.x) < 1f && Mathf.Abs(at.y) < 1f) break;
            EngineHost.MouseMove(400, 240);
            EngineHost.Drag(at.x / 2f, at.y / 2f, 1);
        }
        EngineHost.KeyDown(KeyCode.A);
        EngineHost.Step();
        EngineHost.KeyDown(KeyCode.A);
        EngineHost.Run(seconds);
    }
}
