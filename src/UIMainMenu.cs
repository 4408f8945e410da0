/*
 * Drives the main menu screen. A camera pivot swings back and forth along a curve path, and the
 * user can drag it. The special-offer icon shows a countdown, and several badges show new content.
 * Button handlers switch menu states. Awake subscribes to MenuUIManager state events; entering
 * MainMenuState resets the swing, runs the after-loading checks and refreshes the badges. Update
 * handles input and the countdown, then LateUpdate advances the swing state machine and places
 * transformPath on the curve.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class UIMainMenu : SingletonUnity<UIMainMenu>
{
    public CameraPath curvePath;
    public Transform transformPath;
    
    private float rotateSpeed;

    /// <summary>
    /// dragState drives LateUpdate: 0 swings forward, 1 swings back, and 3 follows a drag.
    /// rotationTarget records which swing direction to resume once a drag ends.
    /// </summary>
    int dragState;
    int rotationTarget = 0;
    float curRotation;
    /// <summary>
    /// Curve positions run from 0 to 1. Start divides this by the path length to get pathSpeed; for
    /// example, a length of 20 gives 0.05 per unit.
    /// </summary>
    float maxRotation = 1;
    float pathSpeed;
    /// <summary>
    /// This is the drag target, kept within 0..1; curRotation eases toward it in state 3.
    /// </summary>
    float nowRotation = 0;

    private Vector3 camerapos;
    private Vector3 camerarotation;

    public GameObject HelperContainer;
    public GameObject specialOfferRedeffect;
    public GameObject moreGameEffect;
    public GameObject newTag;
    public UILabel newTagIconNumber;
    public GameObject achievementNewTag;
    public GameObject specialWeaponRedeffect;
    private bool isInTime;
    public UILabel specialOfferIconText;
    private DateTime leftMinTime;
    private StringBuilder timeTextBulider = new StringBuilder();
    /// <summary>
    /// Hours are printed with Days*24 added, so 1 day 3 hours 5 minutes 9 seconds shows as
    /// 27:05:09.
    /// </summary>
    private string timeFormat = "{0:D2}:{1:D2}:{2:D2}";

    protected override void Awake()
    {
        // These handlers are removed in OnDestroy, which first checks that the manager still
        // exists.
        SingletonUnity<MenuUIManager>.Instance.ExitState += this.ExitState;
        SingletonUnity<MenuUIManager>.Instance.EnterFourParmState += this.EnterState;
    }
    protected override void OnDestroy()
    {
        if (SingletonUnity<MenuUIManager>.Instance != null)
        {
            SingletonUnity<MenuUIManager>.Instance.ExitState -= this.ExitState;
            SingletonUnity<MenuUIManager>.Instance.EnterFourParmState -= this.EnterState;
        }
    }

    void ExitState(MenuUIManager.UIState uiState, System.Int32 newState)
    {
    }

    private void showMoreGameTips()
    {
        bool isShow = false;
        // The more-games badge shows only after more than one play, when the tips flag is set and
        // a positive server time is known.
        if (PlayerDataManager.GetGameTimes() > (1) && PlayerDataManager.GetMoreGameTips() == true && SingletonDontDestoryUnity<GameManger>.Instance.GetServerTime() > 0)
        {
            isShow = true;
        }
        moreGameEffect.SetActiveRecursively(isShow);
    }

    private void EnterState(MenuUIManager.UIState uiState, MenuUIManager.UIState previousState, System.Object param1, System.Object param2)
    {
        if (uiState == MenuUIManager.UIState.MainMenuState)
        {
            // Entering the main menu restarts the swing at the middle of the path, heading
            // forward, and drops any drag in progress.
            dragState = 0;
            curRotation = 0.5f;
            nowRotation = 0.5f;
            rotationTarget = 0;
            curIndexTouch = -1;

            //enable right menu
            SingletonUnity<UITopMenu>.Instance.SetEnableOptions(true);
            SingletonUnity<UITopMenu>.Instance.ShowVideAds(true);


            // The asset check and the full-screen ad run only when arriving from the loading
            // state, not when returning from other menus.
            if (previousState == MenuUIManager.UIState.LoadingState)
            {
                CheckNecessaryData();
                SingletonDontDestoryUnity<GameManger>.Instance.ShowFullScreen();
            }
           

            // The seven-day bonus is offered only when the truck help step was not started.
            if (!CheckHelper())
            {
                ShowSevenDayBouns();
            }

             InitSpecialOffer();
            InitAchievement();
            showMoreGameTips();
            InitSpecialWeapon();
            // Below Medium performance, the new tag is hidden whatever the badges set.
            if (Singleton<PerformanceManager>.Instance.GetCurrentPerFormanceLevel() < PerformanceManager.PerformanceLevel.Medium)
            {
                newTag.SetActiveRecursively(false);
            }
        }
    }

    private void InitAchievement()
    {
        int count = Singleton<AchievementManager>.Instance.GetAchievementState();
        // A count of 0 or less hides the badge, 1 to 9 shows the number, and anything above 9
        // shows "!" (for example, 12 shows "!").
        if (count <= 0)
        {
            achievementNewTag.SetActiveRecursively(false);
        }
        else if (count > 9)
        {
            achievementNewTag.SetActiveRecursively(true);
            newTagIconNumber.text = "!";
        }
        else
        {
            achievementNewTag.SetActiveRecursively(true);
            newTagIconNumber.text = count.ToString();
        }
    }

    private void InitSpecialWeapon()
    {
        bool isNeedChangeState = PlayerDataManager.NeedChangeSpecialOfferState();
        // The effect is only ever hidden here; when a change is needed, its current state is left
        // as it is.
        if (isNeedChangeState == false)
        {
            specialWeaponRedeffect.SetActiveRecursively(false);
        }
    }

    private void InitSpecialOffer()
    {
        isInTime = false;
        // A far-future seed, so the first timed package still ahead always replaces it as the
        // earliest deadline.
        leftMinTime = DateTime.UtcNow.AddDays(1024);
        List<PackageData> _listPack = DataManager.GetPackageDataList();
        // An empty package list hides the red effect and leaves the label text unchanged.
        if (_listPack.Count == 0)
        {
            specialOfferRedeffect.SetActiveRecursively(false);
        }
        else
        {
            for (int i = 0; i < _listPack.Count; ++i)
            {
                if (_listPack[i].limitTime > 0)
                {
                    // Keeps the earliest deadline still ahead among timed packages; Update counts down to it.
                    DateTime _limitTime = PlayerDataManager.GetFirstStartGameTime(_listPack[i].limitTime);
                    if (_limitTime >= DateTime.UtcNow && _limitTime < leftMinTime)
                    {
                        isInTime = true;
                        leftMinTime = _limitTime;
                    }
                }
            }

            // With no future deadline, the label shows static text and Update runs no countdown.
            if (!isInTime)
            {
                specialOfferIconText.text = "Special Offer";
            }
        }
    }

    //进入主界面，判定 是否 桌面小游戏助手， 并 初始化 桌面小游戏
    private bool CheckHelper()
    {
        // Returns true when the truck help state is active, after locking the top menu at level 2
        // and adding the help panel.
        if (SingletonUnity<GameHelperManager>.Instance.GetHelperState(GameHelperManager.HelpState.TRUCK_STATE))
        {
            SingletonUnity<UITopMenu>.Instance.lockLevel = 2;
            SingletonUnity<GameHelperManager>.Instance.ShowHelpState(GameHelperManager.HELPINDEXSTATE.TRUCK_START_SHOW_STATE, true);
            SingletonUnity<GameHelperManager>.Instance.AddPanel(HelperContainer, 13);
            return true;
        }
        return false;
    }
    private void LoadWeapon()
    {
        string curWeapon = PlayerDataManager.GetCurrentUseWeapon();
        WeaponTableData _weaponTable = DataManager.GetWeaponTableData(curWeapon);
        SingletonUnity<MenuUIManager>.Instance.CreateWeapon(_weaponTable, camerapos, camerarotation, 1);
    }

    //准备小游戏所需的必要数据，除特殊武器外所有的bundle
    private void CheckNecessaryData()
    {
        string curWeapon = PlayerDataManager.GetCurrentUseWeapon();
        WeaponTableData _weaponTable = DataManager.GetWeaponTableData(curWeapon);
        string curWeaponName = _weaponTable.CurrentData.weaponName;

        curWeapon = PlayerDataManager.GetCurrentUseVision();
        _weaponTable = DataManager.GetWeaponTableData(curWeapon);
        string curVisionName = _weaponTable.CurrentData.weaponName;  
        // If either the weapon asset or the vision asset cannot be loaded, the asset-checking
        // dialog opens instead of the weapon being created.
        if (!SingletonDontDestoryUnity<AssetManager>.Instance.IsCanLoadAsset(curWeaponName) 
            || !SingletonDontDestoryUnity<AssetManager>.Instance.IsCanLoadAsset(curVisionName))
        {
            SingletonUnity<MenuUIManager>.Instance.OpenDialog(null, null, (int)UIUpdateAssets.UIDialogType.CheckingAssets);
        }
        else
        {
            LoadWeapon();
        }
    }
    //显示 七天奖励
  public static bool sevenDayChecked = false;
    private bool ShowSevenDayBouns()
    {
        if (!sevenDayChecked)
        {
            int sevenDayState = PlayerDataManager.GetSevenDayReward();
            // The flag is set before the result is tested, so states of -1 or below also count as
            // checked.
            sevenDayChecked = true;
            // -1 and below open nothing; 0 or above is passed to the bonus dialog.
            if (sevenDayState > -1)
            {
                SingletonUnity<MenuUIManager>.Instance.OpenDialog(null, null, (int)UIUpdateAssets.UIDialogType.SevenDayBouns, sevenDayState);
                SingletonDontDestoryUnity<GameManger>.Instance.FlurrySend(GameManger.SevenDayReward, "ShowSevenDayBouns", "YES");
                return true;
            }
        }
        return false;
    }
    //显示 今天的 特殊推送信息
    private void ShowSpecialOfferTips()
    {
        if (PlayerDataManager.GetSpecialOfferTips())
        {
            SingletonUnity<MenuUIManager>.Instance.OpenDialog(null, null, (int)UIUpdateAssets.UIDialogType.SpecialOffer);
            PlayerDataManager.SaveSpecialOfferTips();
        }
    }
	// Use this for initialization
	void Start ()
    {
        //切换 主菜单开启选项
        SingletonUnity<UITopMenu>.Instance.SetEnableOptions(true);
        curvePath.InitCurve();
        // This makes the swing speed per unit of path length rather than per unit of curve
        // position.
        pathSpeed = maxRotation / curvePath.Length;
	}

    void UpdateLookConstraints(float curTime)
    {
        if (curvePath == null)
        {
            return;
        }
        Vector3 position = Vector3.zero;
        Quaternion rotation = Quaternion.identity;
        // curTime is a curve position in 0..1; the evaluated position and rotation are copied onto
        // transformPath.
        curvePath.Evaluate(curTime, ref position, ref rotation);
        transformPath.transform.position = position;
        transformPath.transform.rotation = rotation;
    }

    int curIndexTouch = -1;
    Vector2 startPosition;
    Vector2 deltaPosition;
    private void TouchEvent()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.touchCount > 0)
            {
                Touch[] touchs = Input.touches;
                for (int i = 0; i < Input.touchCount; i++)
                {
                    // Touches for which UICamera.UseTouch returns true are ignored here, so they
                    // do not drag the pivot.
                    if (!UICamera.UseTouch(touchs[i].fingerId))
                    {
                        // The first such finger becomes the tracked one; other fingers are ignored
                        // until it ends.
                        if (curIndexTouch == -1)
                        {
                            //开始触摸
                            curIndexTouch = touchs[i].fingerId;
                            startPosition = touchs[i].position;
                            dragState = 3;
                        }
                        else
                        {
                            if (curIndexTouch == touchs[i].fingerId)
                            {
                                deltaPosition = touchs[i].position - startPosition;
                                startPosition = touchs[i].position;
                                // Horizontal movement is converted to inches using the screen DPI
                                // and scaled by 0.245 per inch. For example, 160 px at 160 DPI is
                                // 1 inch and lowers nowRotation by 0.245; the clamp keeps the
                                // result within 0..1.
                                nowRotation -= (deltaPosition.x / MyGlobalDefine.GetScreenDPI())*2.45f*0.1f;
                                nowRotation = Mathf.Clamp01(nowRotation);
                                if (touchs[i].phase == TouchPhase.Ended || touchs[i].phase == TouchPhase.Canceled)
                                {
                                    //结束触摸
                                    curIndexTouch = -1;
                                    startPosition = Vector2.zero;
                                    dragState = rotationTarget;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                //结束触摸
                curIndexTouch = -1;
                startPosition = Vector2.zero;
                dragState = rotationTarget;
            }
        }
        else
        {
            if (Input.GetMouseButton(0))
            {
                // On the mouse path, a zero startPosition means no drag is in progress.
                if (startPosition == Vector2.zero)
                {
                    //开始触摸
                    startPosition = Input.mousePosition;
                    dragState = 3;
                }
                else
                {
                    deltaPosition = (Vector2)Input.mousePosition - startPosition;
                    startPosition = Input.mousePosition;
                    nowRotation -= (deltaPosition.x / MyGlobalDefine.GetScreenDPI()) * 2.45f * 0.1f;
                    nowRotation = Mathf.Clamp01(nowRotation);
                }
            }
            if (Input.GetMouseButtonUp(0))
            {
                //结束触摸
                startPosition = Vector2.zero;
                dragState = rotationTarget;
            }
        }
    }
	// Update is called once per frame
	void Update ()
    {
        TouchEvent();
        if (isInTime)
        {
            // Once the deadline passes, InitSpecialOffer looks for the next future deadline or
            // switches the label back to static text.
            if (leftMinTime >= DateTime.UtcNow)
            {
                TimeSpan leftTimeSpan = TimeSpan.Zero;
                leftTimeSpan = leftMinTime - DateTime.UtcNow;
                // Clearing the builder's Length lets it be reused every frame instead of building
                // a new one.
                timeTextBulider.Length = 0;
                specialOfferIconText.text = timeTextBulider.AppendFormat(timeFormat, leftTimeSpan.Hours + leftTimeSpan.Days * 24, leftTimeSpan.Minutes, leftTimeSpan.Seconds).ToString();
            }
            else
            {
                InitSpecialOffer();
            }
        }
    }

    void LateUpdate()
    {
        #region 扫描旋转状态机
        switch (dragState)
        {
            // 正在旋转
            case 0:
                // Advances toward 1, clamps there and flips to state 1; nowRotation follows so
                // that a new drag starts from the current spot.
                curRotation += rotateSpeed * pathSpeed * Time.deltaTime;
                if (curRotation >= 1)
                {
                    curRotation = 1;
                    dragState = 1;
                    rotationTarget = 1;
                }
                nowRotation = curRotation;
                break;
            // 正在旋转 
            case 1:
                curRotation -= rotateSpeed * pathSpeed * Time.deltaTime;
                if (curRotation <= 0)
                {
                    curRotation = 0;
                    dragState = 0;
                    rotationTarget = 0;
                }
                nowRotation = curRotation;
                break;
            // 被拖动以后正在向拖动位置偏移
            case 3:
                // Eases toward the drag target; at 60 fps the factor is about 0.167 of the
                // remaining gap per frame.
                curRotation = Mathf.Lerp(curRotation, nowRotation, Time.deltaTime * 10);
                break;
            // State 4 leaves curRotation unchanged.
            case 4:
                break;
        }
        #endregion

        // The pivot is placed every frame, after the state machine has settled curRotation.
        UpdateLookConstraints(curRotation);
    }

    public void ClickPlayButton()
    {
        Debug.Log("+++ menu play");

        // While truck help is active, Play starts the current region's level-mode mission
        // directly, skipping mission selection.
        if (SingletonUnity<GameHelperManager>.Instance.GetHelperState(GameHelperManager.HelpState.TRUCK_STATE))
        {
            LevelData lev = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager.GetCurrentMissionByMode(PlayerDataManager.GetCurrentRegionName(),LevelData.MissionMode.LevelMode);
            SingletonDontDestoryUnity<GameManger>.Instance.SetLevel(lev, 0.001f);
        }
        else
        {
            SingletonUnity<MenuUIManager>.Instance.SetState(MenuUIManager.UIState.ShowMissionState);

            Adunion4Unity.Instance.ShowFullScreenAd("12");

        }
    }

    public void ClickOpenSpecialOfferWeapon()
    {
        Debug.Log("+++ 222");
        // The weapon ID is 11 plus the number of weeks since first start, so week 2 gives 12; the
        // week is also saved as the current offer state.
        int curWeapon = 11 + PlayerDataManager.GetWeeksFromFirstStartGame();
        PlayerDataManager.SaveCurrentSpecialOfferState(PlayerDataManager.GetWeeksFromFirstStartGame());
        SingletonUnity<MenuUIManager>.Instance.SetState(MenuUIManager.UIState.SpecialOfferWeaponState, curWeapon);
    }

    public void ClickMoreGame()
    {
        PlayerDataManager.SetMoreGameTips();
        // The tips flag is cleared before the badge is re-evaluated, so the badge hides at once.
        showMoreGameTips();
        SingletonDontDestoryUnity<GameManger>.Instance.DirectToMoreGame();
        SingletonDontDestoryUnity<GameManger>.Instance.FlurrySend(GameManger.MoreGameClick);
	}

    public void ClickRate()
    {
        ClickBouns();
    }

    public void ClickAchievement()
    {
        SingletonUnity<MenuUIManager>.Instance.SetState(MenuUIManager.UIState.AchievementState);
    }
    public void ClickBouns()
    {
        int _sevenDayStata = PlayerDataManager.GetSevenDayReward();
        // The logged value is whether the state is at least -1. Values below -1 show the offline
        // toast; -1 still opens the dialog, unlike ShowSevenDayBouns.
        SingletonDontDestoryUnity<GameManger>.Instance.FlurrySend(GameManger.SevenDayReward, "ClickBouns", (_sevenDayStata >= -1).ToString());
        if (_sevenDayStata < -1)
        {
            SingletonUnity<MenuUIManager>.Instance.Toast("You're currently offline.Please check your connection to claim your bonus.");
        }
        else
        {
            SingletonUnity<MenuUIManager>.Instance.OpenDialog(null, null, (int)UIUpdateAssets.UIDialogType.SevenDayBouns, _sevenDayStata);
        }
    }

    public void ClickOpenSpecialOffer()
    {
        Debug.Log("+++ 1");
    }
}
