/*
 * This keeps the weapon sight UI in step with the player's weapon. Start takes the player from
 * GameManger and seeds the zoom slider and the infrared battery slider from the sight. Every
 * frame, Update pushes the slider value into the sight's zoom and rewrites the magnification label
 * only when the rounded value changes. SetBatteryState switches the infrared sprites between the
 * powered and unpowered looks, and only acts when the state actually changes.
 */
using UnityEngine;

public class GameInSightUIControl : MonoBehaviour
{

	/// <summary>
	/// The value -1 makes the first update write the label for any non-negative magnification.
	/// </summary>
	private float lastZoomValue = -1f;

	public UISightSlider uiSightSlider;

	private bool canUpdate = true;

	private UnityEngine.Vector2 touchPosition;

	private UnityEngine.Vector3 targetPosition;

	public UISlider InfraredSlider;

	private Player player;

	private Animal targetAnimal;

	public UILabel ShowAnimaNameLabel;

	public UILabel UIBatteryLabel;

	public UnityEngine.GameObject UIBatteryInfo;

	public TweenAlpha UIBatteryInfoAlpha;

	public UnityEngine.ParticleSystem UIBatterySystem;

	public UIButton UIBatteryButton;

	private int batteryLevel = -1;

	private bool hasBattery = true;

	public UISprite InfraredIconTips;

	public UISprite InfraredBkTips;

	public GameObject UIBatteryGameObject;

	public GameObject UIInfraredGameObject;

	public GameObject UIShotButtonGameObject;

	public Transform UIBatteryTrans;

	public Transform UISliderTrans;

	public Transform UIInfraredBkTrans;

	private float initialZoom;

    private bool isInfraredActive;

    private UILabel zoomLabel;

	public GameInSightUIControl()
	{
	}

	private void Start()
	{
		this.player = SingletonDontDestoryUnity<GameManger>.Instance.Player;
		this.InitSlider();
	}

	private void InitSlider()
	{
		Weapon weapon = this.player.Weapon;
		Sight sight = weapon.Sight;
		if (this.uiSightSlider != null)
		{
			this.uiSightSlider.value = sight.ZoomAmount;
		}
		this.initialZoom = this.uiSightSlider.value;
		this.UpdateZoomSlider(this.uiSightSlider.value);
		if (sight != null)
		{
            this.InfraredSlider.value = sight.Battery;
		}
	}

	private void OnDisable()
	{
		if (SingletonUnity<GameInUIManager>.IsCreated)
		{
			SingletonUnity<GameInUIManager>.Instance.OnGameInUIManagerEnterState -= this.EnterState;
		}
	}

	private void EnterState(GameInUIManager.State state)
	{
        if (state != GameInUIManager.State.GamePlayState)
        {
            return;
        }
	}

	private void OnEnable()
	{
		if (SingletonUnity<GameInUIManager>.IsCreated)
		{
			SingletonUnity<GameInUIManager>.Instance.OnGameInUIManagerEnterState += this.EnterState;
		}
        if (SingletonUnity<GameHelperManager>.Instance.GetHelperState(GameHelperManager.HelpState.SHOT_STATE))
        {
            SingletonUnity<GameHelperManager>.Instance.ShowHelpState(GameHelperManager.HELPINDEXSTATE.SHOT_STATE_SHOT_STATE);
        }
	}

	private void UpdateZoomSlider(float zoomAmount)
	{
		this.player.Weapon.Sight.SetZoomAmount(zoomAmount, true);
		// The sight's ZoomAmount is mapped between MinPower and MaxPower and rounded to two
		// decimals. For example, MinPower 4, MaxPower 12 and ZoomAmount 0.5 give 8.00, which the
		// label shows as "8.0X".
		zoomAmount = Mathf.Round(Mathf.Lerp(this.player.Weapon.Sight.MinPower, this.player.Weapon.Sight.MaxPower, this.player.Weapon.Sight.ZoomAmount) * 100f) / 100f;
		// The tolerance compare keeps the label from being rewritten every frame when the zoom has
		// not moved.
		if (Mathf.Abs(zoomAmount - this.lastZoomValue) > 0.001f)
		{
			if (this.zoomLabel == null)
			{
				// The label is looked up on first use and then cached in zoomLabel.
				this.zoomLabel = this.uiSightSlider.GetComponentInChildren<UILabel>();
			}
			if (this.zoomLabel != null)
			{
				this.zoomLabel.text = zoomAmount.ToString("f1") + 'X';
			}
			this.lastZoomValue = zoomAmount;
		}
	}

	public void SetBatteryState(bool hasPower)
	{
		// Calls that repeat the current state do nothing. Because hasBattery starts true, a first
		// call with true changes no sprites.
		if (this.hasBattery != hasPower)
		{
			if (!hasPower)
			{
				this.InfraredIconTips.spriteName = "UI_Game_infrared_noelectricity_icon";
				this.InfraredBkTips.spriteName = "UI_Game_infrared_noelectricity";
			}
			else
			{
				this.InfraredIconTips.spriteName = "UI_Game_infrared_electricity_icon";
				this.InfraredBkTips.spriteName = "UI_Game_infrared_electricity_1";
			}
			this.hasBattery = hasPower;
		}
	}

	private void Update()
	{
		// The slider is polled every frame instead of through a change event, so SetZoomAmount
		// runs on every frame.
		UpdateZoomSlider(this.uiSightSlider.value);
	}
}
