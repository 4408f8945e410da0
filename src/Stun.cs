/*
 * Holds two pieces of Animal AI. Stun is a state that halts the animal and loops a stun clip, or
 * Idle1 when none exists, for a random time. It then resumes Flee or AttackRun if it interrupted
 * one, otherwise goes to Alert, and restores the saved SyncAnimSpeed in Exit. TargetNavigation
 * steers toward the player camera and sphere-casts for obstacles. When a box collider blocks the
 * way, it heads for an expanded corner of that box until the corner is passed.
 */
using UnityEngine;

public class Stun : FSMState<Animal>
{
    private float mMaxShowTime;
    private float mShowTime;
    private Animal.AnimalState mLastAnimalState;
    private bool savedSyncAnimSpeed;
    private int m_iState= -1;

    public Stun(Animal animal0)
    {
        Owner = animal0;
    }
    
    /// <summary>
    /// This overload stops the animal outright; the plain overload below only brakes it and sets a
    /// random clip speed of 0.85–1.15.
    /// </summary>
    public override void Enter(int iLastState, params object[] obj)
    {  
        Owner.IsStopped = true;
        mShowTime = 0;
        savedSyncAnimSpeed = Owner.SyncAnimSpeed;
        Owner.SyncAnimSpeed = false;
        mLastAnimalState = (Animal.AnimalState)iLastState;
        m_iState = 1;
        if (Owner.HasAnim(AnimationType.Stun))
        {
            Owner.PlayAnim(AnimationType.Stun, WrapMode.Loop, 0.33f);
        }
        else
        {
            Owner.PlayAnim(AnimationType.Idle1, WrapMode.Loop, 0.33f);
        }
        // Duration is StunTime scaled by 0.9–1.2; a StunTime of 2 gives 1.8 to 2.4 s.
        mMaxShowTime = PlayerDataManager.StunTime * UnityEngine.Random.Range(0.9f, 1.2f);
    }

    public override void Enter(int iLastState)
    {
        mShowTime = 0;
        mLastAnimalState = (Animal.AnimalState)iLastState;
        m_iState = 1;
        Owner.IsBraking = true;
        savedSyncAnimSpeed = Owner.SyncAnimSpeed;
        Owner.SyncAnimSpeed = false;
        if (Owner.HasAnim(AnimationType.Stun))
        {
            Owner.PlayAnim(AnimationType.Stun, WrapMode.Loop, 0.33f);
        }
        else
        {
            Owner.PlayAnim(AnimationType.Idle1, WrapMode.Loop, 0.33f);
        }

        Owner.SetPlayAnimSpeed(UnityEngine.Random.Range(0.85f, 1.15f));
        mMaxShowTime = PlayerDataManager.StunTime * UnityEngine.Random.Range(0.9f, 1.2f);
    }

   
    public override void Update()
    {
        switch (m_iState)
        {
            // State 0 waits for the current clip to end before looping the stun clip; both Enter
            // overloads start in state 1.
            case 0:
                if (Owner.IsAnimDone())
                {                    
                    if ( Owner.HasAnim(AnimationType.Stun))
                    {
                        Owner.PlayAnim(AnimationType.Stun, WrapMode.Loop, 0.33f);
                    }
                    else
                    {
                        Owner.PlayAnim(AnimationType.Idle1, WrapMode.Loop, 0.33f);
                    }
                    m_iState = 1;
                }
                break;
            case 1:        
                mShowTime += Time.deltaTime;
                // Even after the time is up, the stun holds while the owner's isStartLastShow is
                // set.
                if (mShowTime >= mMaxShowTime && !Owner.isStartLastShow)
                {
                    switch (mLastAnimalState)
                    {
                        case Animal.AnimalState.Flee:
                            SetState((int)Animal.AnimalState.Flee, new object[] { 1 });
                            break;
                        case Animal.AnimalState.AttackRun:
                            SetState((int)Animal.AnimalState.AttackRun, new object[] { 1 });
                            break;
                        default:
                            SetState((int)Animal.AnimalState.Alert);
                            break;
                    }
                }
                break;
        }
    }

