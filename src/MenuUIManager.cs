using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton that owns the menu screens and the menu's own dialogs. SetState is the only place
/// that switches panels; it keeps a history of states so BackPreState can walk back more than one
/// step. The scene starts in LoadingState; UILoading moves on to the main menu.
/// </summary>
public class MenuUIManager : SingletonUnity<MenuUIManager>
{
    public enum UIState
    {
        LoadingState,
        MainMenuState,
        ShowMissionState,
        ShowWeaponState,
        ShopMenuState,
        ShopShowWeaponState,
        ShopWeaponUpgradeState,
        SpecialOfferWeaponState,
        SpecilaPackageInfoState,
        AchievementState,
        UnknowState
    }

    /// <summary>
    /// The panel of each state, indexed by UIState; two states may share one panel, and a state
    /// without a panel has null.
    /// </summary>
    public GameObject[] m_StatePanels;

    /// <summary>
    /// The menu camera's rim light; disabled in the scene until there is a menu weapon to light.
    /// </summary>
    public OutLine outLine;

    /// <summary>
    /// Raised with the state being left and the new state (as int), before the panels switch.
    /// </summary>
    public Action<UIState, int> ExitState;
    /// <summary>
    /// Raised with the new state, the state handlers see as previous, and the two parameters. The
    /// new state is already recorded, and its panel is active, so a panel that subscribes in its
    /// Awake hears its own state.
    /// </summary>
    public Action<UIState, UIState, object, object> EnterFourParmState;

    private class StateRecord
    {
        public UIState state;
        public object param1;
        public object param2;
    }

    private class DialogRecord
    {
        public int type;
        public GameObject dialog;
    }

    private UIState m_UIState = UIState.LoadingState;
    private object m_Param1;
    private object m_Param2;
    private List<StateRecord> m_History = new List<StateRecord>();
    private List<DialogRecord> m_Dialogs = new List<DialogRecord>();
    private bool m_bEventEnable = true;
    private bool m_bBackEnable = true;
    private GameObject m_WeaponObject;
    private string m_WeaponId;

    public LevelData SelectLevelData { get; set; }

    public UIState CurrentUIState
    {
        get { return m_UIState; }
    }

    /// <summary>
    /// Table id of the weapon shown in the menu.
    /// </summary>
    public string WeaponId
    {
        get { return m_WeaponId; }
    }

    /// <summary>
    /// The weapon model shown in the menu.
    /// </summary>
    public GameObject WeaponObject
    {
        get { return m_WeaponObject; }
    }

