/*
 * Moves a pooled bullet in a straight line each frame and returns it to the pool once its lifetime
 * ends or it has covered the distance given to Init, whichever comes first.
 */
using UnityEngine;

public class MotionBullet : MonoBehaviour
{
    private float endTime;
    private Vector3 direction;
    public float speed = 10f;
    public float lifeTime = 1f;
    public float dist = 10000f;
    private Vector3 cameraVelocity = Vector3.zero;

    public void Init(Vector3 travel)
    {
        this.endTime = Time.time + this.lifeTime;
        this.dist = travel.magnitude;
        this.direction = travel.normalized;
        this.cameraVelocity = SingletonUnity<PlayerCamera>.Instance.Velocity;
        this.cameraVelocity.y = 0f;
    }

    private void Start()
    {
    }

    private void Update()
    {
        base.transform.position += (this.direction * this.speed) * Time.deltaTime;
        // The travel length is counted down at the bullet's speed; e.g. travel of length 5 at
        // speed 10 runs out after 0.5 s, before the default 1 s lifetime.
        this.dist -= this.speed * Time.deltaTime;
        if ((Time.time > this.endTime) || (this.dist < 0f))
        {
            SingletonUnity<PoolManager>.Instance.DeactiveGameObject("WeaponFire/InstantBullet", base.gameObject);
        }
    }
}
