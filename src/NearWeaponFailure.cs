/*
 * Failure state of a near weapon that only plays the owner's FailureCounter animation on entry.
 */
using UnityEngine;

public class NearWeaponFailure : FSMState<NearWeapon>
{
    public NearWeaponFailure(NearWeapon nearWeapon)
    {
        base.Owner = nearWeapon;
    }

    public override void Enter(int previousState)
    {
        base.Owner.animation.Play("FailureCounter");
    }
}
