/*
 * Subscribes to MenuUIManager's state events in Awake and unsubscribes in OnDestroy while the
 * manager still exists. Entering ShowMissionState turns off the top menu options and has
 * missionInfo set up the current region's missions. It then shows the mission that
 * PlayerDataManager holds as selected in that region.
 */
using UnityEngine;

/// <summary>
/// Mission screen: the current region's missions, the one chosen last shown with its objective,
/// reward and energy cost.
/// </summary>
public class UIMissionMenu : MonoBehaviour
{
    public UIShowMissionInfo missionInfo;

    private void Awake()
    {
        SingletonUnity<MenuUIManager>.Instance.ExitState += this.ExitState;
        SingletonUnity<MenuUIManager>.Instance.EnterFourParmState += this.EnterState;
    }

    private void ExitState(MenuUIManager.UIState state, int value)
    {
    }

    private void EnterState(MenuUIManager.UIState state, MenuUIManager.UIState previousState, object param1, object param2)
    {
        if (state == MenuUIManager.UIState.ShowMissionState)
        {
            SingletonUnity<UITopMenu>.Instance.SetEnableOptions(false);
            // Read once, so setup and display use the same region.
            string regionName = PlayerDataManager.GetCurrentRegionName();
            this.missionInfo.InitMission(regionName);
            this.missionInfo.ShowMissionInfo(PlayerDataManager.GetCurrentSelectMission(regionName));
        }
    }

    private void OnDestroy()
    {
        if (SingletonUnity<MenuUIManager>.IsCreated)
        {
            SingletonUnity<MenuUIManager>.Instance.ExitState -= this.ExitState;
            SingletonUnity<MenuUIManager>.Instance.EnterFourParmState -= this.EnterState;
        }
    }
}
