/*
 * Runs an animal's alert behaviour as numbered sub-states. The animal idles for a random time,
 * holds the Vigilance clip nearly frozen, and plays it out. It then flees, or, when the animal
 * attacks the player, turns toward the camera and polls until an attack may start. Notify leaves
 * for Stun or Hit.
 */
using UnityEngine;

public class Vigilance : FSMState<Animal>
{
    int mState;
    float mWaitTime;
    float mVigianceTime = 0;
    float mRetryTime;
    float mTurnTime;
    float mMaxTurnTime;
    Quaternion qBefore = Quaternion.identity;
    Quaternion qAfter = Quaternion.identity;
    /// <summary>
    /// Read as pairs starting at index 0, 2 or 4. This gives idle waits of 1.5–2.7, 3.0–3.5 or
    /// 4.0–4.7 s, and active holds of 0.01–0.3, 0.5–0.8 or 1.0–1.3 s.
    /// </summary>
    float[] ArrayIdelTime = new float[] { 1.5f, 2.7f, 3.0f, 3.5f, 4.0f, 4.7f };
    float[] ArrayActivelyTime = new float[] { 0.01f, 0.3f, 0.5f, 0.8f, 1.0f, 1.3f };

    public Vigilance(Animal animal0)
    {
        Owner = animal0;
    }

    public override void Enter(int iPreState)
    {
        mRetryTime = 0;
        if (Owner.CurrentAnimState != null)
        {
            Owner.CurrentAnimState.wrapMode = WrapMode.Once;
        }
        // Integer Random.Range excludes its upper bound, so this gives 0, 2 or 4 and index + 1
        // stays in range.
        int index = UnityEngine.Random.Range(0, 3) * 2;
        mWaitTime = UnityEngine.Random.Range(ArrayIdelTime[index], ArrayIdelTime[index+1]);
        mState = 0;
		Animal.AnimalState at = (Animal.AnimalState)iPreState; 
		// After a stun the idle phase is skipped. The clip starts at once, and state 1, with zero
		// wait, releases it on the next update.
		if (at == Animal.AnimalState.Stun) {
			mWaitTime = 0f;
			Owner.PlayAnim (AnimationType.Vigilance, WrapMode.ClampForever);
			mState = 1;
		}
    }
    public override void Notify(int iEvent, params object[] obj)
    {
        switch (iEvent)
        {
            case 2:
                SetState((int)Animal.AnimalState.Stun);
                break;
            case 1:
                SetState((int)Animal.AnimalState.Hit);
                break;
            default:
                break;
        }
    }
    public override void Update()
    {
        switch (mState)
        {
            case 0:
                mWaitTime -= Time.deltaTime;
                // When the clip has finished, the Vigilance clip follows without a crossfade, or
                // Idle1 plays again if the wait continues. A clip still playing is cross-faded
                // into Vigilance once the wait ends.
                if (Owner.IsAnimDone())
                {
                    if (mWaitTime <= 0)
                    {
                            Owner.PlayAnim(AnimationType.Vigilance, WrapMode.ClampForever);
                            // Speed 0.01 nearly freezes the clip; state 1 later releases it at a
                            // random speed of 0.7–1.8.
                            Owner.SetPlayAnimSpeed(0.01f);
                            mState = 1;
                            int index = UnityEngine.Random.Range(0, 3) * 2;
                            mWaitTime = UnityEngine.Random.Range(ArrayActivelyTime[index], ArrayActivelyTime[index + 1]);
                    }
                    else
					{
                        Owner.PlayAnim(AnimationType.Idle1, WrapMode.Loop, 0.2f);
                    }
                }
                else
                {
                    if (mWaitTime <= 0)
                    {
                        Owner.PlayAnim(AnimationType.Vigilance, WrapMode.ClampForever, 0.33f);
                        Owner.SetPlayAnimSpeed(0.01f);
                        mState = 1;
                        Owner.SetPlayAnimSpeed(0.01f);
                        int index = UnityEngine.Random.Range(0, 3) * 2;
                        mWaitTime = UnityEngine.Random.Range(ArrayActivelyTime[index], ArrayActivelyTime[index + 1]);
                    }
                }
                break;
            case 1:
                mWaitTime-=Time.deltaTime;
                if (mWaitTime<=0)
                {
                    Owner.SetPlayAnimSpeed(UnityEngine.Random.Range(0.7f, 1.8f));
                    mState = 2;
                }
                break;
            case 2:            
                if (Owner.IsAnimDone())
                {
                    if (Owner.AttackPlayer)
                    {
                        Owner.PlayAnim(AnimationType.Idle1, WrapMode.Loop, 0.2f);
                        mState = 4;
                    }
                    else
                    {
                        mState = 3;
                    }
                }
			break;
			case 3:
				SetState((int)Animal.AnimalState.Flee);
			break;
            case 4:
                qBefore = Owner.transform.rotation;
                Vector3 diff = SingletonUnity<PlayerCamera>.Instance.transform.position - Owner.Position;
                qAfter = Quaternion.LookRotation(diff, Vector3.up);
                float angle = Quaternion.Angle(qBefore, qAfter);
                float fRote = 0;
                if (angle > 20)
                {
                    // Quaternion.Angle is at most 180, so angle / 90 never exceeds 2 and the clamp
                    // makes every turn above 20° take 2 s. At 20° or less no turn clip plays and
                    // the time stays 0.
                    fRote = Mathf.Clamp(angle / 90, 2, 3);
                    // The y of forward × diff is negative when the camera is to the left and
                    // positive when it is to the right.
                    if (Vector3.Cross(Owner.transform.forward, diff).y < 0)
                    {
                        Owner.PlayAnim(AnimationType.TurnLeft, WrapMode.Loop, 0.3f);
                    }
                    else
                    {
                        Owner.PlayAnim(AnimationType.TurnRight, WrapMode.Loop, 0.3f);
                    }
                }
                mTurnTime = 0;
                mMaxTurnTime = fRote;
                mState = 5;
                break;
            case 5:
                mTurnTime+= Time.deltaTime;
                float progress = 0f;
                // A zero turn time moves on at once with progress left at 0, which keeps qBefore.
                // Otherwise, capping mTurnTime makes the last frame land exactly on qAfter.
                if (mTurnTime > mMaxTurnTime)
                {
                    Owner.PlayAnim(AnimationType.TurnToIdle, WrapMode.Loop, 0.2f);                    
                    mWaitTime = UnityEngine.Random.Range(0.3f, 1f);             
                    mRetryTime = 0;
                    mState = 6;
                    mTurnTime = mMaxTurnTime;
                }              
                if (mMaxTurnTime>0)
                {
                    progress = mTurnTime / mMaxTurnTime;
                }
                Owner.transform.rotation = Quaternion.Slerp(qBefore, qAfter, MathUtil.SmoothLerpTo(0f, 1f, progress));
                Owner.UpdateGround();
                break;
            case 6:
                mWaitTime -= Time.deltaTime;
                mRetryTime -= Time.deltaTime;
                // After the 0.3–1 s wait, the attack check is retried every 0.1–0.25 s rather than
                // every frame.
                if (mWaitTime <= 0 &&  mRetryTime <= 0)
                {
                    mRetryTime = UnityEngine.Random.Range(0.1f, 0.25f);
                    if (Animal.isCanStartAttack(Owner) )
                    {
                        SetState((int)Animal.AnimalState.AttackRun);
                    }
                }
                break;
        }        
    }
}
