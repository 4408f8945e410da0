/// <summary>
/// Weapon state machine ids, in the order Weapon registers its states.
/// </summary>
public enum WeaponState
{
    NONE = 0,
    IDLE = 1,
    LOAD = 2,
    RECHAMBER = 3,
    ONE_SHOT = 4,
    TIME_SHOT = 5,
    IN = 6,
    WALK = 7,
    OUT = 8,
    SPECIAL = 9,
    NIGHT_VISION = 10
}
