using UnityEngine;

/// <summary>
/// Counter state that plays the failed-counter animation on entry.
/// </summary>
public class NearWeaponFailure : FSMState<NearWeapon>
{
    public NearWeaponFailure(NearWeapon nearWeapon)
    {
        base.Prop_0 = nearWeapon;
    }

    public override void Enter(int previousState)
    {
        base.Prop_0.animation.Play("FailureCounter");
    }
}
