/*
 * Weapon state that plays the stun-grenade throw. On the first frame it takes a grenade body and
 * ring from the pool and parents them to the owner's grenade attach points. 0.56 s later it gives
 * the body a rigidbody and trigger collider and flings it along the camera's view, and when the
 * animation ends it moves to the IN state.
 */
using System;
using UnityEngine;

public class ThrowGrenade : FSMState<Weapon>
{
    private const string BodyPath = "WeaponBullets/stungrenade_body";
    private const string RingPath = "WeaponBullets/stungrenade_ring";
    private int stateParam;
    private float throwTimer;
    private GameObject grenadeBody;

    public ThrowGrenade(Weapon weapon)
    {
        base.Owner = weapon;
    }

    private void AttachGrenade()
    {
        GameObject gameObject = SingletonUnity<PoolManager>.Instance.ActiveGameObject(BodyPath);
        if (gameObject != null)
        {
            gameObject.SetActiveRecursively(true);
            this.grenadeBody = gameObject;
            gameObject.transform.parent = base.Owner.StungrenadeBodyTransform;
            gameObject.transform.localPosition = Vector3.zero;
            gameObject.transform.localEulerAngles = Vector3.zero;
        }
        gameObject = SingletonUnity<PoolManager>.Instance.ActiveGameObject(RingPath);
        if (gameObject != null)
        {
            gameObject.transform.parent = base.Owner.StungrenadeRingTransform;
            gameObject.transform.localPosition = Vector3.zero;
            gameObject.transform.localEulerAngles = Vector3.zero;
            gameObject.SetActiveRecursively(true);
            // The body stays held until the throw, while the ring is shown and sent back to the
            // pool after 1 s.
            SingletonUnity<PoolManager>.Instance.Destory(gameObject, RingPath, 1f);
        }
    }

    public override void Enter(int previousState)
    {
        base.Owner.PlayAnim(Weapon.WeaponAnimType.Stungrenade, 0f);
        this.throwTimer = 0f;
        this.grenadeBody = null;
    }

    public override void Enter(int previousState, params object[] args)
    {
        // args[0] must be a boxed int; it is passed on to the IN state when the animation ends.
        this.stateParam = (int) args[0];
        base.Owner.PlayAnim(Weapon.WeaponAnimType.Stungrenade, 0f);
        this.throwTimer = 0f;
        this.grenadeBody = null;
    }

    public override void Exit(int nextState)
    {
        // A throwTimer of -1 means the grenade was already thrown. Leaving for state 8 before that
        // removes the grenade's physics parts, if one was taken, and returns it to the pool.
        if ((nextState == (int)WeaponState.OUT) && (this.throwTimer != -1f) && (this.grenadeBody != null))
        {
            UnityEngine.Object.Destroy(this.grenadeBody.GetComponent<Rigidbody>());
            UnityEngine.Object.Destroy(this.grenadeBody.GetComponent<BoxCollider>());
            SingletonUnity<PoolManager>.Instance.Destory(this.grenadeBody, BodyPath, -1f);
        }
    }

    public override void Update()
    {
        if (base.Owner.IsAnimDone())
        {
            // Update carries on after this call in the same frame, so attaching or throwing can
            // still happen.
            base.SetState((int)WeaponState.IN, new object[] { this.stateParam });
        }
        if (this.grenadeBody == null)
        {
            this.AttachGrenade();
        }
        else if (this.throwTimer >= 0f)
        {
            this.throwTimer += Time.deltaTime;
            // The countdown starts on the frame after the body is attached, not on Enter.
            if (this.throwTimer >= 0.56f)
            {
                Rigidbody component = this.grenadeBody.AddComponent<Rigidbody>();
                Collider collider = this.grenadeBody.AddComponent<BoxCollider>();
                collider.isTrigger = true;
                Transform cameraTransform = SingletonUnity<PlayerCamera>.Instance.transform;
                // The impulse is (2 forward + 0.6 up) × 5 built from the camera's axes, magnitude
                // about 10.4 since forward and up are orthogonal unit vectors; the torque uses the
                // same vector × 100.
                component.AddForce(((cameraTransform.forward * 2f) + (cameraTransform.up * 0.6f)) * 5f, ForceMode.Impulse);
                component.AddRelativeTorque(((cameraTransform.forward * 2f) + (cameraTransform.up * 0.6f)) * 100f, ForceMode.Impulse);
                StungrenadeControl control = this.grenadeBody.GetComponent<StungrenadeControl>();
                control.Init(1f);
                // -1 stops the countdown branch and tells Exit that the grenade is already thrown.
                this.throwTimer = -1f;
            }
        }
    }
}
