using UnityEngine;


/// <summary>
/// Reload state. An internal magazine adds one round per cycle, while any other type refills in a
/// single animation.
/// </summary>
public class Load : FSMState<Weapon>
{
    int mIndex;
    bool internalBullet;
    int beloadTimes = 0;
    int mNums;
    public Load(Weapon mOwner)
    {
        Prop_0 = mOwner;
    }
    public override void Enter(int transitionId)
    {
        mIndex = 0;
        internalBullet = (Prop_0.MagazineType_0 == WeaponData.MagazineType.Internal);
        float beloadSpeed = Prop_0.GetLoadSpeed();
        // A speed of zero or less falls back to 1 to avoid dividing by zero and stopping the
        // animation.
        if (beloadSpeed <= 0)
            beloadSpeed = 1.0f;
        float time;
        // Single_1 or Single_2 scaled by speed. With Single_2 of 2 and speed 2, time is 1 and half
        // of it, 0.5, goes to the out sound.
        if (internalBullet)
            time = (Prop_0.Single_1 / beloadSpeed);
        else
            time = Prop_0.Single_2 / beloadSpeed;
        if (internalBullet)
        {
            Prop_0.PlayAnim(Weapon.WeaponAnimType.BeloadedStart);
        }
        else
        {
            Prop_0.PlayAnim(Weapon.WeaponAnimType.Beloaded);
            SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(Prop_0.WeaponAudioData_0.reloadOutAudio, time/2);
        }
        Prop_0.SetAnimSpeed(beloadSpeed);
        // Rounds still to add, one per Beloaded cycle.
        mNums = Prop_0.Int32_1 - Prop_0.Int32_2;
        beloadTimes = 0;
        SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(Prop_0.WeaponAudioData_0.reloadInAudio);
    }
    /// <summary>
    /// Same as Enter without args, except args[0] becomes the index passed back to Idle.
    /// </summary>
    public override void Enter(int transitionId, params object[] args)
    {
        mIndex = (int)args[0];
        internalBullet = (Prop_0.MagazineType_0 == WeaponData.MagazineType.Internal);
        float beloadSpeed = Prop_0.GetLoadSpeed();
        if (beloadSpeed <= 0)
            beloadSpeed = 1.0f;
        float time;
        if (internalBullet)
            time = (Prop_0.Single_1/beloadSpeed);
        else
            time = Prop_0.Single_2/beloadSpeed;
        if (internalBullet)
        {
            Prop_0.PlayAnim(Weapon.WeaponAnimType.BeloadedStart);
        }
        else
        {
            Prop_0.PlayAnim(Weapon.WeaponAnimType.Beloaded);
            SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(Prop_0.WeaponAudioData_0.reloadOutAudio, time/2);
        }
        Prop_0.SetAnimSpeed(beloadSpeed);
        mNums = Prop_0.Int32_1 - Prop_0.Int32_2;
        beloadTimes = 0;
        SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(Prop_0.WeaponAudioData_0.reloadInAudio);
    }
    public override void Update()
    {
        bool isdone = Prop_0.IsAnimDone();
        // beloadTimes phases: 0 means the start animation is playing, 1 means the per-round loop,
        // and 2 means the end animation before returning to Idle.
        if (internalBullet)
        {
            // Shooting while Boolean_3 is false cuts the loop short and plays the end animation.
            // The check against 2 keeps it from restarting.
            if (!Prop_0.Boolean_3&& Prop_0.EventState_0 == Weapon.EventState.Shoot && beloadTimes != 2)
            {
                beloadTimes = 2;
                float beloadSpeed = Prop_0.GetLoadSpeed();
                if (beloadSpeed <= 0)
                    beloadSpeed = 1.0f;
                Prop_0.PlayAnim(Weapon.WeaponAnimType.BeloadEnd);
                Prop_0.SetAnimSpeed(beloadSpeed);
                SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(Prop_0.WeaponAudioData_0.reloadOutAudio);
            }
            else if (isdone)
            {
                if (beloadTimes == 0)
                {
                    float beloadSpeed = Prop_0.GetLoadSpeed();
                    if (beloadSpeed <= 0)
                        beloadSpeed = 1.0f;
                    Prop_0.PlayAnim(Weapon.WeaponAnimType.Beloaded, WrapMode.Once, 0.001f);
                    Prop_0.SetAnimSpeed(beloadSpeed);
                    beloadTimes = 1;
                    SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(Prop_0.WeaponAudioData_0.reloadAudio);
                }
                else if (beloadTimes == 1)
                {
                    // The round is added when its Beloaded animation finishes, so an interrupted
                    // cycle adds nothing.
                    Prop_0.AddBullet(1);
                    mNums--;
                    if (mNums <= 0)
                    {
                        beloadTimes = 2;
                        float beloadSpeed = Prop_0.GetLoadSpeed();
                        if (beloadSpeed <= 0)
                            beloadSpeed = 1.0f;
                        Prop_0.PlayAnim(Weapon.WeaponAnimType.BeloadEnd);
                        Prop_0.SetAnimSpeed(beloadSpeed);
                        SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(Prop_0.WeaponAudioData_0.reloadOutAudio);
                    }
                    else
                    {
                        float beloadSpeed = Prop_0.GetLoadSpeed();
                        if (beloadSpeed <= 0)
                            beloadSpeed = 1.0f;
                        Prop_0.PlayAnim(Weapon.WeaponAnimType.Beloaded);
                        Prop_0.SetAnimSpeed(beloadSpeed);
                        SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(Prop_0.WeaponAudioData_0.reloadAudio);
                    }
                }
                else if (beloadTimes == 2)
                {
                    SetState(Weapon.ID.Idle, mIndex);
                    return;
                }
            }
            else
            {
                return;
            }
        }
        else
        {
            if (isdone)
            {
                Prop_0.AddBulletFull();
                SetState(Weapon.ID.Idle, mIndex);
            }
        }
    }
}
