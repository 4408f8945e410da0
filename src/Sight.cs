/*
 * Models a weapon sight's zoom power and its infrared battery. Zoom maps a 0 to 1 amount linearly
 * between min and max power and pushes the result to the camera's field of view. While infrared is
 * on and not charging, Update drains the battery, then flickers the view for a short grace period,
 * then marks the battery depleted and returns the view to default mode. Otherwise it refills the
 * battery, quickly while charging and slowly while idle.
 */
using UnityEngine;

public class Sight
{
    private const float DefaultPower = 1f;
    private const float MaxNormalPower = 1.5f;
    private SightType sightType;
    private float minPower = DefaultPower;
    private float maxPower = 20f;
    private float zoomAmount = -1f;
    private float power = DefaultPower;
    private float battery = 1f;
    private float batteryLife;
    private float drainRate = 1f;
    private float flickerDuration;
    private float flickerTime;
    private bool infraredOn;
    private bool unusedFlag1;
    private bool unusedFlag2;
    private InfraredManager.ViewMode viewMode;
    private bool batteryDepleted;
    private bool charging;

    public Sight(WeaponData sightData, WeaponData batteryData)
    {
        this.sightType = sightData.sightType;
        this.maxPower = sightData.maxPower;
        this.minPower = sightData.minPower;
        // Only scopes keep their data's range; other sights are held to power 1 up to at most 1.5.
        if (this.sightType != SightType.Scope)
        {
            this.maxPower = Mathf.Clamp(this.maxPower, 0f, MaxNormalPower);
            this.minPower = DefaultPower;
        }
        this.batteryLife = batteryData.batteryLife;
        // The grace period is a fifth of battery life clamped to 1 to 4 s, e.g. batteryLife 10
        // gives 2 s and 30 gives 4 s.
        this.flickerDuration = Mathf.Clamp(this.batteryLife * 0.2f, 1f, 4f);
        this.flickerTime = this.flickerDuration;
        this.infraredOn = false;
        this.unusedFlag1 = false;
        this.batteryDepleted = false;
        this.drainRate = 0f;
        // The drain rate empties a full battery in batteryLife seconds; with no battery life it
        // stays 0 and infrared never drains.
        if (this.batteryLife > 0f)
        {
            this.drainRate = 1f / this.batteryLife;
        }
    }

    public bool IsBatteryDepleted
    {
        get
        {
            return this.batteryDepleted;
        }
    }

    public bool CanUseInfrared
    {
        get
        {
            // After depletion the battery must refill past 0.98 before infrared is usable again.
            if (this.batteryDepleted)
            {
                return (this.battery > 0.98f);
            }
            return (this.battery > 0f);
        }
    }

    public bool IsCharging
    {
        get
        {
            return this.charging;
        }
        set
        {
            this.charging = value;
            // Starting to charge clears depletion, stops the flicker and resets the global thermal
            // luminance to 1.
            if (this.charging)
            {
                this.batteryDepleted = false;
                SingletonUnity<ViewManager>.Instance.Flicker = false;
                Shader.SetGlobalFloat("_ThermalLuminance", 1f);
            }
        }
    }

    public bool IsInfraredOn
    {
        get
        {
            return this.infraredOn;
        }
        set
        {
            this.infraredOn = value;
        }
    }

    public float Power
    {
        get
        {
            return this.power;
        }
    }

    public float MaxPower
    {
        get
        {
            return this.maxPower;
        }
    }

    public float MinPower
    {
        get
        {
            return this.minPower;
        }
    }

    public float ZoomAmount
    {
        get
        {
            return this.zoomAmount;
        }
    }

    public float Battery
    {
        get
        {
            return this.battery;
        }
    }

    public float FlickerTime
    {
        get
        {
            return this.flickerTime;
        }
    }

    public SightType Type
    {
        get
        {
            return this.sightType;
        }
    }

    public void SetToIdle()
    {
    }

    public void SetToSight()
    {
        this.UpdatePower();
    }

    public void SightInfraredEnable(bool enable)
    {
        if (!enable)
        {
            SingletonUnity<ViewManager>.Instance.SetDefaultMode();
            this.IsInfraredOn = false;
        }
        else
        {
            SingletonUnity<ViewManager>.Instance.SetInfrareMode();
            this.IsInfraredOn = true;
            // The IR sound plays only when some charge is left, though the view switches to
            // infrared either way.
            if (this.Battery > 0f)
            {
                SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(AudioManager.UI_Weapon_IR);
            }
        }
    }

    public void Update()
    {
        if (this.infraredOn && !this.charging)
        {
            if (this.battery > 0f)
            {
                this.battery -= Time.deltaTime * this.drainRate;
                if (this.battery <= 0f)
                {
                    this.battery = 0f;
                }
                SingletonUnity<ViewManager>.Instance.Flicker = false;
            }
            else if (this.flickerTime > 0f)
            {
                this.flickerTime -= Time.deltaTime;
                if (this.flickerTime <= 0f)
                {
                    this.flickerTime = 0f;
                }
                SingletonUnity<ViewManager>.Instance.Flicker = true;
            }
            else
            {
                this.batteryDepleted = true;
                SingletonUnity<ViewManager>.Instance.Flicker = false;
                this.IsInfraredOn = false;
                SingletonUnity<ViewManager>.Instance.SetDefaultMode();
            }
        }
        else if (this.charging)
        {
            // Charging refills at 0.2 per second, so an empty battery is full in 5 s, and it
            // restores the full grace period.
            this.flickerTime = this.flickerDuration;
            this.battery += Time.deltaTime * 0.2f;
            if (this.battery > 1f)
            {
                this.battery = 1f;
            }
        }
        else
        {
            this.flickerTime = this.flickerDuration;
            // The idle refill is 0.005 per second, 200 s from empty.
            this.battery += Time.deltaTime * 0.005f;
            if (this.battery > 1f)
            {
                this.battery = 1f;
            }
        }
    }

    public void UpdatePower()
    {
        float num = this.maxPower - this.minPower;
        // E.g. min 1, max 20 and amount 0.5 give power 1 + 19 × 0.5 = 10.5.
        this.power = this.minPower + (num * this.zoomAmount);
        // The field of view is only updated once the camera singleton exists.
        if (SingletonUnity<PlayerCamera>.IsCreated)
        {
            SingletonUnity<PlayerCamera>.Instance.SetFovFromPower(this.power);
        }
    }

    public void SetZoomAmount(float amount, bool apply)
    {
        // Nothing is stored when apply is false; zoomAmount starts at -1, so any other amount
        // applied the first time takes effect.
        if ((amount != this.zoomAmount) && apply)
        {
            this.zoomAmount = amount;
            this.UpdatePower();
        }
    }

    public enum SightType
    {
        Normal,
        Scope,
        Undefine
    }
}
