using UnityEngine;

/// <summary>
/// The shotgun's pellet cluster in the last-kill bullet camera. The pellets are the children; they
/// start together and spread sideways from the flight line until the flight time is over.
/// </summary>
public class ShotGunBullets : MonoBehaviour
{
    /// <summary>
    /// Largest sideways offset of a pellet at the end of the flight.
    /// </summary>
    public float spread = 0.3f;
    private Transform[] pellets = new Transform[0];
    private Vector3[] offsets = new Vector3[0];
    private float flightTime;
    private float time;

    /// <summary>
    /// Gives each pellet a random end offset across the flight direction (local z).
    /// </summary>
    public void InitBullets(float flightTime)
    {
        this.flightTime = flightTime;
        time = 0f;
        pellets = new Transform[transform.childCount];
        offsets = new Vector3[pellets.Length];
        for (int i = 0; i < pellets.Length; i++)
        {
            pellets[i] = transform.GetChild(i);
            pellets[i].localPosition = Vector3.zero;
            Vector2 p = Random.insideUnitCircle * spread;
            offsets[i] = new Vector3(p.x, p.y, 0f);
        }
    }

    void Update()
    {
        time += Time.deltaTime;
        float k = flightTime > 0f ? Mathf.Clamp01(time / flightTime) : 1f;
        for (int i = 0; i < pellets.Length; i++)
        {
            pellets[i].localPosition = offsets[i] * k;
        }
    }
}
