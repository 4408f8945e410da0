/*
 * Runs a single persistent game manager that carries state across scene loads and drives each
 * level's lifecycle. Awake sets up the managers, creates the LevelManager and subscribes to the
 * level-end event. StartLevel switches to PLAYING, and Update then ticks the level each frame.
 * OnLevelEnd records progress, picks the result screen and frees level objects. SetLevel, SetNext
 * and ExitGamein load the "Empty" scene and store the next scene name and menu state. The rest
 * wraps native Android calls, local notifications, purchases, analytics and ads through the shared
 * static currentActivity.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameManger : SingletonDontDestoryUnity<GameManger> {
    /// <summary>
    /// 关卡场景名字
    /// </summary>
    public string ScenceName;
    /// <summary>
    /// 相机出击与回归曲线
    /// </summary>
    public AnimationCurve CameraMotionCurve;
    /// <summary>
    /// 子弹曲线的曲线
    /// </summary>
    public AnimationCurve BulletMotionCurve;
    /// <summary>
    /// Overwritten by StartAttack with a random count from 2 to 4, so the inspector default of 2
    /// applies only before the first attack.
    /// </summary>
    public int NumButton = 2;// 快速攻击次数

    /// <summary>
    /// Makes CameraMotionCurve point to the same AnimationCurve instance as BulletMotionCurve, so
    /// editing one curve also changes the other.
    /// </summary>
    public void InitCureve()
    {
        CameraMotionCurve = BulletMotionCurve;
    }

    public enum GameState { NONE, PLAYING }
    /// <summary>
    /// Update ticks the level only while this is PLAYING; StartLevel sets it, and level end, exit
    /// and SetGameStateNone put it back to NONE.
    /// </summary>
    GameState gameState = GameState.NONE;
    Player player;
    /// <summary>
    /// Menu state requested for the next return to the menu: MainMenuState from SetLevel,
    /// ShowMissionState from SetNext and ExitGamein, or whatever the caller passes.
    /// </summary>
    public MenuUIManager.UIState NeedState;

    /// <summary>
    /// Holds the name of the scene to load after the "Empty" scene, set just before each switch to
    /// "Empty".
    /// </summary>
    public string LoadSceneName
    {
        get { return scenceName; }
        set { scenceName = value; }
    }

    LevelManager levelManager;
    public LevelManager LevelManager { get { return levelManager; } }
    public Player Player { get { return player; } }

    protected override void Awake()
    {
        base.Awake();

        // The singleton base may have kept an earlier instance; a duplicate returns here so setup
        // and the event subscription happen only once.
        if (Instance != this)
        {
            return;
        }
        Screen.sleepTimeout = 60;
        // Init platform first
        InitPlatform();

        PerformanceManager.Instance.Init();

        DataManager.Instance.InitData();
        PlayerDataManager.Init();
        ImportUpdateManager.Instance.Read();

        gameState = GameState.NONE;
        levelManager = new LevelManager();
        // Paired with the unsubscribe in OnDestroy so a destroyed manager is never called when a
        // level ends.
        Messager.evntLevelEnd += OnLevelEnd;
    }
    void Start()
    {
        
        // Cancels every local notification registered in an earlier session, using the saved count
        // from PlayerDataManager.GetRegisterLocalId.
        RemoveRegisterLocalNotification();
    }

    protected override void OnDestroy()
    {
        // Only removes the handler while the event has subscribers; the LevelManager is also told
        // to clean up before base teardown.
        if (Messager.evntLevelEnd != null)
        {
            Messager.evntLevelEnd -= OnLevelEnd;
        }
        if (levelManager != null)
        {
            levelManager.OnDestroy();
        }
        base.OnDestroy();
    }
    public void EndCaseCamera()
    {
        PlayerCamera playerCamera = PlayerCamera.Instance;
        playerCamera.EndShowCase();
    }

    private string scenceName;
    /// <summary>
    /// Shared native handles. They stay null in debug builds or when InitPlatform has not run, and
    /// every native wrapper below checks currentActivity first.
    /// </summary>
    public static AndroidJavaClass unityPlayerClass;
    public static AndroidJavaObject currentActivity;
    public static bool bool_0;
    public static int EnumNewBall;
    /// <summary>
    /// Next local-notification id. It increases once per registered notification, and the final
    /// value is saved as the count to cancel later.
    /// </summary>
    private static int notificationId = 0;

    /// <summary>
    /// Event names and keys passed to the analytics send methods.
    /// </summary>
    public static String LevelEvents = "LevelEvents";
    public static String WeaponStoreEvents = "WeaponStoreEvents";
    public static String WeaponUpgradeEvents = "WeaponUpgradeEvents";
    public static String UpgradeNotificationDialogTips = "upgrade_notification_dialog_tips";
    public static String UpgradeNotificationDialogTipsYes = "upgrade_notification_dialog_tips_yes";
    public static String JumpWeaponImportClick = "jump_weapon_import_click";
    public static String JumpWeaponImportOk = "jump_weapon_import_ok";
    public static String AchievementEvent = "AchievementEvent";
    public static String SevenDayReward = "SevendDayReward";
    public static String LimitTimeOfferEvents = "LimitTimeOfferEvents";
    public static String XPEvents = "XPEvents";
    public static String PropUseEvents = "PropUseEvents";
    public static String BatteryUse = "battery_use";
    public static String BatteryBuy = "battery_buy";
    public static String DrinkUse = "drink_use";
    public static String DrinkBuy = "drink_buy";
    public static String SummonerUse = "summoner_use";
    public static String SummonerBuy = "summoner_buy";
    public static String EnergyEvents = "EnergyEvents";
    public static String EnergyNotificationDialogTips = "energy_notification_dialog_tips";
    public static String EnergyNotificationDialogTipsYes = "energy_notification_dialog_tips_yes";
    public static String EnergyEmptyTips = "energy_empty_tips";
    public static String JumpEnergyBuy = "jump_energy_buy";
    public static String EnergyBuyClick = "energy_buy_Click";
    public static String EnergyBuyOk = "energy_buy_ok";
    public static String IapEvents = "IapEvents";
    public static String JumpDiamondDirect = "jump_diamond_direct";
    public static String JumpMoneyDirect = "jump_money_direct";
    public static String JumpDiamondWeapon = "jump_diamond_weapon"; 
    public static String JumpDiamondUpgrade = "jump_diamond_upgrade";
    public static String JumpMoneyWeapon = "jump_money_weapon";
    public static String JumpMoneyUpgrade = "jump_money_upgrade";
    public static String IapBuyOk = "iap_buy_ok";
    public static String IapBuyClick = "iap_buy_click";
    public static String RateTips = "rate_tips";
    public static String RateClick = "rate_click";
    public static String FlurryAdsEvent = "flurryAdsEvent";
    public static String MoreGameClick = "more_game_click";

    public static String GameTitle = "Wild Hunter";
    /// <summary>
    /// Hooks that other code assigns; onVideoCompleted, onFetchCompleted and onVideoStarted call
    /// them only when they are not null.
    /// </summary>
    public static Action<string> videoCompletedCallback;//视频广告完成回调
    public static Action fetchCompletedCallback;//缓存完成
    public static Action videoStartedCallback;//广告开始播放回调

    /// <summary>
    /// Picks the teardown order by device tier. On low performance, level objects are freed first
    /// and the result screen appears one frame later. Otherwise the result screen appears at once
    /// and unloading is delayed 2 seconds.
    /// </summary>
    public void OnLevelEnd(LevelManager.LevelState levelState)
    {
        if (PerformanceManager.Instance.GetCurrentPerFormanceLevel() == PerformanceManager.PerformanceLevel.Low)
        {
            UnloadResources();
            StartCoroutine(WaitShow(levelState));
        }
        else
        {
            LevelInternalEnd(levelState);
            Invoke("UnloadResources", 2.0f);
        }
    }

    private IEnumerator WaitShow(LevelManager.LevelState levelState)
    {
        // Waits one frame so the unload done just before can finish before the end-of-level UI is
        // built.
        yield return null;
        LevelInternalEnd(levelState);
    }
    public void LevelInternalEnd(LevelManager.LevelState levelState)
    {
        // The play counter only grows once the game-helper progress value is above 2.
        if (PlayerDataManager.GetGameHelper() > 2)
        {
            PlayerDataManager.playCount += 1;
        }
        AudioManager.Instance.Stop(AudioManager.Bgm_Animal_Run1, 0.5f);
        AudioManager.Instance.Stop(AudioManager.Bgm_Animal_Run2, 0.5f);
        AudioManager.Instance.Stop(AudioManager.Bgm_Drive_Hunt, 0.5f);

        // Setting NONE first stops Update from ticking the finished level while the result screens
        // are set up.
        gameState = GameState.NONE;
        // All result handling and progress saving needs the in-game UI. Without it, only the
        // camera and view reset at the bottom run.
        if (GameInUIManager.IsCreated)
        {
            if (levelState == LevelManager.LevelState.SUCCESS)
            {
                GameInUIManager.Instance.SetState(GameInUIManager.State.GameOverState);
                AudioManager.Instance.PlaySound(AudioManager.UI_Success, 0.5f, 0.0f);

                // A win clears the stored failure record that AddGameFaiure builds up on losses.
                PlayerDataManager.RemoveGameFaiure();
                Instance.FlurrySend(LevelEvents, "level_success", LevelManager.LevelData.LevelName);
                if (LevelManager.LevelData.missionMode == LevelData.MissionMode.LevelMode)
                {
                    // Save next region.
                    PlayerDataManager.AddRegionLevelName(LevelManager.LevelData.RegionName + LevelManager.LevelData.missionMode);
                    AchievementManager.Instance.AddChievementRegionFinish(LevelManager.LevelData);
                    // When the region has no LevelMode mission left, unlocks the region after the
                    // current one in DataManager's list. Example: list [A,B,C] with current B
                    // gives index 1, then 2, so C is set. If the current region is missing, -1
                    // becomes 0 and the first region is set. With current C, index 3 is out of
                    // range and nothing changes.
                    if (GameManger.Instance.LevelManager.GetCurrentMissionByMode(LevelManager.LevelData.RegionName, LevelData.MissionMode.LevelMode) == null)
                    {
                        List<RegionData> list = DataManager.GetRegionDataList();
                        string current = PlayerDataManager.GetCurrentRegionName();
                        int index = -1;
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (list[i].RegionName == current)
                            {
                                index = i;
                                break;
                            }
                        }
                        index++;
                        if (index < list.Count)
                        {
                            String next = list[index].RegionName;
                            PlayerDataManager.SetCurrentRegionState(next);
                        }
                    }
                }
                else if (LevelManager.LevelData.missionMode == LevelData.MissionMode.ChallengeMode ||
                    LevelManager.LevelData.missionMode == LevelData.MissionMode.SpecialMode ||
                    LevelManager.LevelData.missionMode == default(LevelData.MissionMode))
                {
                    // Save Challenge mission.
                    if (PlayerDataManager.countChallengeProgress)
                    {
                        PlayerDataManager.AddRegionLevelName(LevelManager.LevelData.RegionName + LevelManager.LevelData.missionMode);
                    }
                    else
                    {
                        LevelManager.UpdateRandomMission(PlayerDataManager.GetCurrentRegionName(), LevelManager.LevelData);
                    }
                }
            }
            else
            {
                PlayerDataManager.AddGameFaiure();
                // A loss on one of the three help levels shows the help result screen, except on
                // low-performance devices.
                if (PerformanceManager.Instance.GetCurrentPerFormanceLevel() != PerformanceManager.PerformanceLevel.Low && (LevelManager.LevelData.LevelName == PlayerDataManager.TruckHelpLevel ||
                    LevelManager.LevelData.LevelName == PlayerDataManager.ShotHelpLevel ||
                    LevelManager.LevelData.LevelName == PlayerDataManager.ThermalHelpLevel))
                {
                    GameInUIManager.Instance.SetState(GameInUIManager.State.GameHelpOverState);
                }
                else
                {
                    // Show
                    if (LevelManager.LevelData.goal != 1 && LevelManager.HitCount != 0 && !GameHelperManager.Instance.GetHelperState(GameHelperManager.HelpState.TRUCK_STATE))
                    {
                        AudioManager.Instance.PlaySound(AudioManager.UI_Fail, 0.5f, 0.0f);
                        GameInUIManager.Instance.SetState(GameInUIManager.State.GamePreOverState);
                    }
                    else
                    {
                        AudioManager.Instance.PlaySound(AudioManager.UI_Fail, 0.5f, 0.0f);
                        GameInUIManager.Instance.SetState(GameInUIManager.State.GameOverState);
                    }
                }
                Instance.FlurrySend(LevelEvents, "level_fail", LevelManager.LevelData.LevelName);
                
            }

            if (Player != null)
                Player.LevelEnd();
        }
        // Runs whether or not the in-game UI exists: stops camera shake, detaches the camera from
        // its parent, puts it back in Play state and restores the default view.
        PlayerCamera playerCamera = PlayerCamera.Instance;
        playerCamera.Shake = 0.0f;
        playerCamera.transform.parent = null;
        playerCamera.SetCameraState(PlayerCamera.State.Play);
        ViewManager.Instance.SetDefaultMode();
        if (SpecialLevelManager.IsCreated)
        {
            Destroy(SpecialLevelManager.Instance.gameObject);
        }

    }

    /// <summary>
    /// Frees every object a level created: animals, the player and its weapon, factory assets and
    /// the pool, then unused assets and a forced GC.
    /// </summary>
    public void UnloadResources()
    {
        // Cancels a pending delayed call from OnLevelEnd, so an explicit call from SetNext or
        // ExitGamein does not unload a second time 2 seconds later.
        CancelInvoke("UnloadResources");
        List<Animal> list = ListedUnity<Animal>.List;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
            {
                Destroy(list[i].gameObject);
            }
        }
        // Clears the shared Animal list after destroying its members, so no destroyed entries
        // remain.
        ListedUnity<Animal>.Clear();
        if (player != null)
        {
            player.LevelEnd();
            player.DestroyWeapon();
            Destroy(player.gameObject);
            // Clearing the field means the next CreaterPlayer builds a new Player instead of
            // reusing this one.
            player = null;
        }
        AnimalFactroy.Instance.Unload();
        WeaponFactroy.Instance.UnloadCurrentUse();
        if (PoolManager.IsCreated)
        {
            PoolManager.Instance.DestroyGameObject();
        }
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    public void SetLevel(LevelData levelData)
    {
        // Uses a 1.5 second delay before the scene switch.
        SetLevel(levelData, 1.5f);
    }

    public void SetLevel(LevelData levelData, float delay)
    {
        Instance.DisableFeatureView();
        NeedState = MenuUIManager.UIState.MainMenuState;
        LevelManager.LevelData = levelData;
        // Takes the level's energy cost when the level is chosen, before any loading starts.
        PlayerDataManager.UsePlayerEnergy(levelData.energyCost, false);
        this.LoadSceneName = LevelManager.LevelData.ScenceName;
        PlayerDataManager.string_42 = string.Empty;
        // When a menu exists, its input is disabled for the delay. Without one, the delay drops to
        // 0.001 seconds and the load starts almost at once.
        if (MenuUIManager.IsCreated)
        {
            MenuUIManager.Instance.SetEventDisEnable();
        }
        else
        {
            delay = 0.001f;
        }
        StartCoroutine(StartNextScence(delay));
    }

    private IEnumerator StartLoading()
    {
        yield return Application.LoadLevelAsync("Empty");
    }
    /// <summary>
    /// Waits the given delay, then loads the "Empty" scene; LoadSceneName already holds the target
    /// level scene.
    /// </summary>
    private IEnumerator StartNextScence(float delay)
    {
        yield return new WaitForSeconds(delay);
        Application.LoadLevel("Empty");
    }

    public void SetNext()
    {
        Instance.DisableFeatureView();
        // Moves to the level after the current one, then unloads and goes to "Main" through
        // "Empty", showing the mission screen.
        LevelManager.LevelData = LevelManager.GetNextLevelData(LevelManager.LevelData);
        NeedState = MenuUIManager.UIState.ShowMissionState;
        this.LoadSceneName = "Main";
        UnloadResources();
        Application.LoadLevel("Empty");
    }

    public void SetGameStateNone()
    {
        gameState = GameState.NONE;
    }

    public void ExitGamein()
    {
        gameState = GameState.NONE;
        Instance.DisableFeatureView();
        // After a win, the next level is selected before leaving, so the mission screen shows the
        // following level. Other outcomes keep the same level.
        if (LevelManager.CurrentLeveState == LevelManager.LevelState.SUCCESS)
        {
            LevelManager.LevelData = LevelManager.GetNextLevelData(LevelManager.LevelData);
        }
        NeedState = MenuUIManager.UIState.ShowMissionState;
        UnloadResources();
        this.LoadSceneName = "Main";
        Application.LoadLevel("Empty");
    }
    /// <summary>
    /// Same as the overload above, but the caller picks the menu state shown after returning.
    /// </summary>
    public void ExitGamein(MenuUIManager.UIState uiState)
    {
        gameState = GameState.NONE;
        Instance.DisableFeatureView();
        if (LevelManager.CurrentLeveState == LevelManager.LevelState.SUCCESS)
        {
            LevelManager.LevelData = LevelManager.GetNextLevelData(LevelManager.LevelData);
        }
        NeedState = uiState;
        UnloadResources();
        this.LoadSceneName = "Main";
        Application.LoadLevel("Empty");
    }
    public void StartAttack(Animal animal)
    {
        // Random.Range with int bounds leaves out the upper bound, so the count is 2, 3 or 4.
        NumButton = UnityEngine.Random.Range(2, 5);
        GameInUIManager.Instance.m_AnimalTarget = animal;
        GameInUIManager.Instance.SetState(GameInUIManager.State.GameAttackState);
    }

    /// <summary>
    /// Requires CreaterPlayer to have run first, because the player's weapon is set in right after
    /// the level starts.
    /// </summary>
    public void StartLevel()
    {
        EndCaseCamera();
        GameInUIManager.Instance.SetState(GameInUIManager.State.GamePlayState);
        LevelManager.StartLevel();
        gameState = GameState.PLAYING;
        player.SetWeaponIn();
    }

    /// <summary>
    /// Creates the Player object only once. While it exists, later calls just make its weapon
    /// visible again, until UnloadResources destroys it.
    /// </summary>
    public void CreaterPlayer()
    {
        if (player == null)
        {
            GameObject go = new GameObject("Player");
            player = go.AddComponent<Player>();
        }
        else
        {
            player.SetWeaponVisual(true);
        }
    }

    void Update()
    {
        switch (gameState)
        {
            case GameState.PLAYING:
                LevelManager.Update();
                break;
            default:
                break;
        }
    }
    void MemoryUseShow()
    {
    }
    #region 平台
    public void InitPlatform()
    {
        // Gets the running Android activity through UnityPlayer. In debug builds it is cleared
        // right after, so every native wrapper skips its call and uses its fallback.
        unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
      
        if (Debug.isDebugBuild)
        {
            currentActivity = null;
        }
        CreateBilling();
    }

    public void UpdatePlatform()
    {
    }

    /// <summary>
    /// Hides the native fake-loading overlay when an activity exists, then asks the ad wrapper for
    /// two full-screen ads with placement ids "10" and "11".
    /// </summary>
    public void ShowFullScreen()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalHideFakeLoading");
        }

        Debug.Log("+++ start fullads");
        Adunion4Unity.Instance.ShowFullScreenAd("10");
        Adunion4Unity.Instance.ShowFullScreenAd("11");
    }
    public void ShowGameInFullScreen()
    {
        Debug.Log("+++ game in fullads");
    }

    public void ShowFullScreenExit()
    {
        Debug.Log("+++ exit fullads");
    }

    public void DisableFullScreenExit()
    {
        Debug.Log("+++ close fullads");
    }

    /// <summary>
    /// Returns false for ad-free players or without an activity; otherwise the native side answers.
    /// </summary>
    public bool IsFullScreenSmallShowing()
    {
        if (!PlayerDataManager.ReadAddFree() && currentActivity != null)
        {
            return currentActivity.Call<bool>("internalIsFullScreenSmallShowing");
        }
        return false;
    }

    public bool IsFulScreenSmallReady()
    {
        if (!PlayerDataManager.ReadAddFree() && currentActivity != null)
        {
            return currentActivity.Call<bool>("internalIsFulScreenSmallReady");
        }
        return false;
    }

    public void showFeatureView(int viewId)
    {
        Debug.Log("+++ show banner");
        Adunion4Unity.Instance.ShowBanner("8");
    }

    public void DisableFeatureView()
    {
        Debug.Log("+++ close banner");
        Adunion4Unity.Instance.CloseBanner();
    }
    public void DirectToMoreGame()
    {
        Debug.Log("+++ moregame");
        Adunion4Unity.Instance.MoreGame();
    }

    public void Toatast(string message)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalShowTotal", message);
        }
    }

    public void DirectToMarket()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalDirectToMarket");
        }
    }

    public void CreateBilling()
    {
    }

    /// <summary>
    /// Returns -1 when no activity exists, so callers can tell a missing native time from a real
    /// one.
    /// </summary>
    public long GetServerTime()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<long>("getServerTime");
        }
        return -1;
    }

    /// <summary>
    /// The analytics event uses the product id from PlayerDataManager.string_49 at the same index,
    /// and it is sent even when the native purchase call is skipped.
    /// </summary>
    public void Purchase(int productIndex)
    {
        if ((currentActivity != null))
        {
            currentActivity.Call("purchase", productIndex);
        }

        FlurrySend(IapEvents, IapBuyClick, PlayerDataManager.string_49[productIndex]);
    }

    /// <summary>
    /// Both overloads only write a debug log; the event name, key and value are not used.
    /// </summary>
    public void FlurrySend(string eventName)
    {
        Debug.Log("+++ flurry send1");
    }

    public void FlurrySend(string eventName, string key, string value)
    {
        Debug.Log("+++ flurry send2");
    }

    public bool IsUnityAds()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("isUnityAds");
        }
        return false;
    }

    /// <summary>
    /// Converts the native time left (in milliseconds) into seconds still to wait, measured against
    /// 5000. Example: 2000 left gives (5000-2000)/1000 = 3. Any result at or below zero returns 0,
    /// as do ad-free players and a missing activity.
    /// </summary>
    public float WaitTime()
    {
        if (!PlayerDataManager.ReadAddFree() && currentActivity != null)
        {
            float waitTime = (5000f - currentActivity.Call<float>("internalGetLeftTime")) / 1000f;
            return waitTime > 0 ? waitTime : 0;
        }
        return 0;
    }
    #region NotifyLocal
    public void SetNotification(int id, long delay, string title, string message)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("SetNotification", id, delay, title, message);
        }
    }

    public void ClearNotification(int id)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("CancelNotification", id);
        }
    }

    public void RegisterEnergyNotification()
    {
        // The energy-full time in seconds becomes milliseconds. Example: 600 becomes 600000. Zero
        // or less registers nothing.
        long delay = PlayerDataManager.GetEnergyFullTimes() * 1000L;
        if (delay > 0)
        {
            SetNotification(notificationId++, delay, GameManger.GameTitle, "Your Hunting Pass is completely full.It's time to hunt!");
        }
    }

    /// <summary>
    /// Registers energy and upgrade notifications only when their settings are on, then return
    /// reminders for 1, 3 and 7 days out. The id counter is saved afterwards so the next Start can
    /// cancel them all.
    /// </summary>
    public void RegisterLocalNotification()
    {
        if (PlayerDataManager.ReadNotification(0))
        {
            RegisterEnergyNotification();
        }
        if (PlayerDataManager.ReadNotification(1))
        {
            RegisterImportTimeNotification();    
        }

        RegisterReturnGameNotification(1);
        RegisterReturnGameNotification(3);
        RegisterReturnGameNotification(7);
        PlayerDataManager.SaveRegisterLocalId(notificationId);
    }

    public void RemoveRegisterLocalNotification()
    {
          // Cancels ids 0 through count-1, the range handed out by the notificationId counter.
          int count = PlayerDataManager.GetRegisterLocalId();
          for (int i = 0; i < count; i++)
           {
               ClearNotification(i);
           }
     }

    public void RegisterImportTimeNotification()
    {
        ImportUpdateManager.UpdateWeaponInfo uinfo;
        // Takes the upgrade's remaining time in seconds and turns it into milliseconds; the update
        // info that comes back is not used here.
        long delay = ImportUpdateManager.Instance.AlramManagerRegister(out uinfo) * 1000L;
        if (delay > 0)
        {
            SetNotification(notificationId++, delay, GameManger.GameTitle, "Your hunting gear upgrade is finished.");
        }
    }

    public void RegisterReturnGameNotification(int days)
    {
        // Aims at 13:00 on the day that is the given number of days from now. Example: days=1 at
        // 10:00 gives 27 hours, 97200000 ms. TotalSeconds is cut to whole seconds before
        // multiplying by 1000.
        DateTime lastday = DateTime.Now.AddDays(days);//first day
        DateTime notifyTime = new DateTime(lastday.Year, lastday.Month, lastday.Day,13,00,00);
        TimeSpan ts = notifyTime - DateTime.Now;
        long delay = (long)ts.TotalSeconds*1000;
        if (delay > 0)
        {
            SetNotification(notificationId++, delay, GameManger.GameTitle, "Come back, more quests wait you to finish!");
        }
    }
    #endregion
    #endregion
    #region NotificationReceiver
    /// <summary>
    /// Stops any pending run first, so repeated calls within a second lead to a single unload and
    /// collect, one second after the last call.
    /// </summary>
    public void StartGc()
    {
        StopCoroutine("WaitTimeGc");
        StartCoroutine("WaitTimeGc");
    }

    private IEnumerator WaitTimeGc()
    {
        yield return new WaitForSeconds(1);
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    public void AddBuyPackage(string productName)
    {
        List<PackageData> list = DataManager.GetPackageDataList();
        int count = list.Count;
        PackageData packageData = null;
        for (int i = 0; i < count; i++)
        {
            // Matches the first package whose packageName, or weaponName when packageName is null,
            // appears inside the product name.
            string packageName = list[i].packageName ?? list[i].weaponName;
            if (productName.Contains(packageName))
            {
                packageData = list[i];
                break;
            }
        }

        if (packageData != null)
        {
            AddBuyPackage(packageData);
        }
        else
        {
            Debug.LogWarning("No Package item!!!!");
        }
    }


    public long GetElapsedRealTime()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<long>("getElapsedRealTime");
        }
        return -1;
    }

    /// <summary>
    /// Grants each part of the package: marks the weapon as owned and adds only the item and
    /// currency counts that are above zero.
    /// </summary>
    public void AddBuyPackage(PackageData packageData)
    {
        if (!string.IsNullOrEmpty(packageData.weaponName))
        {
            PlayerDataManager.SaveWeaponState(packageData.weaponName, 1);
        }
        if (packageData.drinkCount > 0)
        {
            PlayerDataManager.AddDrink(packageData.drinkCount);
        }
        if (packageData.batteryCount > 0)
        {
            PlayerDataManager.AddBattery(packageData.batteryCount);
        }
        if (packageData.summonerCount > 0)
        {
            PlayerDataManager.AddSummoner(packageData.summonerCount);
        }
        if (packageData.diamondCount > 0)
        {
            PlayerDataManager.AddConisTwo(packageData.diamondCount);
        }
        if (packageData.CoinCount > 0)
            PlayerDataManager.AddCoinsOne(packageData.CoinCount);
    }
    #endregion

    void OnApplicationFocus(bool hasFocus)
    {
        // Calls UpdateNoChangeTime only when the app regains focus, not when it loses it.
        if (hasFocus)
        {
            PlayerDataManager.UpdateNoChangeTime();
        }
    }

    void onPurcaseSuccess(string productId)
    {
        FlurrySend(IapEvents, IapBuyOk, productId);
        // Handles every string_49 entry equal to the product id, so the index i also selects the
        // pack amount below.
        for (int i = 0; i < PlayerDataManager.string_49.Length; i++)
        {
            if (productId.Equals(PlayerDataManager.string_49[i]))
            {
                // Any product except the 199 money and diamond packs also turns on ad-free and
                // closes the banner.
                if (!productId.Contains("money_199") && !productId.Contains("diamond_199"))
                {
                    PlayerDataManager.SetAddFree();
                    DisableFeatureView();
                }
                if (!productId.Contains("money") && !productId.Contains("diamond"))
                {
                    string packageName = string.Empty;
                    // Products that are neither money nor diamonds are bundles: ids containing
                    // "_499" map to "Newbie Pack", all others to the second pack name.
                    if (productId.Contains("_499"))
                    {
                        packageName = "Newbie Pack";
                    }
                    else
                    {
                        packageName = "Legdary Hunter Pack";
                    }


                    // With a menu present, the menu handles the granted pack. Otherwise it is
                    // granted directly through the name lookup in AddBuyPackage.
                    if (MenuUIManager.IsCreated)
                    {

                        MenuUIManager.Instance.PackageBuyOk(packageName);
                    }
                    else
                    {
                        AddBuyPackage(packageName);
                    }
                }
                else
                {
                    if (productId.Contains("money"))
                    {
                        PlayerDataManager.AddCoinsOne(PlayerDataManager.CoinsOnePackCounts[i]);
                    }
                    else
                    {
                        // Diamond amounts are read six entries lower than the product index.
                        // Example: product index 7 reads CoinsTwoPackCounts[1]. Money uses the
                        // index as is, and both are saved right away.
                        PlayerDataManager.AddConisTwo(PlayerDataManager.CoinsTwoPackCounts[i - 6]);
                    }
                    PlayerDataManager.Save();

                }
            }
        }
    }

    void onVideoCompleted(string result)
    {
        if (videoCompletedCallback != null)
        {
            videoCompletedCallback(result);
        }
    }

    void onFetchCompleted(string result)
    {
        // The result string is ignored here and in onVideoStarted; only onVideoCompleted passes it
        // on.
        if (fetchCompletedCallback != null)
        {
            fetchCompletedCallback();
        }
    }

    void onVideoStarted(string result)
    {
        if (videoStartedCallback != null)
        {
            videoStartedCallback();
        }
    }

    #region Ads
    /// <summary>
    /// Always returns true, with no check on ad-free status or a native activity.
    /// </summary>
    public bool CanShowUnityAds()
    {
        return true;
    }

    public void ShowUnityAds()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalShowUnityAds");
        }
    }


    /// <summary>
    /// Registers VideoCallback, which grants video reward 1, after requesting the ad on placement
    /// "18".
    /// </summary>
    public void ShowVideoAds_Cash()
    {
        Debug.Log("+++show video ads with cash");
        Adunion4Unity.Instance.ShowVideoAd("18");
        AdVedioCallBack.Instance.SetCallback(VideoCallback);
    }
    public void VideoCallback()
    {
        UITopMenu.Instance.GetVideoReward(1);
    }
    public void VideoCallback1()
    {
        UITopMenu.Instance.GetVideoReward(0);
    }
    /// <summary>
    /// Same ad placement as ShowVideoAds_Cash, but the registered VideoCallback1 grants video
    /// reward 0.
    /// </summary>
    public void ShowVideoAds_Gold()
    {
        Debug.Log("+++ show video ads with gold");
        Adunion4Unity.Instance.ShowVideoAd("18");
        AdVedioCallBack.Instance.SetCallback(VideoCallback1);
    }
    #endregion
}
