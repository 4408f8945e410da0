/*
 * Drives a near weapon through four states (start, success, failure, idle) held in a state machine
 * built on Awake and ticked each frame, and shows or hides all child mesh renderers together; each
 * state reaches back through Owner for the animation and the blood point.
 */
using UnityEngine;

public class NearWeapon : MonoBehaviour
{
    public enum NearWeaponState { In, Success, Failure, Idle }
    private StateMachine<NearWeapon> stateMachine;
    private MeshRenderer[] meshRenderers;
    public Transform BloodFXPointTransform;
    private bool weaponVisible = true;

    private void Awake()
    {
        // Each state is registered under its enum's int value, 0 to 3, so SetState callers pass
        // those values.
        this.stateMachine = new StateMachine<NearWeapon>(this, 4);
        this.stateMachine.AddState(new NearWeaponIn(this), (int)NearWeaponState.In);
        this.stateMachine.AddState(new NearWeaponSuccess(this), (int)NearWeaponState.Success);
        this.stateMachine.AddState(new NearWeaponFailure(this), (int)NearWeaponState.Failure);
        this.stateMachine.AddState(new NearWeaponNone(this), (int)NearWeaponState.Idle);
        this.meshRenderers = base.GetComponentsInChildren<MeshRenderer>();
        this.BloodFXPointTransform = TransformUtil.FindChildTransform(base.transform, "Blood_FX_Point");
    }

    public void SetState(int state)
    {
        this.stateMachine.SetState(state);
    }

    public void SetWeaponVisual(bool visible)
    {
        // weaponVisible starts true, so a first call with true changes nothing, and repeated calls
        // with the same value are skipped.
        if (this.weaponVisible != visible)
        {
            this.weaponVisible = visible;
            if (this.meshRenderers != null)
            {
                for (int i = 0; i < this.meshRenderers.Length; i++)
                {
                    this.meshRenderers[i].enabled = visible;
                }
            }
        }
    }

    private void Start()
    {
    }

    private void Update()
    {
        this.stateMachine.Update();
    }
}