    /// <summary>
    /// Hides every panel but the loading screen, so the other panels wake only when their state
    /// is entered.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_UIState = UIState.LoadingState;
        ShowPanel(UIState.LoadingState);
    }

    public void SetState(UIState state)
    {
        ChangeState(state, m_UIState, null, null, true);
    }

    public void SetState(UIState state, object param1)
    {
        ChangeState(state, m_UIState, param1, null, true);
    }

    public void SetState(UIState state, object param1, object param2)
    {
        ChangeState(state, m_UIState, param1, param2, true);
    }

    public void SetState(UIState state, UIState previousState, object param1, object param2)
    {
        ChangeState(state, previousState, param1, param2, true);
    }

    /// <summary>
    /// Exit event, panel switch, state recorded, enter event, in that order. The main menu is the
    /// root of the history; re-entering the current state adds no history.
    /// </summary>
    private void ChangeState(UIState state, UIState previousState, object param1, object param2, bool remember)
    {
        UIState oldState = m_UIState;
        if (state == UIState.MainMenuState)
        {
            m_History.Clear();
        }
        else if (remember && oldState != state && oldState != UIState.LoadingState)
        {
            StateRecord record = new StateRecord();
            record.state = oldState;
            record.param1 = m_Param1;
            record.param2 = m_Param2;
            m_History.Add(record);
        }
        if (ExitState != null)
        {
            ExitState(oldState, (int)state);
        }
        ShowPanel(state);
        m_UIState = state;
        m_Param1 = param1;
        m_Param2 = param2;
        if (EnterFourParmState != null)
        {
            EnterFourParmState(state, previousState, param1, param2);
        }
        // The first arrival at the main menu goes on to the screen the last scene asked for.
        if (oldState == UIState.LoadingState && state == UIState.MainMenuState)
        {
            UIState needState = SingletonDontDestoryUnity<GameManger>.Instance.NeedState;
            if (needState != UIState.LoadingState && needState != UIState.MainMenuState && needState != UIState.UnknowState)
            {
                SetState(needState);
            }
        }
    }

    private void ShowPanel(UIState state)
    {
        if (m_StatePanels == null)
        {
            return;
        }
        GameObject target = (int)state < m_StatePanels.Length ? m_StatePanels[(int)state] : null;
        for (int i = 0; i < m_StatePanels.Length; i++)
        {
            if (m_StatePanels[i] != null && m_StatePanels[i] != target)
            {
                NGUITools.SetActive(m_StatePanels[i], false);
            }
        }
        if (target != null)
        {
            NGUITools.SetActive(target, true);
        }
    }

    /// <summary>
    /// Closes the top dialog (a menu dialog first, then a top-menu dialog), else returns to the
    /// previous state, else, on the main menu, opens the exit dialog.
    /// </summary>
    public void BackPreState()
    {
        if (!m_bEventEnable || !m_bBackEnable)
        {
            return;
        }
        PurgeDialogs();
        if (m_Dialogs.Count > 0)
        {
            CloseDialog(m_Dialogs[m_Dialogs.Count - 1]);
            return;
        }
        UITopMenu topMenu = SingletonUnity<UITopMenu>.Instance;
        if (topMenu != null && !topMenu.NoDialogOpen)
        {
            topMenu.CloseDialog();
            return;
        }
        if (m_History.Count > 0)
        {
            StateRecord record = m_History[m_History.Count - 1];
            m_History.RemoveAt(m_History.Count - 1);
            ChangeState(record.state, m_UIState, record.param1, record.param2, false);
            return;
        }
        if (m_UIState == UIState.MainMenuState)
        {
            OpenDialog(null, null, 6);
        }
    }

    /// <summary>
    /// A dialog without its own cancel is destroyed; a dialog added without an object (level
    /// loading) cannot be closed.
    /// </summary>
    private void CloseDialog(DialogRecord record)
    {
        if (record.dialog == null)
        {
            return;
        }
        switch (record.type)
        {
            case 0:
                record.dialog.GetComponent<UiDialog>().ClickNo();
                break;
            case (int)UIUpdateAssets.UIDialogType.CheckingAssets:
                record.dialog.GetComponent<UINecessaryDataDownload>().ClickCancel();
                break;
            case 6:
                record.dialog.GetComponent<UICloseDialog>().ClickNo();
                break;
            default:
                Destroy(record.dialog);
                break;
        }
        m_Dialogs.Remove(record);
    }

    /// <summary>
    /// Dialogs destroy themselves; their entries are dropped here.
    /// </summary>
    private void PurgeDialogs()
    {
        for (int i = m_Dialogs.Count - 1; i >= 0; i--)
        {
            if (m_Dialogs[i].type != (int)UIUpdateAssets.UIDialogType.LoadLevel && m_Dialogs[i].dialog == null)
            {
                m_Dialogs.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Opens a dialog prefab under the UI root and hands it its arguments: 0 yes/no, 2 asset
    /// check, 5 seven-day bonus (day), 6 exit, 8 pack bought (PackageData), 10 credits.
    /// </summary>
    public void OpenDialog(Action<object> yes, Action<object> no, int type, params object[] args)
    {
        string path = null;
        switch (type)
        {
            case 0: path = "UIDialog"; break;
            case (int)UIUpdateAssets.UIDialogType.CheckingAssets: path = "UINecessaryDataDownload"; break;
            case (int)UIUpdateAssets.UIDialogType.SevenDayBouns: path = "UISevenDayBouns"; break;
            case 6: path = "UICloseDialog"; break;
            case 8: path = "UIBuyPackageOk"; break;
            case 10: path = "UICreditsDialog"; break;
        }
        if (path == null)
        {
            return;
        }
        GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load(path)) as GameObject;
        gameObject.transform.parent = UIRoot.list[0].transform;
        gameObject.transform.localScale = Vector3.one;
        DialogRecord record = new DialogRecord();
        record.type = type;
        record.dialog = gameObject;
        m_Dialogs.Add(record);
        switch (type)
        {
            case 0:
                gameObject.GetComponent<UiDialog>().InitDialog(yes, no, args);
                break;
            case (int)UIUpdateAssets.UIDialogType.CheckingAssets:
                gameObject.GetComponent<UINecessaryDataDownload>().InitDialog();
                break;
            case (int)UIUpdateAssets.UIDialogType.SevenDayBouns:
                gameObject.GetComponent<UISevenDayBouns>().InitDialog((int)args[0]);
                break;
            case 8:
                gameObject.GetComponent<UIBuyPackageOk>().InitPackInfo((PackageData)args[0]);
                break;
        }
    }

    /// <summary>
    /// Records a dialog that has no object of its own, such as the level loading.
    /// </summary>
    public void AddDialog(int type)
    {
        DialogRecord record = new DialogRecord();
        record.type = type;
        m_Dialogs.Add(record);
    }

    /// <summary>
    /// Bookkeeping only: the dialog has destroyed itself.
    /// </summary>
    public void RemoveDialog(int type)
    {
        for (int i = m_Dialogs.Count - 1; i >= 0; i--)
        {
            if (m_Dialogs[i].type == type)
            {
                m_Dialogs.RemoveAt(i);
                return;
            }
        }
    }

    public void Toast(string message)
    {
        SingletonDontDestoryUnity<GameManger>.Instance.Toatast(message);
    }

    /// <summary>
    /// Replaces the weapon model shown in the menu with the table's weapon; no table, no weapon.
    /// </summary>
    public void CreateWeapon(WeaponTableData weaponTableData, Vector3 position, Vector3 eulerAngles, float scale)
    {
        if (m_WeaponObject != null)
        {
            Destroy(m_WeaponObject);
            m_WeaponObject = null;
        }
        if (weaponTableData == null)
        {
            return;
        }
        m_WeaponId = weaponTableData.BaseData.tableName;
        GameObject prefab = Singleton<WeaponFactroy>.Instance.LoadAsset(weaponTableData.CurrentData.weaponName);
        if (prefab == null)
        {
            return;
        }
        m_WeaponObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
        m_WeaponObject.transform.position = position;
        m_WeaponObject.transform.eulerAngles = eulerAngles;
        m_WeaponObject.transform.localScale = Vector3.one * scale;
        outLine.enabled = true;
        outLine.InitOtherLight();
    }

    /// <summary>
    /// Grants a bought pack (found by name as GameManger.AddBuyPackage finds it), saves it as bought,
    /// and opens the pack-bought dialog.
    /// </summary>
    public void PackageBuyOk(string productName)
    {
        List<PackageData> list = DataManager.GetPackageDataList();
        PackageData packageData = null;
        for (int i = 0; i < list.Count; i++)
        {
            string text = list[i].packageName ?? list[i].weaponName;
            if (productName.Contains(text))
            {
                packageData = list[i];
                break;
            }
        }
        if (packageData == null)
        {
            Debug.LogWarning("No Package item!!!!");
            return;
        }
        SingletonDontDestoryUnity<GameManger>.Instance.AddBuyPackage(packageData);
        packageData.isHaveBuy = true;
        PlayerDataManager.SavePackageBuy(packageData.packageName ?? packageData.weaponName);
        PlayerDataManager.Save();
        OpenDialog(null, null, 8, packageData);
        GameObject panel = m_StatePanels[(int)UIState.SpecilaPackageInfoState];
        if (panel != null)
        {
            panel.GetComponent<UIPackageInfo>().UpdatePackInfo(packageData);
        }
    }

    public void SetBackButtonEnable(bool enable)
    {
        m_bBackEnable = enable;
        UIButton button = SingletonUnity<UITopMenu>.Instance.gameObject_1.GetComponent<UIButton>();
        if (button != null)
        {
            button.isEnabled = enable;
        }
    }

    /// <summary>
    /// No clicks or back key while the level loads.
    /// </summary>
    public void SetEventDisEnable()
    {
        if (UICamera.current != null)
        {
            UICamera.current.eventReceiverMask = 0;
        }
        m_bEventEnable = false;
    }

    protected override void OnDestroy()
    {
        ExitState = null;
        EnterFourParmState = null;
        base.OnDestroy();
    }

    void Update()
    {
        // An upgrade whose time is up is finished by the upgrade screen, shown or not; while a
        // top-menu dialog is open (the speed-up tips) that dialog finishes it.
        ImportUpdateManager.UpdateWeaponInfo info;
        GameObject upgrade = m_StatePanels != null && m_StatePanels.Length > (int)UIState.ShopWeaponUpgradeState ? m_StatePanels[(int)UIState.ShopWeaponUpgradeState] : null;
        if (upgrade != null && SingletonUnity<UITopMenu>.Instance.NoDialogOpen && Singleton<ImportUpdateManager>.Instance.UpdateWaitTimeOk(out info))
        {
            upgrade.GetComponent<UIWeaponUpgradeMenu>().FinishUpgrade(info);
        }
        // Escape is the Android back key; the exit dialog handles it itself, and a tutorial step
        // (lockLevel of 2 or more) blocks it as it blocks the back button.
        if (Input.GetKeyDown(KeyCode.Escape) && SingletonUnity<UITopMenu>.Instance.lockLevel < 2)
        {
            PurgeDialogs();
            if (m_Dialogs.Count > 0 && m_Dialogs[m_Dialogs.Count - 1].type == 6)
            {
                return;
            }
            BackPreState();
        }
    }
}