    public override void Exit(int iNextState)
    {
        Owner.IsBraking = false;
        Owner.SyncAnimSpeed = savedSyncAnimSpeed;
    }

    public override void Notify(int iEvent, params object[] obj)
    {
        switch (iEvent)
        {
            case 2:
                // Event 2 adds another randomised StunTime to the current stun without resetting
                // mShowTime, so stuns stack.
                mMaxShowTime += PlayerDataManager.StunTime * UnityEngine.Random.Range(0.9f, 1.2f);
                break;
        }
    }    
}



public class TargetNavigation : Navigation
{
    Vector3 speicalTarget;
    Vector3 target;
    Node node;
    Node[] mNodes; 
    VectorXZ targetDirection;
    int indexGetDirection;
    int m_iStartObstacleIdx;
    VectorXZ mDir = VectorXZ.zero;
    /// <summary>
    /// 1024 has only bit 10 set, so the casts hit layer 10 only.
    /// </summary>
    int layerMask = 1024;
    bool canTarget = true;
    /// <summary>
    /// Camera position fixed at construction. Corner choice measures paths to this point, not to
    /// the camera's current position.
    /// </summary>
    Vector3 mTargetPos;

    public TargetNavigation(Animal animal0)
    {
        mTargetPos = TargetPosition;
        mDir = TargetPosition - animal0.Position;
        canTarget = GetColider(animal0);
    }
    public Vector3 TargetPosition {
        get {
            return SingletonUnity<PlayerCamera>.Instance.transform.position;
        }
    }

    public Vector3 ArrivalPosition {
        get {
            return target;
        }
    }

    public Node TargetNode {
        get {
            return null;
        }
    }

    /// <summary>
    /// The heading is taken before UpdateNav re-evaluates, so a new decision applies from the next
    /// call. Only vectors longer than 1 are normalised, so a target 0.5 away gives a vector of
    /// length 0.5.
    /// </summary>
    public VectorXZ CalculateDirection(Animal animal)
    {       
        VectorXZ result =VectorXZ.zero;
        if (canTarget)
        {
            result = new VectorXZ(TargetPosition - animal.Position);
        }
        else
        {
            result = new VectorXZ( target - animal.Position);
        }
        UpdateNav(animal);
      
        if (result.sqrMagnitude>1)
        {
            return result.normalized;
        }
        return result;
    }

    /// <summary>
    /// The sphere starts 0.8 of the half height up, uses 0.8 of the half width as its radius, and
    /// travels the full distance to the camera. No hit, or a hit nearer than 0.5, counts as a clear
    /// path. mDir keeps the heading chosen here for UpdateNav.
    /// </summary>
    bool GetColider(Animal animal0)
    {
        Vector3 diff = TargetPosition - animal0.Position;
        float dist = diff.magnitude;
        Ray ray = new Ray(animal0.Position + animal0.HalfHeight* Vector3.up * 0.8f, diff);
        RaycastHit hit;
        if (Physics.SphereCast(ray, animal0.HalfWidth * 0.8f, out hit, dist, layerMask))
        {
            if (hit.distance < 0.5f)
            {
                target = TargetPosition;
                mDir = diff;
                return true;
            }            
            target = GetNextPoint(animal0,hit.collider);
            mDir = (target - animal0.Position);
            return false;
        }
        target = TargetPosition;
        mDir = diff;
        return true;
    }
   
