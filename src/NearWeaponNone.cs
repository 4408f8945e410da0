/*
 * Idle state of a near weapon; it only records its owner and overrides nothing.
 */
using UnityEngine;

public class NearWeaponNone : FSMState<NearWeapon>
{
    public NearWeaponNone(NearWeapon nearWeapon)
    {
        base.Owner = nearWeapon;
    }
}
