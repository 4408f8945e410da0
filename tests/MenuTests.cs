using UnityEngine;
using Xunit;

// Issue 6 jobs through the menu scene (MenuUIRoot) and the persistent managers.
[Collection("engine")]
public class MenuTests
{
    static MenuUIManager Boot()
    {
        EngineHost.Reset();
        EngineHost.RegisterScene("Main", () =>
        {
            if (!SingletonDontDestoryUnity<GameManger>.IsCreated)
            {
                GameObject managers = new GameObject("GameScripts");
                managers.AddComponent<GameManger>();
                managers.AddComponent<AudioManager>();
                managers.AddComponent<AssetManager>();
                managers.AddComponent<DownLoadManager>();
            }
            Object.Instantiate(Resources.Load("MenuUIRoot"));
        });
        EngineHost.LoadLevel("Main");
        EngineHost.Run(2f);
        return MenuUIManager.Instance;
    }

    [Fact]
    public void StartShowsMainMenuWithTopBar()
    {
        MenuUIManager menu = Boot();
        Assert.Equal(MenuUIManager.UIState.MainMenuState, menu.CurrentUIState);
        Assert.Equal(PlayerDataManager.GetCurrentCoinsOne().ToString(), UITopMenu.Instance.uilabel_0.text);
    }
}
