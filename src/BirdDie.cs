/*
 * FSM state for a shot bird falling: it takes an initial velocity as its first Enter argument,
 * spins faster and faster, slows under drag, falls under gravity and stops once a short downward
 * raycast finds ground. After 5 seconds the bird goes back to AnimalFactroy's pool, whether or not
 * it has landed.
 */
using UnityEngine;

public class BirdDie : FSMState<Animal>
{
    private Vector3 velocity;
    private bool landed;
    private float startTime;
    private float spinSpeed;
    private RaycastHit groundHit;
    private bool dropStarted;
    /// <summary>
    /// Drag per axis and per second: horizontal speed loses 1.5 times itself per second, vertical
    /// speed 1 times, before gravity is applied.
    /// </summary>
    private Vector3 drag = new Vector3(1.5f, 1f, 1.5f);
    private Vector3 spinAxis = Vector3.down;
    private float gravity = 15f;
    private int groundMask = 2048;

    public BirdDie(Animal animal)
    {
        this.Owner = animal;
    }
    public override void Enter(int previousState, params object[] args)
    {
        this.velocity = (Vector3)args[0];
        this.startTime = Time.time;
        // The integer Random.Range gives -2, -1, 0 or 1, and Mathf.Sign maps 0 to 1, so the spin
        // is up or down with even odds.
        this.spinAxis = new Vector3(0f, Mathf.Sign(UnityEngine.Random.Range(-2, 2)), 0f);
        this.Owner.PlayAnim(AnimationType.HitToDrop);
        // The integer overload gives a starting spin speed from 20 to 34; Update adds 30 to it
        // every second.
        this.spinSpeed = UnityEngine.Random.Range(20, 35);
        this.dropStarted = false;
        this.landed = false;
    }


    public override void Update()
    {

        // This check comes before the landed check, so a landed bird is still pooled 5 seconds
        // after Enter.
        if (Time.time - this.startTime > 5f)
        {
            Singleton<AnimalFactroy>.Instance.DestroyAnimal(this.Owner);
            return;
        }
        if (this.landed)
        {
            return;
        }
        if (this.Owner.IsAnimDone() && !this.dropStarted)
        {
            this.dropStarted = true;
            this.Owner.PlayAnim(AnimationType.Drop, WrapMode.Loop, 0.1f);
        }
        this.spinSpeed += 30f * Time.deltaTime;
        this.Owner.gameObject.transform.Rotate(this.spinAxis * Time.deltaTime * this.spinSpeed, Space.World);
        this.velocity -= Vector3.Scale(this.velocity, this.drag * Time.deltaTime);
        this.velocity.y -= this.gravity * Time.deltaTime;
        this.Owner.Position += this.velocity * Time.deltaTime;
        if (Physics.Raycast(this.Owner.Position, Vector3.down, out this.groundHit, 1.5f, this.groundMask))
        {
            // On a hit within 1.5 units, the bird is placed on the ground point raised by half of
            // HalfHeight, and landed stops all further movement.
            this.Owner.Position = this.groundHit.point + Vector3.up * this.Owner.HalfHeight * 0.5f;
            this.Owner.PlayAnim(AnimationType.Impact);
            this.landed = true;
        }
    }
}
