/*
 * Opening state of a near weapon that only plays the owner's StartCounter animation on entry.
 */
using UnityEngine;

public class NearWeaponIn : FSMState<NearWeapon>
{
    public NearWeaponIn(NearWeapon nearWeapon)
    {
        base.Owner = nearWeapon;
    }

    public override void Enter(int previousState)
    {
        base.Owner.animation.Play("StartCounter");
    }
}
