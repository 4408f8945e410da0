/*
 * Idle state of the weapon state machine: it loops the Idle clip while the player is not aiming.
 * It also turns each frame's EventState into a move to shooting, loading or walking. Entering from
 * WALK waits for the current clip to finish before idle starts.
 */
using UnityEngine;
//武器待机状态
public class WeaponIdle : FSMState<Weapon>
{
    //是否有播放动画
    private bool isIdlePlaying;

    private bool isPending;

    //速度
    private float idleSpeed = 1;

    public WeaponIdle(Weapon weapon)
    {
        this.Owner = weapon;
    }

    public override void Enter(int previousState)
    {
        isIdlePlaying = true;
        idleSpeed = Owner.GetIdleSpeed();
        // A zero or negative speed falls back to 1 so the clip does not freeze.
        if (idleSpeed <= 0)
            idleSpeed = 1;
        if (previousState == (int)WeaponState.WALK)
        {
            isIdlePlaying = false;
            // After walking, idle starts only if the walk clip has already ended; otherwise Update
            // starts it later.
            if (Owner.IsAnimDone())                //检测动画是否播放完成
            {
                if (!Owner.IsAiming)
                {
                    Owner.PlayAnim(Weapon.WeaponAnimType.Idle, WrapMode.Loop, 0);
                    Owner.SetAnimSpeed(idleSpeed);
                }
                isIdlePlaying = true;
            }
        }
        else
        {
            if (!Owner.IsAiming)
            {
                Owner.PlayAnim(Weapon.WeaponAnimType.Idle, WrapMode.Loop, 0.0F);
                Owner.SetAnimSpeed(idleSpeed);
            }
        }
        isPending = false;
    }
    public override void Update()
    {
        switch (Owner.CurrentEventState)
        {
            //如果发射射击的情况下
            case Weapon.EventState.Shoot:
                // Automatic and Burst weapons go to the repeating-shot state; the others fire a
                // single shot.
                if (Owner.WeaponData.weaponAction == WeaponData.WeaponAction.auto || Owner.WeaponData.weaponAction == WeaponData.WeaponAction.Burst)
                {
                    SetState((int)WeaponState.TIME_SHOT);
                }
                else
                {
                    SetState((int)WeaponState.ONE_SHOT);
                }
                break;
            //如果热键为装弹
            case Weapon.EventState.Load:
                //如果子弹没有装满，这根据是否瞄准，来播放不同的动画
                if (!Owner.IsMagazineFull)
                {
                    // Reloading while aimed first toggles the player's sight and passes 1 to LOAD,
                    // while reloading unaimed passes 0. A full magazine ignores the event.
                    if (Owner.IsAiming)      //瞄准装弹
                    {
                        SingletonDontDestoryUnity<GameManger>.Instance.Player.ChangeSightTurnState();
                        SetState((int)WeaponState.LOAD, 1);
                    }
                    else                      //非瞄准装弹
                    {
                        SetState((int)WeaponState.LOAD, 0);
                        break;
                    }
                }
                break;
            case Weapon.EventState.WalkOne:
                SetState((int)WeaponState.WALK, 0);
                break;
            case Weapon.EventState.WalkTwo:
                SetState((int)WeaponState.WALK, 1);
                break;
        }
        // Until idle has started after a walk, each finished clip is replaced by Idle with the
        // default ClampForever and fade.
        if (!isIdlePlaying)
        {
            //如果初始化没有播放动画，这继续播放
            if (Owner.IsAnimDone() && !Owner.IsAiming)      
            {
                Owner.PlayAnim(Weapon.WeaponAnimType.Idle);
                Owner.SetAnimSpeed(idleSpeed);
            }
        }
        // As a fallback, if nothing plays at all and the player is not aiming, looping Idle
        // restarts at the idle speed.
        if (!Owner.isAnimPlaying() && !Owner.IsAiming)
        {
            Owner.PlayAnim(Weapon.WeaponAnimType.Idle, WrapMode.Loop, 0.0F);
            Owner.SetAnimSpeed(idleSpeed);
        }
    }
}
