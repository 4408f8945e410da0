/*
 * Reload state for a Weapon. Enter starts the reload animation and sounds, and Update advances it
 * until it switches to Idle with the stored index. Magazines that are not Internal play one
 * Beloaded animation and refill fully when it ends. Internal magazines play a start animation,
 * then one Beloaded loop per missing round, adding a bullet each loop, and finish with BeloadEnd.
 * beloadTimes tracks the phase: 0 during the start, 1 while looping and 2 while ending. Each
 * animation runs at GetLoadSpeed, and a non-positive speed is replaced by 1.
 */
using UnityEngine;


public class Load : FSMState<Weapon>
{
    /// <summary>
    /// Passed to SetState on the way back to Idle; the parameterless Enter resets it to 0.
    /// </summary>
    int mIndex;
    bool internalBullet;
    int beloadTimes = 0;
    /// <summary>
    /// Rounds still to load, set to MagazineCapacity minus BulletCount when the reload starts.
    /// </summary>
    int mNums;
    public Load(Weapon weapon)
    {
        Owner = weapon;
    }
    public override void Enter(int transitionId)
    {
        mIndex = 0;
        internalBullet = (Owner.MagazineType == WeaponData.MagazineType.Internal);
        float beloadSpeed = Owner.GetLoadSpeed();
        // Replacing a non-positive speed with 1 keeps the divisions below finite and the animation
        // moving.
        if (beloadSpeed <= 0)
            beloadSpeed = 1.0f;
        float time;
        // LoadStartTime or LoadLoopTime scaled by speed. With LoadLoopTime of 2 and speed 2, time is 1 and half
        // of it, 0.5, goes to the out sound.
        if (internalBullet)
            time = (Owner.LoadStartTime / beloadSpeed);
        else
            time = Owner.LoadLoopTime / beloadSpeed;
        if (internalBullet)
        {
            Owner.PlayAnim(Weapon.WeaponAnimType.BeloadedStart);
        }
        else
        {
            Owner.PlayAnim(Weapon.WeaponAnimType.Beloaded);
            SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(Owner.AudioData.reloadOutAudio, time/2);
        }
        Owner.SetAnimSpeed(beloadSpeed);
        mNums = Owner.MagazineCapacity - Owner.BulletCount;
        beloadTimes = 0;
        SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(Owner.AudioData.reloadInAudio);
    }
    public override void Enter(int transitionId, params object[] args)
    {
        // Expects args[0] to be an int; otherwise this matches the parameterless Enter.
        mIndex = (int)args[0];
        internalBullet = (Owner.MagazineType == WeaponData.MagazineType.Internal);
        float beloadSpeed = Owner.GetLoadSpeed();
        if (beloadSpeed <= 0)
            beloadSpeed = 1.0f;
        float time;
        if (internalBullet)
            time = (Owner.LoadStartTime/beloadSpeed);
        else
            time = Owner.LoadLoopTime/beloadSpeed;
        if (internalBullet)
        {
            Owner.PlayAnim(Weapon.WeaponAnimType.BeloadedStart);
        }
        else
        {
            Owner.PlayAnim(Weapon.WeaponAnimType.Beloaded);
            SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(Owner.AudioData.reloadOutAudio, time/2);
        }
        Owner.SetAnimSpeed(beloadSpeed);
        mNums = Owner.MagazineCapacity - Owner.BulletCount;
        beloadTimes = 0;
        SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(Owner.AudioData.reloadInAudio);
    }
    public override void Update()
    {
        bool isdone = Owner.IsAnimDone();
        if (internalBullet)
        {
            // Shooting while IsMagazineEmpty is false cuts the loop short and plays the end animation.
            // The check against 2 keeps it from restarting.
            if (!Owner.IsMagazineEmpty&& Owner.CurrentEventState == Weapon.EventState.Shoot && beloadTimes != 2)
            {
                beloadTimes = 2;
                float beloadSpeed = Owner.GetLoadSpeed();
                if (beloadSpeed <= 0)
                    beloadSpeed = 1.0f;
                Owner.PlayAnim(Weapon.WeaponAnimType.BeloadEnd);
                Owner.SetAnimSpeed(beloadSpeed);
                SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(Owner.AudioData.reloadOutAudio);
            }
            else if (isdone)
            {
                // The start animation has just ended, so the first load loop begins.
                if (beloadTimes == 0)
                {
                    float beloadSpeed = Owner.GetLoadSpeed();
                    if (beloadSpeed <= 0)
                        beloadSpeed = 1.0f;
                    Owner.PlayAnim(Weapon.WeaponAnimType.Beloaded, WrapMode.Once, 0.001f);
                    Owner.SetAnimSpeed(beloadSpeed);
                    beloadTimes = 1;
                    SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(Owner.AudioData.reloadAudio);
                }
                else if (beloadTimes == 1)
                {
                    // Each finished loop adds one round: with capacity 5 and 2 rounds loaded,
                    // mNums starts at 3 and BeloadEnd begins after the third loop.
                    Owner.AddBullet(1);
                    mNums--;
                    if (mNums <= 0)
                    {
                        beloadTimes = 2;
                        float beloadSpeed = Owner.GetLoadSpeed();
                        if (beloadSpeed <= 0)
                            beloadSpeed = 1.0f;
                        Owner.PlayAnim(Weapon.WeaponAnimType.BeloadEnd);
                        Owner.SetAnimSpeed(beloadSpeed);
                        SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(Owner.AudioData.reloadOutAudio);
                    }
                    else
                    {
                        float beloadSpeed = Owner.GetLoadSpeed();
                        if (beloadSpeed <= 0)
                            beloadSpeed = 1.0f;
                        Owner.PlayAnim(Weapon.WeaponAnimType.Beloaded);
                        Owner.SetAnimSpeed(beloadSpeed);
                        SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(Owner.AudioData.reloadAudio);
                    }
                }
                else if (beloadTimes == 2)
                {
                    // The end animation has finished.
                    SetState(Weapon.ID.Idle, mIndex);
                    return;
                }
            }
            else
            {
                // The current animation is still playing, so nothing changes this frame.
                return;
            }
        }
        else
        {
            if (isdone)
            {
                // Refills all at once when the single Beloaded animation ends.
                Owner.AddBulletFull();
                SetState(Weapon.ID.Idle, mIndex);
            }
        }
    }
}
