using UnityEngine;

public class Walk :FSMState<Animal>
{
    VectorXZ directionLast;
    int iPlayAnimState;
    bool mStop0;
    float mStop;
    float mStop1;
    public Walk(Animal animal0)
    {
        Owner = animal0;
    }

    public override void Enter(int iLastState, params object[] obj)
    {
        mStop0 = false;
        Owner.Boolean_8 = true;
        Navigation nav = (Navigation)obj[0];
        Owner.SettingMovePar(1, nav);

        // Always three slots: slot 0 stays null, and slot 2 is set only when Node_1 exists.
        Adjustor[] adjs = new Adjustor[3];
        adjs[0] = null;
        ObjectAdjustor oa = new ObjectAdjustor(Owner.Single_6 * 2, ListedUnity<Animal>.List);
        oa.SetOnCollision(CollisionEvent);
        adjs[1] = oa;
        if (Owner.Node_1 != null)
        {
            adjs[2] = new NodeEdgeReturn(Owner.Node_1, 0.2f);
        }
        Owner.SetAdjustor(adjs);
        Owner.Boolean_1 = false;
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
        mStop = 0;
        directionLast = new VectorXZ(Owner.Navigation_0.Vector3_0 - Owner.Vector3_1);
        mStop1 = UnityEngine.Random.Range(3f, 5f);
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
                mStop1 -= Time.deltaTime;
                VectorXZ direction = new VectorXZ(Owner.Navigation_0.Vector3_0 - Owner.Vector3_1);
                if (!mStop0)
                {
                    // Stops once the direction to the target flips, meaning it has been passed, or
                    // when the 3–5 s timer expires.
                    if (VectorXZ.Dot(directionLast, direction) <= 0 || mStop1 <= 0)
                    {
                        mStop0 = true;
                        // Stores whole loops played, so the walk ends after the current loop
                        // completes: at 2.4 it stops at 3.
                        mStop = Mathf.FloorToInt(Owner.AnimationState_0.normalizedTime);
                    }
                }
                if (mStop0 && Owner.AnimationState_0.normalizedTime - mStop >= 1)
                {
                    if (Owner.HasAnim(AnimationType.WalkToIdle))
                    {
                        Owner.PlayAnim(AnimationType.WalkToIdle);
                        iPlayAnimState = 2;
                        Owner.Boolean_10 = true;
                    }
                    else
                    {
                        SetState(0);
                        Owner.Boolean_7 = true;
                    }
                }
                break;
            case 2:
                if (Owner.IsAnimDone())
                {
                    SetState(0);
                    Owner.Boolean_7 = true;
                }
                break;
        }
    }

    public void PlayWalkSound()
    {
    }

    public override void Exit(int iNextState)
    {
        Owner.Boolean_7 = true;
        Owner.Boolean_10 = false;
    }

    public override void Notify(int iEvent,params object[] obj)
    {
        switch (iEvent)
        {
            case 0:
                SetState(2);
                break;
            case 1:
                SetState(4);
                break;
            case 2:
                SetState(10);
                break;
        }
    }

    void CollisionEvent(Animal self, Animal other, VectorXZ sa)
    {
        // Only a neighbour whose VectorXZ_0 points along sa stops this animal; case 2 then leaves
        // for state 0 once WalkToIdle finishes.
        if (VectorXZ.Dot(other.VectorXZ_0, sa) > 0)
        {
            Owner.PlayAnim(AnimationType.WalkToIdle);
            Owner.Boolean_10 = true;
            iPlayAnimState = 2;
        }
    }
}
