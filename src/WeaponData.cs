using UnityEngine;

/// <summary>
/// One row of the weapon table: a Base row, or an upgrade row that WeaponTableData adds onto its
/// Base row. Rows of one weapon share its tableName only on the Base row; the upgrade rows follow
/// it in file order.
/// </summary>
public class WeaponData
{
    /// <summary>
    /// Shop categories. Every real category stays below DisCount1; the three discount tabs are
    /// 11 + the week index, and 10 is where a cleared weekly discount is filed.
    /// </summary>
    public enum WeaponType
    {
        Rifle = 0,
        Shotgun = 1,
        Pistol = 2,
        Rocket = 3,
        Vision = 4,
        Truck = 5,
        Other = 9,
        NoDiscount = 10,
        DisCount1 = 11,
        DisCount2 = 12,
        DisCount3 = 13,
    }

    /// <summary>
    /// Base is 0; an upgrade type goes to slot value - 1 of WeaponTableData. Player reads slot 2
    /// as the sight, slot 3 as the magazine and slot 5 as the muzzle.
    /// </summary>
    public enum WeaponDataType
    {
        Base = 0,
        DamageUpgrade = 1,
        StabilityUpgrade = 2,
        ZoomUpgrade = 3,
        MagazineUpgrade = 4,
        ReloadUpgrade = 5,
        MuzzleUpgrade = 6,
        BatteryUpgrade = 7,
        TruckBalanceUpgrade = 8,
        TruckSmoothUpgrade = 9,
    }

    /// <summary>
    /// Internal reloads one round per loop; External refills the whole clip.
    /// </summary>
    public enum MagazineType
    {
        Internal,
        External,
    }

    /// <summary>
    /// auto repeats while the button is held, NoAuto rechambers after each shot, Burst fires
    /// three rounds.
    /// </summary>
    public enum WeaponAction
    {
        auto,
        NoAuto,
        Burst,
    }

    public string tableName;
    /// <summary>
    /// Asset-bundle name; on an upgrade row, the part prefab under Resources/WeaponUpdate.
    /// </summary>
    public string weaponName;
    public string weaponDisplayName;
    public WeaponDataType weaponDataType;
    public WeaponType weaponType;
    public WeaponAction weaponAction;
    public MagazineType magazinType;
    /// <summary>
    /// Undefine on an upgrade row leaves the sight as it is.
    /// </summary>
    public Sight.SightType sightType;

    public float damage;
    public int numsShot;
    public int magazineCapacity;
    public float minPower;
    public float maxPower;
    public float Shake;
    public float maxRecoil;
    public float minReticleRadius;
    public float maxReticleRadius;
    public float loadSpeed;
    public float rechamberTime;
    public float loadStartTime;
    public float loadLoopTime;
    public float loadEndTime;
    public float animTime;
    public float PutOnTime;
    public float batteryLife;
    public float shock;
    public float frequency;
    public float Quality;
    public float velocity;
    public int cost;
    /// <summary>
    /// The currency of cost, as the coin shop's pages: 0 cash, 1 diamonds.
    /// </summary>
    public int costType;
    public bool isNeedUpdatePart;
    public Vector3 muzzleScale;

    public float onePosX;
    public float onePosY;
    public float onePosZ;
    public float oneEulerX;
    public float oneEulerY;
    public float oneEulerZ;
    public float twoPosX;
    public float twoPosY;
    public float twoPosZ;

    public string weaponfireName;
    public string WeaponAudioName;

    /// <summary>
    /// -1 none; 0..2 the week it is offered in; 3 time-limited until discountTime hours after the
    /// first start.
    /// </summary>
    public int discountType = -1;
    public float discountAmount = 1f;
    public float discountTime;

    public WeaponData Copy()
    {
        return (WeaponData)MemberwiseClone();
    }
}
