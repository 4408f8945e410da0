/*
 * Computes an avoidance steering vector for one animal from the other animals in a shared list
 * within range f. Oncoming neighbours add a sideways push, neighbours beside the animal add a push
 * away from the nearest one on each side, and overlapping radii are reported through an optional
 * callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObjectAdjustor : Adjustor
{

    private float f;

    private List<Animal> animalList;

    private Action<Animal, Animal, VectorXZ> onCollision;

    private bool islog = false;

    public ObjectAdjustor(float f, List<Animal> l)
    {
        this.f = f;
        animalList = l;
    }
    public float Range{
        get{
            return f;
        }
        set{
            f = value;
        }
    }

    public void SetOnCollision(Action<Animal, Animal,VectorXZ> collision)
    {
        this.onCollision = collision;
    }

    private VectorXZ UpdateDir(Vector3 dir1, Vector3 dir2, float l, float r, float radiu)
    {
        VectorXZ result = VectorXZ.zero;
        // Each side's push fades linearly and is zero at radiu or farther; radiu 3 and distance
        // 1.5 give weight 0.5.
        result = -dir1 * (1- Mathf.Clamp01(l / radiu));
        result += -dir2 * (1 - Mathf.Clamp01(r / radiu));
        return result;
    }

    public VectorXZ CalculateDirection(Animal animal)
    {
        VectorXZ dir = animal.Forward;
        VectorXZ normal = new VectorXZ(dir.z, -dir.x);        

        VectorXZ velocity = VectorXZ.zero;

        // Sentinels meaning no neighbour on that side; through UpdateDir they yield zero weight.
        float l = float.MinValue, r = float.MaxValue;

        Matrix4x4 matrix = animal.transform.worldToLocalMatrix;

        VectorXZ test = animal.Forward;
        VectorXZ r2 = new VectorXZ(-test.z,test.x);
        VectorXZ l2 = new VectorXZ(test.z, -test.x);

        for(int i = 0; i < animalList.Count; i++)
        {
            Animal a = animalList[i];
            
            if(a != animal)
            {                
                VectorXZ otherForward = a.Forward;
                //距离越近，则速度越快。
                //方向前方。
                float sqrMagnitude = ((VectorXZ)(animal.Position - a.Position)).sqrMagnitude;
                // Oncoming means the two forwards are more than 90 degrees apart. The push uses
                // the normal turned away from the other's heading, scaled by 1 for an attacking
                // neighbour or 0.25 otherwise and by distance: f 4 at distance 1 gives 0.75.
                if (VectorXZ.Dot(dir, otherForward) < 0 && sqrMagnitude < f * f)
                {
                    float factor = a.AttackPlayer ? 1f : 0.25f;
                    // The flip persists, so later neighbours and the callback see the last chosen
                    // normal.
                    if (VectorXZ.Dot(normal, otherForward) > 0) normal = -normal;
                    float sqrtLen = Mathf.Sqrt(sqrMagnitude);
                    velocity += normal * factor * Mathf.Clamp01(1f - sqrtLen / f);
                }

                if (sqrMagnitude < f * f)
                {
                    // In the animal's local frame, neighbours within 1.5 radii along z count as
                    // beside it; the nearest positive x goes to r, the nearest non-positive x to
                    // l.
                    Vector3 point = matrix.MultiplyPoint(a.Position);
                    if (Mathf.Abs(point.z) < animal.Radius * 1.5f)
                    {
                        if (point.x > 0)
                        {
                            if (point.x < r)
                            {
                                r = point.x;
                            }
                        }
                        else
                        if (point.x > l)
                        {
                            l = point.x;
                        }
                    }
                }                
                float r2Temp = a.Radius + animal.Radius;

                r2Temp *= r2Temp;

                if (onCollision != null && r2Temp > sqrMagnitude)
                {
                    onCollision(a, animal,normal);
                }
            }
        }

        // l is negated so both sides pass a positive distance; the side range is three times the
        // animal's radius.
        return velocity + UpdateDir(r2, l2, -l, r, animal.Radius * 3f);
    }
}
