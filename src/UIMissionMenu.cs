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
        SingletonUnity<MenuUIManager>.Prop_0.ExitState += this.ExitState;
        SingletonUnity<MenuUIManager>.Prop_0.EnterFourParmState += this.EnterState1;
    }

    private void ExitState(MenuUIManager.UIState state, int value)
    {
    }

    private void EnterState1(MenuUIManager.UIState state, MenuUIManager.UIState previousState, object param1, object param2)
    {
        if (state == MenuUIManager.UIState.ShowMissionState)
        {
            SingletonUnity<UITopMenu>.Prop_0.SetEnableOptions(false);
            string regionName = PlayerDataManager.GetCurrentRegionName();
            this.missionInfo.InitMission(regionName);
            this.missionInfo.ShowMissionInfo(PlayerDataManager.GetCurrentSelectMission(regionName));
        }
    }

    private void OnDestroy()
    {
        if (SingletonUnity<MenuUIManager>.Boolean_0)
        {
            SingletonUnity<MenuUIManager>.Prop_0.ExitState -= this.ExitState;
            SingletonUnity<MenuUIManager>.Prop_0.EnterFourParmState -= this.EnterState1;
        }
    }
}