    /// <summary>
    /// Colliders other than boxes fall back to the camera position, while the path is still
    /// reported as blocked.
    /// </summary>
    public Vector3 GetNextPoint(Animal animal0, Collider collider0)
    {
        BoxCollider bc = collider0 as BoxCollider;
        if (bc!=null)
        {
            return GetColiderPoint(animal0, bc);
        }
        return TargetPosition;
    }
    /// <summary>
    /// Starts from the expanded corner nearest the animal. If the animal lies beyond both edges
    /// meeting there, the two neighbouring corners are the candidates; otherwise that corner and
    /// one neighbour are. The shorter path animal→corner→mTargetPos wins. If the winner equals the
    /// current target, the other candidate is used, so a corner just reached is not chosen again.
    /// </summary>
    Vector3 GetColiderPoint(Animal animal0, BoxCollider boxCollider)
    {
        VectorXZ[] vs = GetCorners(boxCollider, animal0.HalfWidth * 1.1f);
        VectorXZ v = (VectorXZ)animal0.Position;
        float minValue = float.MaxValue;
        int index = -1;
        for (int i = 0; i < 4; ++i)
        {
            float tmpSqrMdistance = (v-vs[i]).sqrMagnitude;
            if (tmpSqrMdistance < minValue)
            {
                index = i;
                minValue = tmpSqrMdistance;
            }
        }
        VectorXZ v0 = mTargetPos;
        VectorXZ v1 = mTargetPos;
        if (index!=-1)
        {
            int leftIndex = index == 0 ? 3 : index - 1;
            int rightIndex = index == 3 ? 0 : index + 1;
            VectorXZ to0 = vs[leftIndex] - vs[index];
            VectorXZ to1 = vs[rightIndex] - vs[index];
            VectorXZ toVec = v - vs[index];
            if (VectorXZ.Dot(to0, toVec) < 0 && VectorXZ.Dot(to1, toVec) < 0)
            {
                v0 = vs[leftIndex];
                v1 = vs[rightIndex];
            }
            else if (VectorXZ.Dot(to0, toVec) < 0)
            {
                v0 = vs[index];
                v1 = vs[rightIndex];
            }
            else
            {
                v0 = vs[index];
                v1 = vs[leftIndex];
            }
        }
        float dis00 = (v0 - (VectorXZ)animal0.Position).magnitude + (v0 - (VectorXZ)mTargetPos).magnitude;
        float dis11 = (v1 - (VectorXZ)animal0.Position).magnitude + (v1 - (VectorXZ)mTargetPos).magnitude;
        VectorXZ result = dis00 < dis11 ? v0 : v1;
        if ((VectorXZ) target == result)
        {
            if (result != v0)
            {
             result = v0;
            }
            else
            {
                result = v1;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the XZ footprint corners pushed out by offsetLen. Half extents use localScale
    /// because TransformDirection ignores scale. Mirroring x yields the other diagonal, so
    /// neighbouring entries are adjacent corners. Example: size (2,·,4), unit scale, offset 0.5 and
    /// no rotation give (1.5,2.5), (-1.5,2.5), (-1.5,-2.5), (1.5,-2.5) around the centre.
    /// </summary>
    public static VectorXZ[] GetCorners(BoxCollider boxCollider, float offsetLen)
    {
        Transform bt = boxCollider.transform;
        VectorXZ c = bt.TransformPoint(boxCollider.center);
        Vector3 vd0 = Vector3.Scale(boxCollider.size, bt.localScale) / 2 + new Vector3(offsetLen, 0, offsetLen);
        Vector3 vd1 = bt.TransformDirection(vd0);
        vd0.x = -vd0.x;
        Vector3 vd2 = bt.TransformDirection(vd0);
        return new VectorXZ[] { new VectorXZ(c.x + vd1.x, c.z + vd1.z),
            new VectorXZ(c.x + vd2.x, c.z + vd2.z), 
            new VectorXZ(c.x - vd1.x, c.z - vd1.z), 
            new VectorXZ(c.x - vd2.x, c.z - vd2.z)};
    }

    void UpdateNav(Animal animal0)
    {        
        Vector3 diff = target - animal0.Position;
        // The target counts as passed once the vector to it points against mDir. On a clear path
        // the obstacle check reruns on every call; while detouring it reruns only after the detour
        // point is passed.
        bool isReachTarget = VectorXZ.Dot(mDir, (VectorXZ)diff) < 0;
        if (canTarget)
        {
            canTarget = GetColider(animal0);
        }
        else
        {
            if (isReachTarget)
            {
                canTarget = GetColider(animal0);
            }
        }
    }
}
