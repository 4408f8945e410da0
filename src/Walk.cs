/*
 * Walks an animal along a Navigation passed as the first Enter argument, with a collision adjustor
 * that can brake it against other animals. It plays an optional IdleToWalk intro, then loops Walk.
 * Once the target is passed or a 3–5 s timer runs out, it stops at the end of a walk loop, going
 * through WalkToIdle when that clip exists.
 */
using UnityEngine;

public class Walk :FSMState<Animal>
{
    VectorXZ directionLast;
    int iPlayAnimState;
    bool isStopping;
    float stopLoop;
    float stopTimer;
    public Walk(Animal animal0)
    {
        Owner = animal0;
    }

    public override void Enter(int iLastState, params object[] obj)
    {
        isStopping = false;
        Owner.HasWalked = true;
        // obj[0] must be a Navigation, so Enter needs at least one argument.
        Navigation nav = (Navigation)obj[0];
        Owner.SettingMovePar(1, nav);

        // Slot 0 stays null, and slot 2 is filled only when the animal has a current node. Slot 1
        // reports collisions with animals in ListedUnity<Animal>.List to CollisionEvent.
        Adjustor[] adjs = new Adjustor[3];
        adjs[0] = null;
        ObjectAdjustor oa = new ObjectAdjustor(Owner.HalfWidth * 2, ListedUnity<Animal>.List);
        oa.SetOnCollision(CollisionEvent);
        adjs[1] = oa;
        if (Owner.CurrentNode != null)
        {
            adjs[2] = new NodeEdgeReturn(Owner.CurrentNode, 0.2f);
        }
        Owner.SetAdjustor(adjs);
        Owner.SyncAnimSpeed = false;
        if (Owner.HasAnim(AnimationType.IdleToWalk))
        {
            Owner.PlayAnim(AnimationType.IdleToWalk, WrapMode.ClampForever, 0.2f);
            iPlayAnimState = 0;
        }
        else
        {
            Owner.PlayAnim(AnimationType.Walk, WrapMode.Loop, 0.333f);
            iPlayAnimState = 1;
        }
        stopLoop = 0;
        directionLast = new VectorXZ(Owner.Navigation.TargetPosition - Owner.Position);
        stopTimer = UnityEngine.Random.Range(3f, 5f);
    }

    public override void Update()
    {
        switch (iPlayAnimState)
        {
            case 0:
                if (Owner.IsAnimDone())
                {
                    Owner.PlayAnim(AnimationType.Walk, WrapMode.Loop);
                    iPlayAnimState = 1;
                }
                break;
            case 1:
                stopTimer -= Time.deltaTime;
                VectorXZ direction = new VectorXZ(Owner.Navigation.TargetPosition - Owner.Position);
                if (!isStopping)
                {
                    // Stopping begins when the direction to the target has turned 90° or more from
                    // the one recorded at Enter, meaning the target was passed, or when the timer
                    // expires.
                    if (VectorXZ.Dot(directionLast, direction) <= 0 || stopTimer <= 0)
                    {
                        isStopping = true;
                        // The stop waits for the current walk loop to end: at normalizedTime 2.4,
                        // stopLoop becomes 2 and the stop triggers at 3.0.
                        stopLoop = Mathf.FloorToInt(Owner.CurrentAnimState.normalizedTime);
                    }
                }
                if (isStopping && Owner.CurrentAnimState.normalizedTime - stopLoop >= 1)
                {
                    if (Owner.HasAnim(AnimationType.WalkToIdle))
                    {
                        Owner.PlayAnim(AnimationType.WalkToIdle);
                        iPlayAnimState = 2;
                        Owner.IsBraking = true;
                    }
                    else
                    {
                        SetState((int)Animal.AnimalState.Idle);
                        Owner.IsStopped = true;
                    }
                }
                break;
            case 2:
                if (Owner.IsAnimDone())
                {
                    SetState((int)Animal.AnimalState.Idle);
                    Owner.IsStopped = true;
                }
                break;
        }
    }

    public void PlayWalkSound()
    {
    }

    /// <summary>
    /// Leaving for any state stops the animal and releases the brake set during WalkToIdle.
    /// </summary>
    public override void Exit(int iNextState)
    {
        Owner.IsStopped = true;
        Owner.IsBraking = false;
    }

    public override void Notify(int iEvent,params object[] obj)
    {
        switch (iEvent)
        {
            case 0:
                SetState((int)Animal.AnimalState.Alert);
                break;
            case 1:
                SetState((int)Animal.AnimalState.Hit);
                break;
            case 2:
                SetState((int)Animal.AnimalState.Stun);
                break;
        }
    }

    /// <summary>
    /// Braking here jumps straight to state 2. The walk then ends as soon as WalkToIdle finishes,
    /// skipping the wait for the loop to end.
    /// </summary>
    void CollisionEvent(Animal self, Animal other, VectorXZ sa)
    {
        if (VectorXZ.Dot(other.Forward, sa) > 0)
        {
            Owner.PlayAnim(AnimationType.WalkToIdle);
            Owner.IsBraking = true;
            iPlayAnimState = 2;
        }
    }
}
