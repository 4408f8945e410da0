using UnityEngine;

/// <summary>
/// Opening counter state that plays the start animation on entry.
/// </summary>
public class NearWeaponIn : FSMState<NearWeapon>
{
    public NearWeaponIn(NearWeapon nearWeapon)
    {
        base.Prop_0 = nearWeapon;
    }

    public override void Enter(int previousState)
    {
        base.Prop_0.animation.Play("StartCounter");
    }
}
