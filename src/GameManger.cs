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
    public int NumButton = 2;// 快速攻击次数

    public void InitCureve()
    {
        CameraMotionCurve = BulletMotionCurve;
    }

    public enum GameState { NONE, PLAYING }
    GameState gameState = GameState.NONE;
    Player player;
    public Player Player_0
    {
        get { return player; }
    }
    public MenuUIManager.UIState NeedState;

    public string String_0
    {
        get { return scenceName; }
        set { scenceName = value; }
    }

    LevelManager levelManager;
    public LevelManager LevelManager_0
    {
        get { return levelManager; }
    }
    public LevelManager LevelManager { get { return levelManager; } }
    public Player Player { get { return player; } }

    protected override void Awake()
    {
        base.Awake();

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
        Messager.evntLevelEnd += OnLevelEnd;
    }
    void Start()
    {
        
        RemoveRegisterLocalNotification();
    }

    protected override void OnDestroy()
    {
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
    public static AndroidJavaClass androidJavaClass_0;
    public static AndroidJavaObject androidJavaObject_0;
    public static bool bool_0;
    public static int EnumNewBall;
    private static int notificationId = 0;

    public static String string_0 = "LevelEvents";
    public static String string_1 = "WeaponStoreEvents";
    public static String string_2 = "WeaponUpgradeEvents";
    public static String string_3 = "upgrade_notification_dialog_tips";
    public static String string_4 = "upgrade_notification_dialog_tips_yes";
    public static String string_5 = "jump_weapon_import_click";
    public static String string_6 = "jump_weapon_import_ok";
    public static String string_7 = "AchievementEvent";
    public static String string_8 = "SevendDayReward";
    public static String string_9 = "LimitTimeOfferEvents";
    public static String string_10 = "XPEvents";
    public static String string_11 = "PropUseEvents";
    public static String string_12 = "battery_use";
    public static String string_13 = "battery_buy";
    public static String string_14 = "drink_use";
    public static String string_15 = "drink_buy";
    public static String string_16 = "summoner_use";
    public static String string_17 = "summoner_buy";
    public static String string_18 = "EnergyEvents";
    public static String string_19 = "energy_notification_dialog_tips";
    public static String string_20 = "energy_notification_dialog_tips_yes";
    public static String string_21 = "energy_empty_tips";
    public static String string_22 = "jump_energy_buy";
    public static String string_23 = "energy_buy_Click";
    public static String string_24 = "energy_buy_ok";
    public static String string_25 = "IapEvents";
    public static String string_26 = "jump_diamond_direct";
    public static String string_27 = "jump_money_direct";
    public static String string_28 = "jump_diamond_weapon"; 
    public static String string_29 = "jump_diamond_upgrade";
    public static String string_30 = "jump_money_weapon";
    public static String string_31 = "jump_money_upgrade";
    public static String string_32 = "iap_buy_ok";
    public static String string_33 = "iap_buy_click";
    public static String string_34 = "rate_tips";
    public static String string_35 = "rate_click";
    public static String string_36 = "flurryAdsEvent";
    public static String string_37 = "more_game_click";

    public static String string_38 = "Wild Hunter";
    public static Action<string> action_0;//视频广告完成回调
    public static Action action_1;//缓存完成
    public static Action action_2;//广告开始播放回调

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
        yield return null;
        LevelInternalEnd(levelState);
    }
    public void LevelInternalEnd(LevelManager.LevelState levelState)
    {
        if (PlayerDataManager.GetGameHelper() > 2)
        {
            PlayerDataManager.playCount += 1;
        }
        AudioManager.Instance.Stop(AudioManager.Bgm_Animal_Run1, 0.5f);
        AudioManager.Instance.Stop(AudioManager.Bgm_Animal_Run2, 0.5f);
        AudioManager.Instance.Stop(AudioManager.Bgm_Drive_Hunt, 0.5f);

        gameState = GameState.NONE;
        if (GameInUIManager.IsCreated)
        {
            if (levelState == LevelManager.LevelState.SUCCESS)
            {
                GameInUIManager.Instance.SetState(GameInUIManager.State.GameOverState);
                AudioManager.Instance.PlaySound(AudioManager.UI_Success, 0.5f, 0.0f);

                PlayerDataManager.RemoveGameFaiure();
                Instance.FlurrySend(string_0, "level_success", LevelManager_0.LevelData_0.LevelName);
                if (LevelManager_0.LevelData_0.missionMode == LevelData.MissionMode.LevelMode)
                {
                    // Save next region.
                    PlayerDataManager.AddRegionLevelName(LevelManager_0.LevelData_0.RegionName + LevelManager_0.LevelData_0.missionMode);
                    AchievementManager.Instance.AddChievementRegionFinish(LevelManager_0.LevelData_0);
                    if (GameManger.Instance.LevelManager_0.GetCurrentMissionByMode(LevelManager_0.LevelData_0.RegionName, LevelData.MissionMode.LevelMode) == null)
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
                else if (LevelManager_0.LevelData_0.missionMode == LevelData.MissionMode.ChallengeMode ||
                    LevelManager_0.LevelData_0.missionMode == LevelData.MissionMode.SpecialMode ||
                    LevelManager_0.LevelData_0.missionMode == default(LevelData.MissionMode))
                {
                    // Save Challenge mission.
                    if (PlayerDataManager.countChallengeProgress)
                    {
                        PlayerDataManager.AddRegionLevelName(LevelManager_0.LevelData_0.RegionName + LevelManager_0.LevelData_0.missionMode);
                    }
                    else
                    {
                        LevelManager_0.UpdateRandomMission(PlayerDataManager.GetCurrentRegionName(), LevelManager_0.LevelData_0);
                    }
                }
            }
            else
            {
                PlayerDataManager.AddGameFaiure();
                if (PerformanceManager.Instance.GetCurrentPerFormanceLevel() != PerformanceManager.PerformanceLevel.Low && (LevelManager_0.LevelData_0.LevelName == PlayerDataManager.TruckHelpLevel ||
                    LevelManager_0.LevelData_0.LevelName == PlayerDataManager.ShotHelpLevel ||
                    LevelManager_0.LevelData_0.LevelName == PlayerDataManager.ThermalHelpLevel))
                {
                    GameInUIManager.Instance.SetState(GameInUIManager.State.GameHelpOverState);
                }
                else
                {
                    // Show
                    if (LevelManager_0.LevelData_0.goal != 1 && LevelManager_0.Int32_0 != 0 && !GameHelperManager.Instance.GetHelperState(GameHelperManager.HelpState.TRUCK_STATE))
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
                Instance.FlurrySend(string_0, "level_fail", LevelManager_0.LevelData_0.LevelName);
                
            }

            if (Player_0 != null)
                Player_0.LevelEnd();
        }
        PlayerCamera playerCamera = PlayerCamera.Instance;
        playerCamera.Single_5 = 0.0f;
        playerCamera.transform.parent = null;
        playerCamera.SetCameraState(PlayerCamera.State.Play);
        ViewManager.Instance.SetDefaultMode();
        if (SpecialLevelManager.IsCreated)
        {
            Destroy(SpecialLevelManager.Instance.gameObject);
        }

    }

    public void UnloadResources()
    {
        CancelInvoke("UnloadResources");
        List<Animal> list = ListedUnity<Animal>.List;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
            {
                Destroy(list[i].gameObject);
            }
        }
        ListedUnity<Animal>.Clear();
        if (player != null)
        {
            player.LevelEnd();
            player.DestroyWeapon();
            Destroy(player.gameObject);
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
        SetLevel(levelData, 1.5f);
    }

    public void SetLevel(LevelData levelData, float delay)
    {
        Instance.DisableFeatureView();
        NeedState = MenuUIManager.UIState.MainMenuState;
        LevelManager_0.LevelData_0 = levelData;
        PlayerDataManager.UsePlayerEnergy(levelData.energyCost, false);
        this.String_0 = LevelManager_0.LevelData_0.ScenceName;
        PlayerDataManager.string_42 = string.Empty;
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
    private IEnumerator StartNextScence(float delay)
    {
        yield return new WaitForSeconds(delay);
        Application.LoadLevel("Empty");
    }

    public void SetNext()
    {
        Instance.DisableFeatureView();
        LevelManager_0.LevelData_0 = LevelManager_0.GetNextLevelData(LevelManager_0.LevelData_0);
        NeedState = MenuUIManager.UIState.ShowMissionState;
        this.String_0 = "Main";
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
        if (LevelManager_0.CurrentLeveState == LevelManager.LevelState.SUCCESS)
        {
            LevelManager_0.LevelData_0 = LevelManager_0.GetNextLevelData(LevelManager_0.LevelData_0);
        }
        NeedState = MenuUIManager.UIState.ShowMissionState;
        UnloadResources();
        this.String_0 = "Main";
        Application.LoadLevel("Empty");
    }
    public void ExitGamein(MenuUIManager.UIState uiState)
    {
        gameState = GameState.NONE;
        Instance.DisableFeatureView();
        if (LevelManager_0.CurrentLeveState == LevelManager.LevelState.SUCCESS)
        {
            LevelManager_0.LevelData_0 = LevelManager_0.GetNextLevelData(LevelManager_0.LevelData_0);
        }
        NeedState = uiState;
        UnloadResources();
        this.String_0 = "Main";
        Application.LoadLevel("Empty");
    }
    public void StartAttack(Animal animal)
    {
        NumButton = UnityEngine.Random.Range(2, 5);
        GameInUIManager.Instance.animal_0 = animal;
        GameInUIManager.Instance.SetState(GameInUIManager.State.GameAttackState);
    }

    public void StartLevel()
    {
        EndCaseCamera();
        GameInUIManager.Instance.SetState(GameInUIManager.State.GamePlayState);
        LevelManager_0.StartLevel();
        gameState = GameState.PLAYING;
        player.SetWeaponIn();
    }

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
                LevelManager_0.Update();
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
        androidJavaClass_0 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        androidJavaObject_0 = androidJavaClass_0.GetStatic<AndroidJavaObject>("currentActivity");
      
        if (Debug.isDebugBuild)
        {
            androidJavaObject_0 = null;
        }
        CreateBilling();
    }

    public void UpdatePlatform()
    {
    }

    public void ShowFullScreen()
    {
        if (androidJavaObject_0 != null)
        {
            androidJavaObject_0.Call("internalHideFakeLoading");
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

    public bool IsFullScreenSmallShowing()
    {
        if (!PlayerDataManager.ReadAddFree() && androidJavaObject_0 != null)
        {
            return androidJavaObject_0.Call<bool>("internalIsFullScreenSmallShowing");
        }
        return false;
    }

    public bool IsFulScreenSmallReady()
    {
        if (!PlayerDataManager.ReadAddFree() && androidJavaObject_0 != null)
        {
            return androidJavaObject_0.Call<bool>("internalIsFulScreenSmallReady");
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
        if (androidJavaObject_0 != null)
        {
            androidJavaObject_0.Call("internalShowTotal", message);
        }
    }

    public void DirectToMarket()
    {
        if (androidJavaObject_0 != null)
        {
            androidJavaObject_0.Call("internalDirectToMarket");
        }
    }

    public void CreateBilling()
    {
    }

    public long GetServerTime()
    {
        if (androidJavaObject_0 != null)
        {
            return androidJavaObject_0.Call<long>("getServerTime");
        }
        return -1;
    }

    public void Purchase(int productIndex)
    {
        if ((androidJavaObject_0 != null))
        {
            androidJavaObject_0.Call("purchase", productIndex);
        }

        FlurrySend(string_25, string_33, PlayerDataManager.string_49[productIndex]);
    }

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
        if (androidJavaObject_0 != null)
        {
            return androidJavaObject_0.Call<bool>("isUnityAds");
        }
        return false;
    }

    public float WaitTime()
    {
        if (!PlayerDataManager.ReadAddFree() && androidJavaObject_0 != null)
        {
            float waitTime = (5000f - androidJavaObject_0.Call<float>("internalGetLeftTime")) / 1000f;
            return waitTime > 0 ? waitTime : 0;
        }
        return 0;
    }
    #region NotifyLocal
    public void SetNotification(int id, long delay, string title, string message)
    {
        if (androidJavaObject_0 != null)
        {
            androidJavaObject_0.Call("SetNotification", id, delay, title, message);
        }
    }

    public void ClearNotification(int id)
    {
        if (androidJavaObject_0 != null)
        {
            androidJavaObject_0.Call("CancelNotification", id);
        }
    }

    public void RegisterEnergyNotification()
    {
        long delay = PlayerDataManager.GetEnergyFullTimes() * 1000L;
        if (delay > 0)
        {
            SetNotification(notificationId++, delay, GameManger.string_38, "Your Hunting Pass is completely full.It's time to hunt!");
        }
    }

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
          int count = PlayerDataManager.GetRegisterLocalId();
          for (int i = 0; i < count; i++)
           {
               ClearNotification(i);
           }
     }

    public void RegisterImportTimeNotification()
    {
        ImportUpdateManager.UpdateWeaponInfo uinfo;
        long delay = ImportUpdateManager.Instance.AlramManagerRegister(out uinfo) * 1000L;
        if (delay > 0)
        {
            SetNotification(notificationId++, delay, GameManger.string_38, "Your hunting gear upgrade is finished.");
        }
    }

    public void RegisterReturnGameNotification(int days)
    {
        DateTime lastday = DateTime.Now.AddDays(days);//first day
        DateTime notifyTime = new DateTime(lastday.Year, lastday.Month, lastday.Day,13,00,00);
        TimeSpan ts = notifyTime - DateTime.Now;
        long delay = (long)ts.TotalSeconds*1000;
        if (delay > 0)
        {
            SetNotification(notificationId++, delay, GameManger.string_38, "Come back, more quests wait you to finish!");
        }
    }
    #endregion
    #endregion
    #region NotificationReceiver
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
            string text = list[i].packageName ?? list[i].weaponName;
            if (productName.Contains(text))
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
        if (androidJavaObject_0 != null)
        {
            return androidJavaObject_0.Call<long>("getElapsedRealTime");
        }
        return -1;
    }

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
        if (hasFocus)
        {
            PlayerDataManager.UpdateNoChangeTime();
        }
    }

    void onPurcaseSuccess(string productId)
    {
        FlurrySend(string_25, string_32, productId);
        for (int i = 0; i < PlayerDataManager.string_49.Length; i++)
        {
            if (productId.Equals(PlayerDataManager.string_49[i]))
            {
                if (!productId.Contains("money_199") && !productId.Contains("diamond_199"))
                {
                    PlayerDataManager.SetAddFree();
                    DisableFeatureView();
                }
                if (!productId.Contains("money") && !productId.Contains("diamond"))
                {
                    string packageName = string.Empty;
                    if (productId.Contains("_499"))
                    {
                        packageName = "Newbie Pack";
                    }
                    else
                    {
                        packageName = "Legdary Hunter Pack";
                    }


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
                        PlayerDataManager.AddConisTwo(PlayerDataManager.CoinsTwoPackCounts[i - 6]);
                    }
                    PlayerDataManager.Save();

                }
            }
        }
    }

    void onVideoCompleted(string result)
    {
        if (action_0 != null)
        {
            action_0(result);
        }
    }

    void onFetchCompleted(string result)
    {
        if (action_1 != null)
        {
            action_1();
        }
    }

    void onVideoStarted(string result)
    {
        if (action_2 != null)
        {
            action_2();
        }
    }

    #region Ads
    public bool CanShowUnityAds()
    {
        return true;
    }

    public void ShowUnityAds()
    {
        if (androidJavaObject_0 != null)
        {
            androidJavaObject_0.Call("internalShowUnityAds");
        }
    }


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
    public void ShowVideoAds_Gold()
    {
        Debug.Log("+++ show video ads with gold");
        Adunion4Unity.Instance.ShowVideoAd("18");
        AdVedioCallBack.Instance.SetCallback(VideoCallback1);
    }
    #endregion
}
