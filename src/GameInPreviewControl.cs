/*
 * This drives the screen shown before a level starts. Awake creates the player. For levels whose
 * animType is not Turn, Start hides either the car or the men depending on the game mode, runs the
 * showcase camera, fills the objective and reward labels, and handles the truck helper. For Turn
 * levels it starts the level at once. After that, any touch or mouse press starts the level,
 * unless the truck helper is active, in which case ClickStart must be called from elsewhere.
 */
using UnityEngine;

public class GameInPreviewControl : MonoBehaviour
{
    public UILabel RewardUILabel;
    public UILabel ObjectShowLabel;
    public GameObject UIPreviewButton;
    public GameObject UICar;
    public GameObject UIMen;

    public GameInPreviewControl()
    {
    }

    private void Awake()
    {
        SingletonDontDestoryUnity<GameManger>.Instance.CreaterPlayer();
    }

    private void Start()
    {
        LevelManager levelManager = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager;
        if (levelManager.LevelData.animType != LevelData.AnimType.Turn)
        {
            // The motion hunt and motion wave modes keep the car and hide the men. Every other
            // mode hides the car.
            if (levelManager.LevelData.gameMode != LevelData.GameMode.Motion_Hunt_Mode && levelManager.LevelData.gameMode != LevelData.GameMode.Motion_Wave_Mode)
            {
                UICar.SetActiveRecursively(false);
            }    
            else
            {
                UIMen.SetActiveRecursively(false);
            }
            
            StartCaseCamera();
            ShowObjectInfo();
            CheckGameHelper();
        }
        else
        {
            // Turn levels skip the showcase, the labels and the helper check entirely.
            SingletonDontDestoryUnity<GameManger>.Instance.StartLevel();
        }
		string levelName = levelManager.LevelData.LevelName;
		SingletonDontDestoryUnity<GameManger>.Instance.FlurrySend(GameManger.LevelEvents, "level_enter", levelName);
    }

    private void CheckGameHelper()
    {
        Debug.Log("+++ test 111");
        if(SingletonUnity<GameHelperManager>.Instance.GetHelperState(GameHelperManager.HelpState.TRUCK_STATE))
        {
            // While the truck help is active, this sets m_bPressBack and shows the truck showcase
            // step. Otherwise it shows the feature view instead.
            SingletonUnity<GameInUIManager>.Instance.m_bPressBack = true;
            SingletonUnity<GameHelperManager>.Instance.ShowHelpState(GameHelperManager.HELPINDEXSTATE.TRUCK_SHOW_CASE_STATE, false);
        } else {
            SingletonDontDestoryUnity<GameManger>.Instance.showFeatureView(1);
        }
    }

    private void OnEnable()
    {
        if (SingletonUnity<GameInUIManager>.IsCreated)
        {
            SingletonUnity<GameInUIManager>.Instance.OnGameInUIManagerEnterState += EnterState;
        }
    }

    private void OnDisable()
    {
        if (SingletonUnity<GameInUIManager>.IsCreated)
        {
            SingletonUnity<GameInUIManager>.Instance.OnGameInUIManagerEnterState -= EnterState;
        }
    }

    private void EnterState(GameInUIManager.State state)
    {
        if (state == GameInUIManager.State.GameOverState)
        {
        }
    }

    private void Update()
    {
        if(!SingletonUnity<GameHelperManager>.Instance.GetHelperState(GameHelperManager.HelpState.TRUCK_STATE))
        {
            // Input.touchCount stays above zero on every frame a finger is down, so ClickStart can
            // run on several frames in a row. GetMouseButtonDown fires only on the frame of the
            // press.
            if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
            {
                ClickStart();
            }
        }
    }

    public void ClickStart()
    {
        if(SingletonUnity<GameHelperManager>.Instance.GetHelperState(GameHelperManager.HelpState.TRUCK_STATE))
        {
            SingletonUnity<GameHelperManager>.Instance.SetHandEnable(false);
        }
        SingletonDontDestoryUnity<GameManger>.Instance.StartLevel();
        // This closes the feature view that CheckGameHelper may have opened.
        SingletonDontDestoryUnity<GameManger>.Instance.DisableFeatureView();
    }

    public void StartCaseCamera()
    {
        PlayerCamera playerCamera = SingletonUnity<PlayerCamera>.Instance;
        playerCamera.StartShowCase();
    }

    public void ShowObjectInfo()
    {
        LevelManager levelManager = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager;
        ObjectShowLabel.text = StringUtil.GetObjectInfoStr(levelManager);
        RewardUILabel.text = levelManager.LevelData.bounsValue.ToString();
    }
}
