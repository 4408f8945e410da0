/*
 * Weapon draw state: it snaps the weapon to its shot pose and plays the TakeOut clip, optionally
 * stretched to a given duration. When the clip ends it moves to IDLE, or to LOAD if the magazine
 * is empty. A sightFlag of 1 also returns the player to the sight.
 */
using UnityEngine;
//武器进入镜头状态
public class WeaponIn : FSMState<Weapon>
{
    //若传为1则从瞄准状态转向待机
    private int sightFlag;
    //播放时间
    private float playTime = 0;

    private int lastState = -1;
    public WeaponIn(Weapon weapon)
    {
        this.Owner = weapon;
    }
    /// <summary>
    /// Without args, sightFlag is reset to 0 so the weapon ends in plain idle, and playTime keeps
    /// its previous value.
    /// </summary>
    public override void Enter(int previousState)
    {
        lastState = previousState;
        sightFlag = 0;
        Owner.ReturnShotPosition();    //射击位置回到原始位置
        Owner.PlayAnim(Weapon.WeaponAnimType.TakeOut, 0f);
    }

    //双参数播放武器动画
    //单位时间=动画时间/播放时间
    public override void Enter(int previousState, params object[] args)
    {
        lastState = previousState;
        Owner.ReturnShotPosition();    //射击位置回到原始位置
        Owner.PlayAnim(Weapon.WeaponAnimType.TakeOut, 0f);//播放取出动画
        // args[0] must be a boxed int and args[1] a boxed float, because these casts unbox
        // exactly.
        sightFlag = (int)args[0];

        if (args.Length > 1)
        {
            playTime = (float)args[1];   //播放时间
            // GetAnimLength gives the plain clip length here, since PlayAnim just set speed 1. A
            // 1.2 s clip with a playTime of 0.6 therefore plays at speed 2.
            float animLength = Owner.GetAnimLength();
            float speed = 1;
            if (animLength > 0 && playTime > 0)
            {
                speed = animLength / playTime;   //动画播放速度
            }
            Owner.SetAnimSpeed(speed);
            
        }
    }

    public override void Update()
    {
        if (Owner.IsAnimDone())
        {
            if (!Owner.IsMagazineEmpty)
            {
                SetState((int)WeaponState.IDLE);
                if (sightFlag == 1)
                {                    
                    float returnTime = Owner.WeaponData.animTime;
                    // Coming back from SPECIAL or NIGHT_VISION halves the return time, with a
                    // floor of 0.1: 0.4 becomes 0.2, and 0.15 becomes 0.1.
                    if(lastState == (int)WeaponState.SPECIAL || lastState == (int)WeaponState.NIGHT_VISION)
                    {
                        returnTime = Mathf.Max(returnTime *0.5f,0.1F);
                    }
              
                    SingletonDontDestoryUnity<GameManger>.Instance.Player.ReturnToSight(returnTime);

                }
            }
            else
            {
                // An empty magazine goes straight to LOAD and passes sightFlag on.
                SetState((int)WeaponState.LOAD, sightFlag);
            }
        }
    }
}
