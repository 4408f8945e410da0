using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The thrown stun grenade. When its fuse runs out it flashes the screen, stuns every animal in
/// range (event 2) and goes back to the pool without its physics parts. Explosion is the rocket's
/// counterpart.
/// </summary>
public class StungrenadeControl : MonoBehaviour
{
    public float XZRange = 10.0f;
    public float YRange = 20.0f;
    private bool armed;
    private float fuseTime;

    /// <summary>
    /// Called when the grenade leaves the hand; it then flies free of the weapon.
    /// </summary>
    public void Init(float fuse)
    {
        transform.parent = null;
        fuseTime = fuse;
        armed = true;
    }

    void Update()
    {
        if (!armed)
        {
            return;
        }
        fuseTime -= Time.deltaTime;
        if (fuseTime <= 0f)
        {
            armed = false;
            Explode();
        }
    }

    /// <summary>
    /// Range test as in Explosion: XZRange plus the animal's radius across, YRange plus its
    /// height up and down.
    /// </summary>
    void Explode()
    {
        if (GameInUIManager.IsCreated)
        {
            GameInUIManager.Instance.SetFlashObject();
        }
        Vector3 position = transform.position;
        List<Animal> animals = ListedUnity<Animal>.List;
        for (int i = 0; i < animals.Count; i++)
        {
            float range = XZRange + animals[i].Radius;
            float yRange = animals[i].HalfHeight + YRange;
            VectorXZ currXZ = animals[i].Position;
            if (VectorXZ.SqrMagnitude(currXZ - position) < range * range && Mathf.Abs(animals[i].Position.y - position.y) < yRange)
            {
                animals[i].Notify(2);
            }
        }
        Destroy(GetComponent<Rigidbody>());
        Destroy(GetComponent<BoxCollider>());
        PoolManager.Instance.Destory(gameObject, "WeaponBullets/stungrenade_body", -1f);
    }
}
