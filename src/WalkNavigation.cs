/*
 * Navigation for a walking Animal that uses no path nodes. Its target is a fixed point one unit
 * ahead of where the animal faced at construction. Its direction is always the animal's current
 * Forward. ArrivalPosition is only stored, never used here.
 */
using UnityEngine;
public class WalkNavigation : Navigation
{
    Vector3 forwardPoint;

    Vector3 position;

    Animal owner;

    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="WalkNavigation"/> class.
    /// </summary>
    public WalkNavigation(Animal animal)
    {
        owner = animal;
        forwardPoint = owner.Position + owner.transform.forward;
    }

    public Vector3 TargetPosition
    {
        get
        {
            return forwardPoint;
        }
    }

    public Vector3 ArrivalPosition
    {
        get
        {
            return position;
        }
        set
        {
            position = value;
        }
    }

    public Node TargetNode
    {
        get
        {
            return null;
        }
    }

    public void EmptyPosition()
    {
    }

    public VectorXZ CalculateDirection(Animal animal)
    {
        return animal.Forward;
    }
}
