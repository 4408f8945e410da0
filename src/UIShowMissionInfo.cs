/*
 * Drives a mission-selection panel for one region. InitMission fills four static LevelData slots
 * and picks a usable selected slot, which is saved per region. ShowMissionInfo writes the chosen
 * LevelData into the labels, stores it on MenuUIManager and asks MissionRequireManager and
 * UIShowMissionTips to refresh, passing DirectChangWeapon as their callback. ClickPlayButton
 * checks the region's files (downloading and retrying when needed), spends energy, then either
 * opens a tips view or hands the level to GameManger. Awake must run first, since InitMission and
 * ShowMissionInfo use the levelManager it caches.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class UIShowMissionInfo : MonoBehaviour
{
    public UILabel missionObjectLabel;
    // 关卡奖励
    public UILabel missionBounsLable;
    // 区域名称
    public UILabel misssionAreaNameLabel;
    // 关卡进度
    public UILabel missionLevelProgress;

    public UILabel missionEnergyConstLabel;

    private LevelManager levelManager;

    private int currentSelectMission;
    /// <summary>
    /// Holds whatever UpdateShowMissionSpecial returned for the mission last shown, and stays -1
    /// until then.
    /// </summary>
    public int needMask = -1;

    private WeaponTableData weaponTableData;

    public UIMissionTips UIShowMissionTipsScripts;
    string needMissionRestrictions = string.Empty;
    private int currentPistolLevel = -1;

    string needSpecialRestrictions;
    string needTargetRestrictions;
    private bool mistScopeGet = false;

    public UIWidget uiWidget;

    public UISprite GoHuntingSprite;

    public MissionRequireManager missionRequireManager;

    public UIShowMissionTips uiShowMissionTips;

    bool isMissionUnLocked=false;

    /// <summary>
    /// Static slots shared by all instances: 0 is level mode, 1 and 2 are random missions, 3 is
    /// special. The click handlers index them directly, so InitMission must have filled them first.
    /// </summary>
    public static LevelData[] currentSelectLevelDatas = new LevelData[4];
    /// <summary>
    /// Also static, and ShowMissionInfo uses it for level-mode progress, so it follows the last
    /// InitMission call rather than levelData.RegionName.
    /// </summary>
    private static string currentRegionName = "Desert";
    public void InitMission(string regionName)
    {
        currentRegionName = regionName;
        currentSelectLevelDatas[0] = levelManager.GetCurrentMissionByMode(regionName,LevelData.MissionMode.LevelMode); 
        currentSelectLevelDatas[1] = levelManager.GetRandomLevelData(regionName,LevelData.MissionMode.RandomMode,0);


        currentSelectMission = PlayerDataManager.GetCurrentSelectMission(regionName);


        // A negative saved value means no choice is stored. Slot 0 is preferred, then 1, then 2.
        // For example, slot 0 null and slot 1 set gives 1, and both null gives 2. Slot 2 is the
        // last fallback and is not null-checked.
        if (currentSelectMission < 0)
        {
            currentSelectMission = 0;
            if (currentSelectLevelDatas[0] == null)
            {
                currentSelectMission = 1;
            }
            if (currentSelectLevelDatas[0] == null && currentSelectLevelDatas[1] == null)
            {
                currentSelectMission = 2;
            }
        }
        else if (PlayerDataManager.GetCurrentSelectMission(regionName) == 0)
        {
            // A saved choice of 0 with no level-mode mission falls through to slot 1, or to slot 2
            // when slot 1 is also empty.
            if (currentSelectLevelDatas[0] == null)
            {
                currentSelectMission = 1;
                if (currentSelectLevelDatas[1] == null)
                {
                    currentSelectMission = 2;
                }
            }
        }
        else if (PlayerDataManager.GetCurrentSelectMission(regionName) == 1)
        {
            // A saved choice of 1 with an empty slot 1 moves to 0 if that slot is filled,
            // otherwise to 2. Any other saved value is kept unchanged.
            if (currentSelectLevelDatas[1] == null)
            {
                if (currentSelectLevelDatas[0] != null) currentSelectMission = 0;
                else currentSelectMission = 2;
            }
            
        }
        // Slots 2 and 3 are filled after the selection logic, so they never affect the chosen
        // index.
        currentSelectLevelDatas[2] = levelManager.GetRandomLevelData(regionName,LevelData.MissionMode.RandomMode,1);
        currentSelectLevelDatas[3] = levelManager.GetRandomLevelData(regionName,LevelData.MissionMode.SpecialMode);


        // Writes the corrected index back, so the next InitMission starts from a slot that was
        // valid this time.
        PlayerDataManager.SetCurrentSelectMission(regionName, currentSelectMission);
    }

    public void ShowMissionInfo(LevelData levelData)
    {
        MenuUIManager.Instance.SelectLevelData = levelData;
        var animData = DataManager.GetAnimData(levelData.target);

        missionObjectLabel.text = StringUtil.GetObjectInfoStr(levelData, animData);
        // 奖励
        missionBounsLable.text = levelData.bounsValue.ToString();
        // 区域
        if (misssionAreaNameLabel != null)
        {
            misssionAreaNameLabel.text = levelData.RegionName;
        }
        missionEnergyConstLabel.text = levelData.energyCost.ToString();


        if (levelData.missionMode == LevelData.MissionMode.LevelMode)
        {
            var totalLevelNum = levelManager.GetCurrentLevelModeCount(currentRegionName,levelData.missionMode);
            // Progress is stored zero-based under the key region name plus mode, so adding 1 shows
            // the upcoming level. A stored 4 with 10 levels shows "5/10".
            var levelProgress = PlayerDataManager.GetRegionLevelProgress(currentRegionName + levelData.missionMode) + 1;
            missionLevelProgress.text = levelProgress.ToString() + "/" + totalLevelNum.ToString();
        }
        else
        {
            missionLevelProgress.text = string.Empty;
        }

        if (missionRequireManager != null)
        {
            // The requirement view gets DirectChangWeapon so it can re-show this mission or
            // refresh the weapon state.
            needMask = missionRequireManager.UpdateShowMissionSpecial(levelData, DirectChangWeapon);
        }
        if (uiShowMissionTips != null)
        {
            uiShowMissionTips.UpdateShow(levelData);
        }
    }

    public void DirectChangWeapon(LevelData levelData)
    {
        // When the weapon state is already showing, it is set again instead of redrawing the
        // mission info.
        if (MenuUIManager.Instance.CurrentUIState == MenuUIManager.UIState.ShowWeaponState)
        {
            MenuUIManager.Instance.SetState(MenuUIManager.UIState.ShowWeaponState);
        }
        else
        {
            this.ShowMissionInfo(levelData);
        }
    }

    public void ShowMissionInfo(int id)
    {
        // Expects an id from 0 to 3 and a slot already filled by InitMission.
        ShowMissionInfo(currentSelectLevelDatas[id]);
    }

    public void ClickSelectMissionA()
    {
        ShowMissionInfo(0);
    }

    public void ClickSelectMissionB()
    {
        ShowMissionInfo(1);
    }

    public void ClickSelectMissionC()
    {
        ShowMissionInfo(2);
    }

    public void ClickSelectMissionD()
    {
        ShowMissionInfo(3);
    }

    public void ClickPlayButton()
    {
        
        string regionName = PlayerDataManager.GetCurrentRegionName();
        List<AssetBase> missNames;
        // When region files are missing it fetches them (pressing Play again once they are in),
        // goes back to the mission state and returns before DisableFeatureView runs.
        if (!SingletonDontDestoryUnity<AssetManager>.Instance.RegionFileCheck(regionName, out missNames))
        {
            // The callback re-enters ClickPlayButton only on SUCCEED, so the file check runs again
            // before any energy is spent.
            SingletonDontDestoryUnity<AssetManager>.Instance.DownLoadRegionFiles(missNames, (state, name) => { if (state == AssetManager.PackDownLoadState.SUCCEED) ClickPlayButton(); }, true, regionName);
            MenuUIManager.Instance.SetState(MenuUIManager.UIState.ShowMissionState);
            return;
        }
        else
        {
            // Plays the LevelData held by missionRequireManager, not a slot of
            // currentSelectLevelDatas.
            var selectLevelData = missionRequireManager.LevelData;
            // Energy is deducted before the neeMask branch, so both the tips path and the direct
            // start have already paid.
            var userEnergySuccess = PlayerDataManager.UsePlayerEnergy(selectLevelData.energyCost, true);
            if (userEnergySuccess)
            {
                if (missionRequireManager.neeMask)
                {
                    SingletonUnity<UITopMenu>.Instance.OpenTips(selectLevelData, uiWidget);
                }
                else
                {
                    SingletonDontDestoryUnity<GameManger>.Instance.SetLevel(selectLevelData);
                    StartCoroutine(NextFrame());
                }
            }
            else
            {
                // When there is not enough energy, it opens the buy-energy view and sends an
                // energy event tagged with the player level.
                SingletonUnity<UITopMenu>.Instance.ClickBuyEnergy();
                SingletonDontDestoryUnity<GameManger>.Instance.FlurrySend(GameManger.EnergyEvents,GameManger.EnergyEmptyTips, PlayerDataManager.GetPlayerLevel().ToString());
            }
        }
        // Runs after every energy outcome, but never after a download request.
        SingletonDontDestoryUnity<GameManger>.Instance.DisableFeatureView();
    }

    IEnumerator NextFrame()
    {
        yield return null;
        // Runs one frame after SetLevel. It disables the Go Hunting button and greys it out at 0.2
        // alpha.
        GoHuntingSprite.GetComponent<UIButton>().enabled = false;

        GoHuntingSprite.color = new Color(0.5f, 0.5f, 0.5f, 0.2f);
    }

    IEnumerator Load()
    {
        var path = Application.streamingAssetsPath + "/Second.unity3d";
        var www = new WWW(path);
        yield return www;
        // Any WWW error is only logged, and the "Second" scene is loaded only on success.
        if (www.error != null)
        {
            Debug.Log(www.error);
        }
        else
        {
            AssetBundle manifestBundle = www.assetBundle;
            Application.LoadLevel("Second");
        }
    }

    void NowLoad()
    {
		// When AssetManager reports "Second" cannot be loaded yet, nothing happens.
		if(SingletonDontDestoryUnity<AssetManager>.Instance.IsCanLoadAsset("Second")){
			
			SingletonDontDestoryUnity<AssetManager>.Instance.LoadAsset("Second");
			
			Application.LoadLevel("Second");
		}
    }

    void ResourcesLoad()
	{
		// Loads "Second" from Resources as an AssetBundle, loads all its contents, then switches
		// to that scene.
		AssetBundle asset = Resources.Load ("Second") as AssetBundle;
		asset.LoadAll ();
		Application.LoadLevel ("Second"); 

	}

    void Awake()
    {
        // Caches the level manager from the persistent GameManger singleton for InitMission and
        // ShowMissionInfo.
        levelManager = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager;
    }
}
