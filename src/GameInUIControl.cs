/*
 * Runs the in-game HUD for the player's weapon, props and camera. Each frame, Update turns the two
 * walk-button toggles into Player.MoveDirection, refreshes the drink, battery, bullet and
 * hit-count labels when their cached value changes, passes touch or mouse drags to PlayerCamera,
 * updates the timer and the crosshair animal name, and enables or disables the shoot, scope and
 * reload buttons from the weapon state. Button click handlers call into Player, PlayerDataManager
 * and GameInUIManager. EnterState is subscribed in OnEnable; each time the UI manager enters
 * GamePlayState it resets cached flags and calls SetGameHelper, which hides HUD pieces for the
 * current tutorial step. The player field is only assigned in Start.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GameInUIControl : MonoBehaviour
{
	/// <summary>
	/// Walk toggle stored as exactly 0f or 1f. ClickLeftGoButton flips it, Update compares it with
	/// those exact values and forces it back to 0 whenever the button is hidden.
	/// </summary>
	private float isLeftGoButtonPress;

	private float isRightGoButtonPress;

	/// <summary>
	/// Last pointer position of the drag in progress. Vector2.zero marks that no drag sample exists
	/// yet, and the desktop path in SetTouchEvent relies on this.
	/// </summary>
	private Vector2 mouseAxis;

	/// <summary>
	/// Per-frame drag delta handed to PlayerCamera.OnTouchInput.
	/// </summary>
	private Vector3 inputValue;

	public GameObject ScopeSight;

	public GameObject LeftGoGameObject;

	public GameObject RightGoGameObject;

	public GameObject ShotButtonGameObject;

	public GameObject SightButtonGameObject;

	public GameObject BulletInfoGameObject;

	public GameObject ShotButtonBgGameObject;

	public GameObject UIPauseGameObject;

	public GameObject UILoadGameObject;

	public GameObject UIDrinkGameObject;

	public GameObject UIInfraredGameObject;

	public GameObject UIBatteryGameObject;

	public Transform UIDrinkBgTrans;

	public UISprite InfraredIconTips;

	public UISprite InfraredBkTips;

	private UIButton LeftButton;

	private UIButton RightButton;

	private UIButton Button_Short;

	private UIButton Button_Sight;

	public UIButton GrenadeButton;

	public UIButton NightVisionButton;

	private Player player;

	public UILabel UIMaxBulletLabel;

	public UILabel UICurrentBulletLabel;

	public UILabel UILabelshowObjectData;

	public UILabel UIDrinkLabel;

	public GameObject UIDrinkInfo;

	public TweenAlpha UIDrinkInfoAlpha;

	public UILabel UIBatteryLabel;

	public GameObject UIBatteryInfo;

	public TweenAlpha UIBatteryInfoAlpha;

	public ParticleSystem UIBatterySystem;

	public UISlider InfraredSlider;

	public UIButton UIDrinkButton;

	public UIButton UIReloadButton;

	public UIButton UIBatteryButton;

	public UILabel UIGameProggressTime;

	private float gameProgressTime;

	/// <summary>
	/// Time.time of the last countdown tick sound. float.MaxValue stops any further ticks.
	/// </summary>
	private float lastTickTime;

	public UILabel ShowAnimaNameLabel;

	private Animal lastShowAnimal;

	/// <summary>
	/// Sprite state last applied by SetBatteryState. It starts false, so a first call with false
	/// leaves the scene's sprites untouched.
	/// </summary>
	private bool isBatteryState;

	/// <summary>
	/// Set by ClickUseBattery. EnterState and Update pass its negation to ShowBatteryInfo, so once
	/// a battery has been used the tips panel is no longer reopened.
	/// </summary>
	private bool isWaitUsingBattery;

	private bool isBatteryMinState;

	/// <summary>
	/// Armed by SetGameHelper for the stun-grenade tutorial. UpdateGameProgress uses it once, when
	/// level progress reaches 1.
	/// </summary>
	private bool isBackStunGrenadeTips;

	private float lastShotButtonTime;

	/// <summary>
	/// Shoot toggle. Each ClickShotButton call flips it. While it is true and the weapon is
	/// automatic, UpdateShotButton resends Shoot every frame.
	/// </summary>
	private bool isClickShot;

	/// <summary>
	/// fingerId of the Android touch that owns the camera drag, or -1 when no finger owns it.
	/// </summary>
	private int currentTouchNumber = -1;

	private int currentLeftButtonID = -1;

	private int currentRightButtonID = -1;

	/// <summary>
	/// Cached values start at -1 so the first comparison with a real count differs and the label is
	/// written on the first frame.
	/// </summary>
	private int currentBulletNumber = -1;

	private int currentObjectState = -1;

	/// <summary>
	/// Reused for every timer string. Its Length is reset to 0 before each build.
	/// </summary>
	private StringBuilder timeStringBuilder = new StringBuilder(256);

	private int currentDrinkNumber = -1;

	private int currentBatteryNumber = -1;

	/// <summary>
	/// When false, Update never re-shows the infrared and battery panels. Tutorial branches and low
	/// performance clear it.
	/// </summary>
	private bool backObjectInfo = true;

	private int currentHelpStep = -1;

	public void UpdateDrinkInfo()
	{
		// Polled every frame. The label is only rewritten when the stored drink count differs from
		// the cache.
		if (currentDrinkNumber != PlayerDataManager.GetCurrentDrink())
		{
			currentDrinkNumber = PlayerDataManager.GetCurrentDrink();
			// An empty stock shows "+", because tapping it then opens the buy screen from
			// ClickUseDrink.
			if (currentDrinkNumber == 0)
			{
				UIDrinkLabel.text = "+";
			}
			else
			{
				UIDrinkLabel.text = currentDrinkNumber.ToString();
			}
		}
	}

	public void ShowObjectInfo()
	{
		LevelManager levelManager = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager;
		// Rebuilds the objective label only when HitCount changes, not every frame.
		if (currentObjectState != levelManager.HitCount)
		{
			UILabelshowObjectData.text = StringUtil.GetPlayingObjectInfoStr(levelManager);
			currentObjectState = levelManager.HitCount;
			// The first hit during the truck-shot tutorial step moves the tutorial to its next
			// step.
			if (currentObjectState == 1 && SingletonUnity<GameHelperManager>.Instance.IsHelpIndexState(GameHelperManager.HELPINDEXSTATE.TRUCK_SHOT_STATE))
			{
				SingletonUnity<GameHelperManager>.Instance.ShowHelpState(GameHelperManager.HELPINDEXSTATE.TRUCK_SHOT_NEXT_STATE);
			}
		}
	}

	public void FinishDrinkAnim()
	{
		UIDrinkInfo.SetActiveRecursively(false);
	}

	public void ClickUseDrink()
	{
		// While the stun-grenade tutorial step is showing, this undoes StunGrenadeTips. It
		// restores time scale 1 after that method set it to 0, hides the helper overlays, releases
		// the back button, shows pause again and records the energy help as done.
		if (PlayerDataManager.GetHelpUseEnergy() && SingletonUnity<GameHelperManager>.Instance.IsHelpIndexState(GameHelperManager.HELPINDEXSTATE.STUN_GRENADE_STATE))
		{
			Time.timeScale = 1f;
			SingletonUnity<GameHelperManager>.Instance.SetBkGameObject(false);
			SingletonUnity<GameHelperManager>.Instance.SetDialogEnable(false);
			SingletonUnity<GameHelperManager>.Instance.SetHandEnable(false);
			SingletonUnity<GameInUIManager>.Instance.m_bPressBack = false;
			UIPauseGameObject.SetActiveRecursively(true);
			PlayerDataManager.SetHelpUseEnergy();
		}
		if (player.isCanUseProp())
		{
			// With no grenades left, the buy screen opens with m_GameBuyType set to 0. ClickUseBattery
			// uses 1 for the same screen.
			if (PlayerDataManager.UseCurrentDrink())
			{
				player.UseStunGrenade();
				// Camera shake is cleared when a grenade is used.
				SingletonUnity<PlayerCamera>.Instance.Shake = 0f;
				Singleton<AchievementManager>.Instance.AddAchievementDrink();
				LevelData lastPlayLevelData = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager.LevelData;
				SingletonDontDestoryUnity<GameManger>.Instance.FlurrySend(GameManger.PropUseEvents, GameManger.DrinkUse, lastPlayLevelData.LevelName);
			}
			else
			{
				SingletonUnity<GameInUIManager>.Instance.m_GameBuyType = 0;
				SingletonUnity<GameInUIManager>.Instance.SetState(GameInUIManager.State.GameBuyState);
			}
		}
	}

	public void InfraredOnClick()
	{
		if (player.isCanUseProp())
		{
			// Turning vision off returns early, so the thermal tutorial only advances when vision
			// is turned on.
			if (SingletonUnity<ViewManager>.Instance.ViewMode == InfraredManager.ViewMode.Infrared)
			{
				player.UseNightVision(false);
				return;
			}
			player.UseNightVision(true);
			if (SingletonUnity<GameHelperManager>.Instance.IsHelpIndexState(GameHelperManager.HELPINDEXSTATE.THERMAL_STATE_CLICK_THERMAL))
			{
				SingletonUnity<GameHelperManager>.Instance.ShowHelpState(GameHelperManager.HELPINDEXSTATE.THERMAL_STATE_OPEN_SIGHT_STATE, 1f, 0f, false);
				SightButtonGameObject.SetActiveRecursively(true);
				SingletonUnity<GameHelperManager>.Instance.AddPanel(SightButtonGameObject, 14);
			}
		}
	}

	public void ShowBatteryInfo(bool isOpenBatteryTips)
	{
		// True opens the tips panel and stops the particles. False leaves the panel as it is and
		// starts emission. Both cases set the label, showing "+" for a count of zero or below.
		if (isOpenBatteryTips)
		{
			UIBatteryInfo.SetActiveRecursively(true);
			UIBatterySystem.enableEmission = false;
			if (PlayerDataManager.GetCurrentBattery() > 0)
			{
				UIBatteryLabel.text = PlayerDataManager.GetCurrentBattery().ToString();
			}
			else
			{
				UIBatteryLabel.text = "+";
			}
		}
		else
		{
			UIBatterySystem.enableEmission = true;
			if (PlayerDataManager.GetCurrentBattery() > 0)
			{
				UIBatteryLabel.text = PlayerDataManager.GetCurrentBattery().ToString();
			}
			else
			{
				UIBatteryLabel.text = "+";
			}
		}
		// On low performance the infrared and battery panels are hidden. Clearing backObjectInfo
		// stops Update from showing them again.
		if (Singleton<PerformanceManager>.Instance.GetCurrentPerFormanceLevel() <= PerformanceManager.PerformanceLevel.Low)
		{
			backObjectInfo = false;
			NGUITools.SetActive(UIInfraredGameObject, false);
			NGUITools.SetActive(UIBatteryGameObject, false);
		}
	}

	public void UpdateBatteryInfo()
	{
		// Same change-only polling as UpdateDrinkInfo, but any count of zero or below shows "+".
		if (currentBatteryNumber != PlayerDataManager.GetCurrentBattery())
		{
			currentBatteryNumber = PlayerDataManager.GetCurrentBattery();
			if (currentBatteryNumber > 0)
			{
				UIBatteryLabel.text = currentBatteryNumber.ToString();
			}
			else
			{
				UIBatteryLabel.text = "+";
			}
		}
	}

	public void ClickUseBattery()
	{
		// UseCurrentBattery both checks and consumes. On failure the buy screen opens with buy
		// type 1 and nothing else changes.
		if (!PlayerDataManager.UseCurrentBattery())
		{
			SingletonUnity<GameInUIManager>.Instance.m_GameBuyType = 1;
			SingletonUnity<GameInUIManager>.Instance.SetState(GameInUIManager.State.GameBuyState);
			return;
		}
		// On success it fades the info panel, starts sight charging, switches the tips into
		// emission mode and disables the button.
		UIBatteryInfoAlpha.enabled = true;
		UIBatteryInfoAlpha.PlayForward();
		player.Weapon.Sight.IsCharging = true;
		isWaitUsingBattery = true;
		ShowBatteryInfo(false);
		UIBatteryButton.enabled = false;
		Singleton<AchievementManager>.Instance.AddAchievementBattery();
		LevelData lastPlayLevelData = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager.LevelData;
		SingletonDontDestoryUnity<GameManger>.Instance.FlurrySend(GameManger.PropUseEvents, GameManger.BatteryUse, lastPlayLevelData.LevelName);
	}

	public void FinishBatterAnim()
	{
		UIBatteryInfo.SetActiveRecursively(false);
	}

	public void SetBatteryState(bool isElectrity)
	{
		// Sprites are swapped only when the state changes.
		if (isBatteryState != isElectrity)
		{
			if (!isElectrity)
			{
				InfraredIconTips.spriteName = "UI_Game_infrared_noelectricity_icon";
				InfraredBkTips.spriteName = "UI_Game_infrared_noelectricity";
			}
			else
			{
				InfraredIconTips.spriteName = "UI_Game_infrared_electricity_icon";
				InfraredBkTips.spriteName = "UI_Game_infrared_electricity_1";
			}
			isBatteryState = isElectrity;
		}
	}

	public void IsNeedCloseLeftButtonTips()
	{
	}

	public void ClickLeftGoButton()
	{
		// Each call flips the toggle and records or clears the NGUI touch ID. Update turns the
		// left and right flags into a move direction.
		if (isLeftGoButtonPress == 0f)
		{
			isLeftGoButtonPress = 1f;
			currentLeftButtonID = UICamera.currentTouchID;
		}
		else
		{
			isLeftGoButtonPress = 0f;
			currentLeftButtonID = -1;
		}
	}

	public void ClickRightGoButton()
	{
		if (isRightGoButtonPress == 0f)
		{
			isRightGoButtonPress = 1f;
			currentRightButtonID = UICamera.currentTouchID;
		}
		else
		{
			isRightGoButtonPress = 0f;
			currentRightButtonID = -1;
		}
	}

	public void ClickSightButton()
	{
		// While the shot tutorial is active, the scope only opens on the step that asks for it.
		if (!SingletonUnity<GameHelperManager>.Instance.GetHelperState(GameHelperManager.HelpState.SHOT_STATE) || SingletonUnity<GameHelperManager>.Instance.IsHelpIndexState(GameHelperManager.HELPINDEXSTATE.SHOT_STATE_OPEN_SIGHT_STATE))
		{
			SingletonDontDestoryUnity<GameManger>.Instance.Player.SetTouchEvent(Player.TouchEvent.Sight);
			if (SingletonUnity<GameHelperManager>.Instance.IsHelpIndexState(GameHelperManager.HELPINDEXSTATE.THERMAL_STATE_OPEN_SIGHT_STATE))
			{
				SingletonUnity<GameHelperManager>.Instance.ShowHelpState(GameHelperManager.HELPINDEXSTATE.THERMAL_STATE_SHOT_STATE, 0.6f, 0f, false);
			}
		}
	}

	public void ClickLoadButton()
	{
		SingletonDontDestoryUnity<GameManger>.Instance.Player.SetTouchEvent(Player.TouchEvent.Load);
	}

	public void ClickShotButton()
	{
		// Calls alternate. The first sends Shoot and sets isClickShot, the next clears it. During
		// truck, shot or thermal-shot tutorial steps the helper hand and dialog are hidden first.
		if (!isClickShot)
		{
			if (SingletonUnity<GameHelperManager>.Instance.GetHelperState(GameHelperManager.HelpState.TRUCK_STATE) || SingletonUnity<GameHelperManager>.Instance.GetHelperState(GameHelperManager.HelpState.SHOT_STATE) || SingletonUnity<GameHelperManager>.Instance.IsHelpIndexState(GameHelperManager.HELPINDEXSTATE.THERMAL_STATE_SHOT_STATE))
			{
				SingletonUnity<GameHelperManager>.Instance.SetHandEnable(false);
				SingletonUnity<GameHelperManager>.Instance.SetDialogEnable(false);
			}
			isClickShot = true;
			SingletonDontDestoryUnity<GameManger>.Instance.Player.SetTouchEvent(Player.TouchEvent.Shoot);
		}
		else
		{
			isClickShot = false;
		}
	}

	/// <summary>
	/// Converts by repeated subtraction and leaves the remainder in seconds. With 135 it returns 2
	/// and leaves seconds at 15.
	/// </summary>
	private int SecondToMinute(ref int seconds)
	{
		int result = 0;
		while (seconds >= 60)
		{
			result++;
			seconds -= 60;
		}
		return result;
	}

	private void UpdateGameProgress()
	{
		LevelManager lm = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager;
		timeStringBuilder.Length = 0;
		float levelTime = lm.LevelTime;
		// Example: LevelTime 75.456 gives second 75, third field floor(45.6) = 45 hundredths,
		// minute 1, second 15, so the text is "01:15.45".
		int second = Mathf.FloorToInt(levelTime);
		int millisecond = Mathf.FloorToInt((levelTime - second) * 100f);
		int minute = second / 60;
		second -= minute * 60;
		timeStringBuilder.AppendFormat("{0}:{1}.{2}", minute.ToString("D2"), second.ToString("D2"), millisecond.ToString("D2"));
		string timeText = timeStringBuilder.ToString();
		// The label is assigned only when the text changes.
		if (UIGameProggressTime.text != timeText)
		{
			UIGameProggressTime.text = timeText;
		}
		// While the shown time is 00:05.xx or less, a tick plays at most once per real second. At
		// second 0, lastTickTime becomes float.MaxValue, so Time.time minus it stays negative and
		// no tick plays again.
		if (minute <= 0 && second <= 5 && Time.time - lastTickTime >= 1f)
		{
			lastTickTime = Time.time;
			SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(AudioManager.UI_Time_Up);
			if (second <= 0)
			{
				lastTickTime = float.MaxValue;
			}
		}
		// The back button is blocked and StunGrenadeTips is scheduled 2.5 s later. Clearing the
		// flag keeps this to a single run.
		if (lm.LevelProcess >= 1f && isBackStunGrenadeTips)
		{
			SingletonUnity<GameInUIManager>.Instance.m_bPressBack = true;
			if (Singleton<PerformanceManager>.Instance.GetCurrentPerFormanceLevel() == PerformanceManager.PerformanceLevel.Low)
			{
				Invoke("StunGrenadeTips", 2.5f);
			}
			else
			{
				Invoke("StunGrenadeTips", 2.5f);
			}
			isBackStunGrenadeTips = false;
		}
	}

	private void UpdateShotButton()
	{
		// Only automatic weapons repeat the shot while the toggle is held on. Other actions fire
		// once from ClickShotButton.
		if (isClickShot && player.Weapon.WeaponData.weaponAction == WeaponData.WeaponAction.auto)
		{
			SingletonDontDestoryUnity<GameManger>.Instance.Player.SetTouchEvent(Player.TouchEvent.Shoot);
		}
	}

	private void ShowBulletInfo()
	{
		// MagazineCapacity is refreshed only together with a bullet-count change.
		if (currentBulletNumber != player.Weapon.BulletCount)
		{
			currentBulletNumber = player.Weapon.BulletCount;
			UIMaxBulletLabel.text = player.Weapon.MagazineCapacity.ToString();
			UICurrentBulletLabel.text = player.Weapon.BulletCount.ToString();
		}
	}

	private void OnEnable()
	{
		// Subscribe and unsubscribe are paired. If GameInUIManager does not exist yet when this
		// enables, EnterState is never hooked.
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

	private void Awake()
	{
		// Each assigned GameObject must carry a UIButton, because Update uses these references
		// without null checks.
		Button_Short = ShotButtonGameObject.GetComponent<UIButton>();
		LeftButton = LeftGoGameObject.GetComponent<UIButton>();
		RightButton = RightGoGameObject.GetComponent<UIButton>();
		Button_Sight = SightButtonGameObject.GetComponent<UIButton>();
		SingletonUnity<PlayerCamera>.Instance.Shake = 0f;
	}

	public void ClickPauseButton()
	{
		SingletonUnity<GameInUIManager>.Instance.SetState(GameInUIManager.State.GamePauseState);
	}

	private void Start()
	{
		player = SingletonDontDestoryUnity<GameManger>.Instance.Player;
		// Hands the scope object to the player. Every use of player in this class depends on this
		// having run.
		player.ScopeSight = ScopeSight;
	}

	/// <summary>
	/// Returns the point on segment p1–p2 nearest to p3. Example: p1 (0,0,0), p2 (10,0,0), p3
	/// (4,3,0) gives t 40, distance 100, p 0.4, result (4,0,0). With p3 (-2,1,0), p is -0.2, so p1
	/// is returned.
	/// </summary>
	private Vector3 GetNearPoint(Vector3 p1, Vector3 p2, Vector3 p3)
	{
		Vector3 p1p2 = p2 - p1;
		float t = Vector3.Dot(p3 - p1, p1p2);
		float distance = Vector3.Dot(p1p2, p1p2);
		float p = t / distance;
		if (p <= 0f)
		{
			return p1;
		}
		if (p >= 1f)
		{
			return p2;
		}
		return p1 + p * p1p2;
	}

	/// <summary>
	/// Picks the animal whose CenterPosition lies closest to the centre-screen ray, limited to 1000
	/// units, and only within that animal's own Radius. All comparisons are squared
	/// distances, so no square roots are taken. It returns null when nothing qualifies or when
	/// IsInSight is false.
	/// </summary>
	private Animal GetNearAnimal()
	{
		if (!player.IsInSight)
		{
			// The reticle's target test runs only in this case, while the player is not in sight.
			InSightChange();
			return null;
		}
		Camera camera = SingletonUnity<PlayerCamera>.Instance.GetComponent<Camera>();
		// Ray through the screen centre, cut to a 1000-unit segment for GetNearPoint.
		Ray ray = camera.ScreenPointToRay(new Vector3(camera.pixelWidth / 2f, camera.pixelHeight / 2f, 0f));
		Vector3 rayPoint1 = ray.origin;
		Vector3 rayPoint2 = ray.origin + ray.direction * 1000f;
		List<Animal> animals = ListedUnity<Animal>.List;
		float diffDis2 = float.MaxValue;
		Animal nearAnimal = null;
		for (int i = 0; i < animals.Count; i++)
		{
			Animal animal = animals[i];
			Vector3 p = GetNearPoint(rayPoint1, rayPoint2, animal.CenterPosition);
			float currentDis2 = (p - animal.CenterPosition).sqrMagnitude;
			// Example: a Radius of 2 accepts squared distances under 4. A smaller squared distance
			// replaces the earlier pick.
			if (currentDis2 < diffDis2 && currentDis2 < animal.Radius * animal.Radius)
			{
				diffDis2 = currentDis2;
				nearAnimal = animals[i];
			}
		}
		return nearAnimal;
	}

	/// <summary>
	/// Reports whether any animal falls inside a cone around the centre ray. The allowed radius
	/// grows with distance, equal to the distance times tan of the reticle's Angle. It stops
	/// at the first match rather than the nearest one, which is enough for a yes/no answer.
	/// </summary>
	private void InSightChange()
	{
		// Does nothing unless the player is idle, so the reticle keeps its last target state.
		if (!player.IsIdle)
		{
			return;
		}
		PlayerCamera pc = SingletonUnity<PlayerCamera>.Instance;
		if (pc.IsDoingLastShow())
		{
			// During the camera's last show the reticle is hidden and no test is made.
			player.Weapon.SightReticle.Alpha = 0f;
			return;
		}
		Camera camera = pc.GetComponent<Camera>();
		Ray ray = camera.ScreenPointToRay(new Vector3(camera.pixelWidth / 2f, camera.pixelHeight / 2f, 0f));
		Vector3 rayPoint1 = ray.origin;
		Vector3 rayPoint2 = ray.origin + ray.direction * 1000f;
		List<Animal> animals = ListedUnity<Animal>.List;
		float diffDis2 = float.MaxValue;
		Animal inSightAnimal = null;
		for (int i = 0; i < animals.Count; i++)
		{
			Animal animal = animals[i];
			Vector3 p = GetNearPoint(rayPoint1, rayPoint2, animal.CenterPosition);
			float currentDis2 = (p - animal.CenterPosition).sqrMagnitude;
			// A radius, not a squared value; it is squared in the test that follows.
			float currentRadius = (camera.transform.position - animal.CenterPosition).magnitude * Mathf.Tan(player.Weapon.SightReticle.Angle);
			// Example: 50 units away with Angle 0.02 (Mathf.Tan works in radians), the radius is
			// about 1.0, so a squared offset under 1 counts.
			if (currentDis2 < diffDis2 && currentDis2 < currentRadius * currentRadius)
			{
				inSightAnimal = animals[i];
				break;
			}
		}
		// Receives false when no animal matched.
		player.Weapon.SightReticle.TargetInSight(inSightAnimal != null);
	}

	private void ShowAnimaName()
	{
		Animal nearAnimal = GetNearAnimal();
		// The label is rewritten only when the picked animal changes. A null pick clears it.
		if (nearAnimal != lastShowAnimal)
		{
			lastShowAnimal = nearAnimal;
			if (ShowAnimaNameLabel != null)
			{
				if (nearAnimal != null)
				{
					ShowAnimaNameLabel.text = nearAnimal.AnimalData.GetDisplayName(1);
				}
				else
				{
					ShowAnimaNameLabel.text = string.Empty;
				}
			}
		}
	}

	private void EnterState(GameInUIManager.State newState)
	{
		// Other states are ignored. Returning to play from pause or buy rebuilds the HUD here.
		if (newState != GameInUIManager.State.GamePlayState)
		{
			return;
		}
		// These flags are reset before SetGameHelper, which may clear them again for a tutorial
		// step.
		backObjectInfo = true;
		currentHelpStep = -1;
		isBackStunGrenadeTips = false;
		UpdateDrinkInfo();
		ShowBatteryInfo(!isWaitUsingBattery);
		ShowObjectInfo();
		mouseAxis = Vector2.zero;
		// Clearing the cache makes the name label refresh as soon as an animal is found.
		lastShowAnimal = null;
		SetGameHelper();
	}

	private void SetGameHelper()
	{
		// Only the first matching branch runs: truck tutorial, shot tutorial, level mode, or any
		// other mode. Each branch hides HUD pieces that later tutorial steps show again.
		if (SingletonUnity<GameHelperManager>.Instance.GetHelperState(GameHelperManager.HelpState.TRUCK_STATE))
		{
			SingletonUnity<GameHelperManager>.Instance.ShowHelpState(GameHelperManager.HELPINDEXSTATE.TRUCK_LOOK_TURN_STATE, 2f, 0f, false);
			SingletonUnity<GameInUIManager>.Instance.m_bPressBack = true;
			backObjectInfo = false;
			UIInfraredGameObject.SetActiveRecursively(false);
			UIBatteryGameObject.SetActiveRecursively(false);
			SightButtonGameObject.SetActiveRecursively(false);
			ShotButtonGameObject.SetActiveRecursively(false);
			ShotButtonBgGameObject.SetActiveRecursively(false);
			UIPauseGameObject.SetActiveRecursively(false);
			UIDrinkGameObject.SetActiveRecursively(false);
			UILoadGameObject.SetActiveRecursively(false);
			BulletInfoGameObject.SetActiveRecursively(false);
		}
		else if (SingletonUnity<GameHelperManager>.Instance.GetHelperState(GameHelperManager.HelpState.SHOT_STATE))
		{
			backObjectInfo = false;
			UIInfraredGameObject.SetActiveRecursively(false);
			UIBatteryGameObject.SetActiveRecursively(false);
			SingletonUnity<GameInUIManager>.Instance.m_bPressBack = true;
			ShotButtonGameObject.SetActiveRecursively(false);
			ShotButtonBgGameObject.SetActiveRecursively(false);
			UIPauseGameObject.SetActiveRecursively(false);
			UIDrinkGameObject.SetActiveRecursively(false);
			UILoadGameObject.SetActiveRecursively(false);
			BulletInfoGameObject.SetActiveRecursively(false);
			SingletonUnity<GameHelperManager>.Instance.SetShotButton(ShotButtonGameObject, ShotButtonBgGameObject);
			SingletonUnity<GameHelperManager>.Instance.ShowHelpState(GameHelperManager.HELPINDEXSTATE.SHOT_STATE_OPEN_SIGHT_STATE);
		}
		else if (SingletonDontDestoryUnity<GameManger>.Instance.LevelManager.LevelData.missionMode == LevelData.MissionMode.LevelMode)
		{
			LevelManager lm = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager;
			LevelData ld = lm.LevelData;
			// Region progress keys are built by concatenating a prefix or region name with the
			// mission mode enum name.
			if (PlayerDataManager.GetRegionLevelProgress("Advanced" + ld.missionMode) == PlayerDataManager.ThermalHelpProgress && Singleton<PerformanceManager>.Instance.GetCurrentPerFormanceLevel() != PerformanceManager.PerformanceLevel.Low)
			{
				PlayerDataManager.SetGameHelper(GameHelperManager.HelpState.THERMAL_STATE, 0);
			}
			// First thermal lesson: everything is hidden, and ThermalGiveTips is registered to
			// continue when the helper reports THERMAL_STATE_GIVE_TIPS.
			if (SingletonUnity<GameHelperManager>.Instance.GetHelperState(GameHelperManager.HelpState.THERMAL_STATE) && PlayerDataManager.GetRegionLevelProgress(ld.RegionName + ld.missionMode) == PlayerDataManager.ThermalHelpProgress && Singleton<PerformanceManager>.Instance.GetCurrentPerFormanceLevel() != PerformanceManager.PerformanceLevel.Low)
			{
				SightButtonGameObject.SetActiveRecursively(false);
				UIInfraredGameObject.SetActiveRecursively(false);
				UIBatteryGameObject.SetActiveRecursively(false);
				UIPauseGameObject.SetActiveRecursively(false);
				ShotButtonGameObject.SetActiveRecursively(false);
				ShotButtonBgGameObject.SetActiveRecursively(false);
				UILoadGameObject.SetActiveRecursively(false);
				BulletInfoGameObject.SetActiveRecursively(false);
				UIDrinkGameObject.SetActiveRecursively(false);
				SingletonUnity<GameHelperManager>.Instance.SetShotButton(ShotButtonGameObject, ShotButtonBgGameObject);
				SingletonUnity<GameInUIManager>.Instance.m_bPressBack = true;
				SingletonUnity<GameHelperManager>.Instance.SetCallBack(ThermalGiveTips);
				SingletonUnity<GameHelperManager>.Instance.ShowHelpState(GameHelperManager.HELPINDEXSTATE.THERMAL_STATE_GIVE_TIPS);
			}
			else if (PlayerDataManager.GetHelpUseEnergy() && PlayerDataManager.GetRegionLevelProgress(ld.RegionName + ld.missionMode) == PlayerDataManager.UseEnergyHelpProgress)
			{
				// Arms the stun-grenade tip. The drink panel stays hidden until StunGrenadeTips
				// shows it again.
				isBackStunGrenadeTips = true;
				backObjectInfo = false;
				UIInfraredGameObject.SetActiveRecursively(false);
				UIBatteryGameObject.SetActiveRecursively(false);
				UIPauseGameObject.SetActiveRecursively(false);
				UIDrinkGameObject.SetActiveRecursively(false);
			}
			else if (SingletonUnity<GameHelperManager>.Instance.GetHelperState(GameHelperManager.HelpState.THERMAL_STATE))
			{
				// Once progress is past the thermal lesson on non-low performance, the thermal
				// help is marked done. Otherwise the infrared and battery panels stay hidden.
				if (Singleton<PerformanceManager>.Instance.GetCurrentPerFormanceLevel() != PerformanceManager.PerformanceLevel.Low && PlayerDataManager.GetRegionLevelProgress(ld.RegionName + ld.missionMode) > PlayerDataManager.ThermalHelpProgress)
				{
					PlayerDataManager.SetGameHelper(GameHelperManager.HelpState.THERMAL_STATE);
				}
				else
				{
					backObjectInfo = false;
					UIInfraredGameObject.SetActiveRecursively(false);
					UIBatteryGameObject.SetActiveRecursively(false);
				}
				if (PlayerDataManager.GetHelpUseEnergy())
				{
					UIDrinkGameObject.SetActiveRecursively(false);
				}
			}
			else if (PlayerDataManager.GetHelpUseEnergy())
			{
				// Past the energy lesson the help is marked done. Before it the drink panel is
				// hidden.
				if (PlayerDataManager.GetRegionLevelProgress(ld.RegionName + ld.missionMode) > PlayerDataManager.UseEnergyHelpProgress)
				{
					PlayerDataManager.SetHelpUseEnergy();
				}
				else
				{
					UIDrinkGameObject.SetActiveRecursively(false);
				}
			}
		}
		else
		{
			LevelManager lm = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager;
			LevelData ld = lm.LevelData;
			if (PlayerDataManager.GetHelpUseEnergy())
			{
				// Modes other than level mode still check progress against the region's LevelMode
				// key.
				if (PlayerDataManager.GetRegionLevelProgress(ld.RegionName + LevelData.MissionMode.LevelMode) > PlayerDataManager.UseEnergyHelpProgress)
				{
					PlayerDataManager.SetHelpUseEnergy();
				}
				else
				{
					UIDrinkGameObject.SetActiveRecursively(false);
				}
			}
		}
		// Person levels disable the drink button whichever branch ran above.
		if (SingletonDontDestoryUnity<GameManger>.Instance.LevelManager.LevelData.animType == LevelData.AnimType.person)
		{
			UIDrinkButton.isEnabled = false;
		}
	}

	private void StunGrenadeTips()
	{
		// Skips everything if this GameObject is inactive when the Invoke fires.
		if (base.gameObject.active)
		{
			UIDrinkGameObject.SetActiveRecursively(true);
			SingletonUnity<GameHelperManager>.Instance.ShowHelpState(GameHelperManager.HELPINDEXSTATE.STUN_GRENADE_STATE);
			SingletonUnity<GameHelperManager>.Instance.AddPanel(UIDrinkGameObject, 14);
			// Pauses the game. ClickUseDrink sets time scale back to 1.
			Time.timeScale = 0f;
			backObjectInfo = true;
		}
	}

	private void ThermalGiveTips(GameHelperManager.HELPINDEXSTATE state)
	{
		// Acts only on the give-tips step, then moves to THERMAL_STATE_CLICK_THERMAL, which
		// InfraredOnClick advances.
		if (state == GameHelperManager.HELPINDEXSTATE.THERMAL_STATE_GIVE_TIPS)
		{
			UIInfraredGameObject.SetActiveRecursively(true);
			player.Weapon.Sight.IsCharging = true;
			SingletonUnity<GameHelperManager>.Instance.AddPanel(UIInfraredGameObject, 14);
			SingletonUnity<GameHelperManager>.Instance.ShowHelpState(GameHelperManager.HELPINDEXSTATE.THERMAL_STATE_CLICK_THERMAL);
		}
	}

	private void SetTouchEvent()
	{
		// On Android only one finger not already claimed by NGUI (UICamera.UseTouch) drives the
		// camera. The first finger that begins a touch owns the drag until it ends or is
		// cancelled.
		if (Application.platform == RuntimePlatform.Android)
		{
			if (Input.touchCount > 0)
			{
				bool valid = false;
				Touch[] touches = Input.touches;
				for (int i = 0; i < Input.touchCount; i++)
				{
					if (UICamera.UseTouch(touches[i].fingerId))
					{
						continue;
					}
					if (currentTouchNumber == -1 && touches[i].phase == TouchPhase.Began)
					{
						valid = true;
						currentTouchNumber = touches[i].fingerId;
						mouseAxis = touches[i].position;
					}
					else if (currentTouchNumber == touches[i].fingerId)
					{
						valid = true;
						inputValue = touches[i].position - mouseAxis;
						mouseAxis = touches[i].position;
						// Jump filter: with time running, a delta over 9000 × deltaTime pixels is
						// dropped. At 60 fps that limit is 150 px per frame.
						if (Time.timeScale > 0.5f && inputValue.magnitude > 9000f * Time.deltaTime)
						{
							inputValue = Vector3.zero;
						}
						SingletonUnity<PlayerCamera>.Instance.OnTouchInput(inputValue);
						// During the look tutorial, a drag of more than 10 px (squared magnitude
						// 100) advances to the truck-shot step and shows the shoot controls.
						if (SingletonUnity<GameHelperManager>.Instance.IsHelpIndexState(GameHelperManager.HELPINDEXSTATE.TRUCK_LOOK_TURN_STATE) && inputValue.sqrMagnitude > 100f)
						{
							SingletonUnity<GameHelperManager>.Instance.ShowHelpState(GameHelperManager.HELPINDEXSTATE.TRUCK_SHOT_STATE);
							ShotButtonGameObject.SetActiveRecursively(true);
							BulletInfoGameObject.SetActiveRecursively(true);
							ShotButtonBgGameObject.SetActiveRecursively(true);
						}
						if (touches[i].phase == TouchPhase.Ended || touches[i].phase == TouchPhase.Canceled)
						{
							currentTouchNumber = -1;
							mouseAxis = Vector2.zero;
						}
					}
				}
				// If no usable finger was seen this frame, ownership resets so the next Began
				// touch can take over.
				if (!valid)
				{
					currentTouchNumber = -1;
					mouseAxis = Vector2.zero;
				}
			}
			else
			{
				currentTouchNumber = -1;
				mouseAxis = Vector2.zero;
			}
		}
		else
		{
			if (Input.GetMouseButton(0))
			{
				// Desktop drags count only above the bottom 20% of the screen. The first frame
				// just records the position because mouseAxis is zero.
				if (Input.mousePosition.y > Screen.height * 0.2f)
				{
					if (mouseAxis == Vector2.zero)
					{
						mouseAxis = Input.mousePosition;
					}
					else
					{
						inputValue = (Vector2)Input.mousePosition - mouseAxis;
						mouseAxis = Input.mousePosition;
						SingletonUnity<PlayerCamera>.Instance.OnTouchInput(inputValue);
						if (SingletonUnity<GameHelperManager>.Instance.IsHelpIndexState(GameHelperManager.HELPINDEXSTATE.TRUCK_LOOK_TURN_STATE) && inputValue.sqrMagnitude > 100f)
						{
							SingletonUnity<GameHelperManager>.Instance.ShowHelpState(GameHelperManager.HELPINDEXSTATE.TRUCK_SHOT_STATE);
							ShotButtonGameObject.SetActiveRecursively(true);
							BulletInfoGameObject.SetActiveRecursively(true);
							ShotButtonBgGameObject.SetActiveRecursively(true);
						}
					}
				}
			}
			if (Input.GetMouseButtonUp(0))
			{
				mouseAxis = Vector2.zero;
			}
			// The A key calls the same toggle as the shoot button.
			if (Input.GetKeyDown(KeyCode.A))
			{
				ClickShotButton();
			}
		}
	}

	private void InfraredUpdate()
	{
		Sight sight = player.Weapon.Sight;
		if (sight != null)
		{
			if (sight.IsInfraredOn || sight.IsCharging)
			{
				// The slider shows the used share: a Battery of 0.3 gives 0.7.
				InfraredSlider.value = 1f - sight.Battery;
				// The low-battery tip fires once while the help flag is pending. It first drops
				// the scope if the player is aiming.
				if (sight.Battery <= 0.35f && PlayerDataManager.GetHelpUseBattery())
				{
					if (player.Weapon.IsAiming)
					{
						player.SightToIdle(-1f);
					}
					SingletonUnity<GameHelperManager>.Instance.ShowHelpState(GameHelperManager.HELPINDEXSTATE.BATTERY_USE_TIPS);
					PlayerDataManager.SetHelpUseBattery();
				}
				SetBatteryState(sight.Battery > 0f);
			}
			else
			{
				InfraredSlider.value = 1f - sight.Battery;
				// With infrared off, the sprite state is updated only if the sight can use
				// infrared.
				if (sight.CanUseInfrared)
				{
					SetBatteryState(sight.Battery > 0f);
				}
			}
		}
	}

	private void Update()
	{
		if (SingletonUnity<PlayerCamera>.IsCreated)
		{
			// Direction is reset every frame, so a released button stops movement on the next
			// frame.
			player.MoveDirection = 0;
			// Walking happens only when exactly one of the two buttons is held. Holding both, or
			// neither, leaves MoveDirection at 0.
			if (isLeftGoButtonPress == 1f && isRightGoButtonPress == 1f)
			{
				player.MoveDirection = 0;
			}
			else if (isLeftGoButtonPress == 0f && isRightGoButtonPress == 1f)
			{
				// Right is forward (+1, WalkOne). Left is backward (-1, WalkTwo).
				player.MoveDirection = 1;
				player.SetTouchEvent(Player.TouchEvent.WalkOne);
			}
			else if (isLeftGoButtonPress == 1f && isRightGoButtonPress == 0f)
			{
				player.MoveDirection = -1;
				player.SetTouchEvent(Player.TouchEvent.WalkTwo);
			}
		}
		UpdateDrinkInfo();
		UpdateBatteryInfo();
		ShowBulletInfo();
		ShowObjectInfo();
		UpdateShotButton();
		SetTouchEvent();
		UpdateGameProgress();
		ShowAnimaName();
		InfraredUpdate();
		// Walk buttons exist only while neither Weapon.IsAiming nor IsMotionMode is set. Hiding a
		// button also clears its pressed flag, so the player cannot keep walking with the button
		// gone.
		if (!player.Weapon.IsAiming && !player.IsMotionMode)
		{
			if (!player.Weapon.IsAiming && backObjectInfo && !UIBatteryGameObject.active)
			{
				NGUITools.SetActive(UIBatteryGameObject, true);
				NGUITools.SetActive(UIInfraredGameObject, true);
				ShowBatteryInfo(!isWaitUsingBattery);
			}
			// Each walk button shows only when the player can move that way.
			if (player.CanMoveBackward)
			{
				if (!LeftGoGameObject.active)
				{
					LeftGoGameObject.active = true;
				}
			}
			else
			{
				if (LeftGoGameObject.active)
				{
					LeftGoGameObject.active = false;
				}
				isLeftGoButtonPress = 0f;
			}
			if (player.CanMoveForward)
			{
				if (!RightGoGameObject.active)
				{
					RightGoGameObject.active = true;
				}
			}
			else
			{
				if (RightGoGameObject.active)
				{
					RightGoGameObject.active = false;
				}
				isRightGoButtonPress = 0f;
			}
		}
		else
		{
			if (LeftGoGameObject.active)
			{
				LeftGoGameObject.active = false;
			}
			if (RightGoGameObject.active)
			{
				RightGoGameObject.active = false;
			}
			isRightGoButtonPress = 0f;
			isLeftGoButtonPress = 0f;
			// While aiming, the battery and infrared panels are hidden. They come back once aiming
			// ends, unless backObjectInfo is false.
			if (player.Weapon.IsAiming && backObjectInfo)
			{
				if (UIBatteryGameObject.active)
				{
					NGUITools.SetActive(UIBatteryGameObject, false);
					NGUITools.SetActive(UIInfraredGameObject, false);
				}
			}
			else if (!player.Weapon.IsAiming && backObjectInfo && !UIBatteryGameObject.active)
			{
				NGUITools.SetActive(UIBatteryGameObject, true);
				NGUITools.SetActive(UIInfraredGameObject, true);
				ShowBatteryInfo(!isWaitUsingBattery);
			}
		}
		// Shoot, scope and reload are enabled only when the weapon state is none of LOAD, RECHAMBER,
		// IN, OUT, SPECIAL or NIGHT_VISION, WALK is allowed only while IsMotionMode is set,
		// IsChangingSight is false and the camera reports IsPlaying.
		if (player.Weapon.State != (int)WeaponState.LOAD && player.Weapon.State != (int)WeaponState.RECHAMBER && player.Weapon.State != (int)WeaponState.OUT && player.Weapon.State != (int)WeaponState.SPECIAL && player.Weapon.State != (int)WeaponState.NIGHT_VISION && player.Weapon.State != (int)WeaponState.IN && (player.Weapon.State != (int)WeaponState.WALK || player.IsMotionMode) && !player.IsChangingSight && SingletonUnity<PlayerCamera>.Instance.IsPlaying)
		{
			if (!Button_Short.isEnabled)
			{
				Button_Short.isEnabled = true;
			}
			if (!Button_Sight.isEnabled)
			{
				Button_Sight.isEnabled = true;
			}
			if (!UIReloadButton.isEnabled)
			{
				UIReloadButton.isEnabled = true;
			}
			// The reticle is shown exactly when the buttons are enabled.
			player.Weapon.SightReticle.SetVisual(true);
		}
		else
		{
			// In LOAD the shoot button is turned off only for external-magazine weapons. Any
			// other weapon keeps whatever enabled state it already had.
			if (player.Weapon.State == (int)WeaponState.LOAD)
			{
				if (player.Weapon.MagazineType == WeaponData.MagazineType.External && Button_Short.isEnabled)
				{
					Button_Short.isEnabled = false;
				}
			}
			else if (Button_Short.isEnabled)
			{
				Button_Short.isEnabled = false;
			}
			if (Button_Sight.isEnabled)
			{
				Button_Sight.isEnabled = false;
			}
			if (UIReloadButton.isEnabled)
			{
				UIReloadButton.isEnabled = false;
			}
			player.Weapon.SightReticle.SetVisual(false);
		}
	}
}
