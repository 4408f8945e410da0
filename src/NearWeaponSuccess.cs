/*
 * Success state of a near weapon: on entry it plays SuccessfulCounter, spawns a pooled blood
 * effect 0.15 s in, and when the animation stops it hands control back to the player and camera
 * and switches to idle.
 */
using UnityEngine;

public class NearWeaponSuccess : FSMState<NearWeapon>
{
    private float animLength;
    private float bloodFxDelay;

    public NearWeaponSuccess(NearWeapon nearWeapon)
    {
        base.Owner = nearWeapon;
    }

    public override void Enter(int previousState)
    {
        this.bloodFxDelay = 0.15f;
        this.animLength = base.Owner.animation["SuccessfulCounter"].length;
        base.Owner.animation.Play("SuccessfulCounter");
    }

    public void PlayBloodFx()
    {
        // The effect is skipped entirely at Low performance level; otherwise it is placed at the
        // owner's blood point and returned to the pool after 1.5 s.
        if (Singleton<PerformanceManager>.Instance.GetCurrentPerFormanceLevel() > PerformanceManager.PerformanceLevel.Low)
        {
            string str = "FX/AnimalBloodEffect";
            GameObject gameObject = SingletonUnity<PoolManager>.Instance.ActiveGameObject(str);
            if (gameObject != null)
            {
                gameObject.transform.position = base.Owner.BloodFXPointTransform.position;
                gameObject.SetActiveRecursively(true);
                this.RecyleObject(1.5f, gameObject, str);
            }
        }
    }

    private void RecyleObject(float delay, GameObject target, string poolPath)
    {
        SingletonUnity<PoolManager>.Instance.Destory(target, poolPath, delay);
    }

    public override void Update()
    {
        if (!base.Owner.animation.isPlaying)
        {
            SingletonDontDestoryUnity<GameManger>.Instance.Player.FinishAttackState();
            SingletonDontDestoryUnity<GameManger>.Instance.Player.ShowNearWeapon(false);
            SingletonUnity<PlayerCamera>.Instance.SetCameraState(PlayerCamera.State.Play);
            base.SetState((int)NearWeapon.NearWeaponState.Idle);
        }
        // Counts the delay down each frame; after firing, MaxValue keeps it from firing again
        // until Enter resets it to 0.15.
        if ((this.bloodFxDelay -= Time.deltaTime) <= 0f)
        {
            this.PlayBloodFx();
            this.bloodFxDelay = float.MaxValue;
        }
    }
}
