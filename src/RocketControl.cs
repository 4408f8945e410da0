/*
 * Flies a pooled rocket from a start point toward a target at the weapon's velocity, drifting with
 * the camera's horizontal velocity. It explodes where a line cast from the launch point first hits
 * something, or at the target once the computed flight time has passed.
 */
using UnityEngine;

public class RocketControl : MonoBehaviour
{
    private Vector3 startPosition;
    private Vector3 targetPosition;
    private Transform cachedTransform;
    private bool exploded;
    private Weapon weapon;
    private Vector3 launchPosition;
    private float elapsed;
    private float flightTime;
    private float velocity;
    private Vector3 acceleration = Vector3.zero;
    private Vector3 cameraVelocity = Vector3.zero;
    private Vector3 direction = Vector3.zero;

    public void Init(Weapon weapon, Vector3 start, Vector3 target)
    {
        this.cameraVelocity = SingletonUnity<PlayerCamera>.Instance.Velocity;
        this.cameraVelocity.y = 0f;
        this.cachedTransform = base.transform;
        this.cachedTransform.parent = null;
        this.startPosition = start;
        this.targetPosition = target;
        this.velocity = weapon.WeaponData.velocity;
        // Flight time is distance over speed, e.g. 50 units at velocity 25 gives 2 s.
        this.flightTime = Vector3.Distance(target, start) / this.velocity;
        this.direction = (this.targetPosition - this.startPosition).normalized;
        float flightTimeSquared = this.flightTime * this.flightTime;
        // Solves d = v t + a t²/2 for a, with v the camera velocity, t the flight time and d the
        // start-to-target offset.
        this.acceleration = (2f * ((this.targetPosition - this.startPosition) - (this.cameraVelocity * this.flightTime))) / flightTimeSquared;
        this.launchPosition = start;
        this.exploded = false;
        this.weapon = weapon;
        this.elapsed = 0f;
        Debug.Log(this.flightTime);
    }

    private void Start()
    {
    }

    private void Update()
    {
        this.elapsed += Time.deltaTime;
        if (this.elapsed > this.flightTime)
        {
            // exploded keeps the timeout explosion from repeating on later frames.
            if (!this.exploded)
            {
                Messager.OnExplosion(this.targetPosition, "WeaponFire/Explosion");
                SingletonUnity<PoolManager>.Instance.DeactiveGameObject("WeaponBullets/rocket", base.gameObject);
                this.exploded = true;
            }
        }
        else
        {
            this.cachedTransform.position += ((this.direction * Time.deltaTime) * this.velocity) + (this.cameraVelocity * Time.deltaTime);
            // The cast runs from the fixed launch point rather than from last frame's position, so
            // the whole path so far is tested against the layer mask each frame.
            if (Physics.Linecast(this.launchPosition, this.cachedTransform.position, 0x200A00))
            {
                this.targetPosition = this.cachedTransform.transform.position;
                Messager.OnExplosion(this.targetPosition, "WeaponFire/Explosion");
                SingletonUnity<PoolManager>.Instance.DeactiveGameObject("WeaponBullets/rocket", base.gameObject);
                this.exploded = true;
            }
        }
    }
}
