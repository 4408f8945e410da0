/*
 * Listens for the UI manager's state changes: on entering GamePreOverState it disables the top
 * menu's options and opens the pre-over dialog, and it ignores every other state.
 */
using UnityEngine;

public class GamePreOverControl : MonoBehaviour
{
    int m_iCD = 0;
    private void EnterState(GameInUIManager.State state)
    {
        switch (state)
        {
            case GameInUIManager.State.GamePreOverState:
                SingletonUnity<UITopMenu>.Instance.SetEnableOptions(false);
                SingletonUnity<UITopMenu>.Instance.ClikcPreOverDialog();
                break;
        }
    }

    void OnEnable()
    {

        // It subscribes only while enabled, and only if the manager already exists at that moment;
        // if enabled earlier, it never hears of state changes.
        if (SingletonUnity<GameInUIManager>.IsCreated)
        {
            SingletonUnity<GameInUIManager>.Instance.OnGameInUIManagerEnterState += EnterState;
        }
    }

    void OnDisable()
    {
        if (SingletonUnity<GameInUIManager>.IsCreated)
        {
            SingletonUnity<GameInUIManager>.Instance.OnGameInUIManagerEnterState -= EnterState;
        }
    }

}
