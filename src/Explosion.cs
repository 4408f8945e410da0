/*
 * Declares an empty class with no fields or methods.
 */
using UnityEngine;
using System.Collections.Generic;

public class Explosion : MonoBehaviour
{
    /// <summary>
    /// Cleared in OnEnable and set by the first Update, so ProcessHit runs once each time the
    /// object is enabled.
    /// </summary>
    bool mHit;
    public float XZRange = 10.0f;
    public float YRange = 20.0f;
    void Start()
    {
    }

    public void ProcessHit()
    {
        Vector3 position = transform.position;
        List<Animal> animals = ListedUnity<Animal>.List;
        List<Animal> hitAnimals = new List<Animal>();
        for (int i = 0; i < animals.Count; i++)
        {
            float range = XZRange + animals[i].Radius;
            float yRange = animals[i].HalfHeight + YRange;
            VectorXZ currXZ = animals[i].Position;
            // Compares squared distances to avoid a square root: with XZRange 10 and Radius 2, an
            // animal 11.9 units away in XZ is inside (141.61 < 144).
            if (VectorXZ.SqrMagnitude(currXZ - position) < range * range)
            {
                if (Mathf.Abs(animals[i].Position.y - position.y) < yRange)
                {
                    hitAnimals.Add(animals[i]);
                    animals[i].NotifyHit();
                }
            }
        }
        for (int i = 0; i < hitAnimals.Count; ++i)
        {
            hitAnimals[i].SpecialProcessingHit(false);
        }
        SetFlee();
    }

    /// <summary>
    /// Sends Notify(0, null) to every listed animal, whether or not it was hit.
    /// </summary>
    private void SetFlee()
    {
        List<Animal> animals = ListedUnity<Animal>.List;
            for (int i = 0; i < animals.Count; i++)
            {
                animals[i].Notify(0, null);
            }
    }

    void OnEnable()
    {
        mHit = false;
    }

    void Update()
    {
        if (!mHit)
        {
            mHit = true;
            ProcessHit();
        }
    }
}
