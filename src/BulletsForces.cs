/*
 * Gives a rigidbody one random push and spin each time the object is enabled, and halts it when
 * disabled. OnEnable only sets a flag. The next Update clears the flag, makes the body
 * non-kinematic and applies the force and torque. OnDisable zeroes velocity and makes the body
 * kinematic again, so a re-enabled object starts with zero velocity.
 */
using UnityEngine;

public class BulletsForces : MonoBehaviour
{
	
	public bool relativeForce = true;
	public bool relativeTorque = true;
    public float x = 200.0f;
    public float y = 50.0f;
    public float z = 0.0f;
    public float xRot = 100.0f;
    public float yRot = 100.0f; 	
    public float zRot = 0.0f;
    public float xDeviation = 100.0f;
    public float yDeviation = 100.0f;
    public float zDeviation = 50.0f;
    public float xRotDeviation = 100.0f;
    public float yRotDeviation = 100.0f;
    public float zRotDeviation = 0.0f;
    public float torqueScale = 100f;
    
    bool inited = false;
    void OnEnable()
    {
        inited = true;
    }
    void OnDisable()
    {
        rigidbody.velocity = Vector3.zero;
        rigidbody.isKinematic = true;
    }
    void Update()
    {
        if (inited)
        {
            inited = false;
            rigidbody.isKinematic = false;
            if (relativeForce)
            {
                // Each axis is drawn uniformly from value plus or minus deviation. For example, x
                // defaults to 200 ± 100, giving 100 to 300. relativeForce chooses the body's local
                // axes over world axes.
                rigidbody.AddRelativeForce(
                    Random.Range(x - xDeviation, x + xDeviation),
                    Random.Range(y - yDeviation, y + yDeviation),
                    Random.Range(z - zDeviation, z + zDeviation));
            }
            else
            {
                rigidbody.AddForce(
                    Random.Range(x - xDeviation, x + xDeviation),
                    Random.Range(y - yDeviation, y + yDeviation),
                    Random.Range(z - zDeviation, z + zDeviation));
            }
            if (relativeTorque)
            {
                // Torque is drawn the same way and then scaled: xRot 100 ± 100, times torqueScale
                // 100, gives 0 to 20000.
                rigidbody.AddRelativeTorque(
                    Random.Range(xRot - xRotDeviation, xRot + xRotDeviation) * torqueScale,
                    Random.Range(yRot - yRotDeviation, yRot + yRotDeviation) * torqueScale,
                    Random.Range(zRot - zRotDeviation, zRot + zRotDeviation) * torqueScale);
            }
            else
            {
                rigidbody.AddTorque(
                    Random.Range(xRot - xRotDeviation, xRot + xRotDeviation) * torqueScale,
                    Random.Range(yRot - yRotDeviation, yRot + yRotDeviation) * torqueScale,
                    Random.Range(zRot - zRotDeviation, zRot + zRotDeviation) * torqueScale);
            }
        }
    }
}
