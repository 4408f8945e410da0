/*
 * Steers an animal along a precomputed node path, aiming at each waypoint shifted by a fixed
 * offset. For each leg it sphere-casts toward the waypoint on layer 10: a clear cast targets the
 * waypoint, a box-collider hit targets a padded corner of that box, and any other hit targets the
 * waypoint anyway. CalculateDirection returns the unit vector to the current target, then
 * UpdateCurrentPoint decides whether the target or the waypoint index advances. The path needs at
 * least two nodes, since following starts at index 1.
 */
using UnityEngine;

public class NodeNavigation : Navigation
{

    private Vector3 offsetPoint;

    private Vector3 point;

    private Node destNode;

    private Node[] lineNode;

    private VectorXZ offset;

    private int index;
    private int nodeAmount;

    /// <summary>
    /// Offset waypoint of the current leg; detour corners are scored against it.
    /// </summary>
    private Vector3 nextRoomPoint;

    private bool isColide = false;

    private VectorXZ currDir = VectorXZ.zero;

    /// <summary>
    /// Only physics layer 10 counts as an obstacle.
    /// </summary>
    int layMask = (1 << 10);

    /// <summary>
    /// True while the current leg is clear; false while heading for a detour corner.
    /// </summary>
    bool isUpdate = true;

    public Vector3 TargetPosition{
        get{
            return offsetPoint;
        }
    }
    public Node TargetNode{
        get{
            return destNode;
        }
    }
    public Vector3 ArrivalPosition{
        get{
            return point;
        }
    }

    public NodeNavigation(Animal animal, Node[] lineNode, Node res, VectorXZ offset)
    {
        this.lineNode = lineNode;
        nodeAmount = lineNode.Length;
        this.destNode = res;
        offsetPoint = res.Position;
        this.offset = offset;
        index = 1;
        nextRoomPoint = (VectorXZ)this.lineNode[index].transform.position + this.offset;
        isUpdate = GetColider(animal);
    }

    /// <summary>
    /// Casts a sphere of 0.7 times the animal's radius toward the offset waypoint, limited to that
    /// distance, sets point and currDir for the new leg, and returns whether the leg is clear.
    /// </summary>
    private bool GetColider(Animal animal)
    {
        Vector3 tempLineDir = (VectorXZ)this.lineNode[index].transform.position - (VectorXZ)animal.Position + offset;
        var dis = tempLineDir.magnitude;
        Ray ray1 = new Ray(animal.Position, tempLineDir);
        RaycastHit hit;
        if (Physics.SphereCast(ray1, animal.Radius * 0.7f, out hit, dis, layMask))
        {
            point = GetNextPoint(animal, hit.collider);
            currDir = ((VectorXZ)point - (VectorXZ)animal.Position);
            return false;
        }
        else
        {
            point = lineNode[index].Position + offset;
            currDir = tempLineDir;
            return true;
        }
    }

    /// <summary>
    /// For intermediate waypoints only, reports the waypoint as passed when the cosine between
    /// previous-to-current and animal-to-current is at most 0.2, roughly beyond 78 degrees. It is
    /// false at the last index, so callers may step index once without leaving the array.
    /// </summary>
    private bool UpdateIndex(Animal animal)
    {        
        if (index < nodeAmount - 1 && index > 0)
        {
            //向量大于90度肯定失效...
            VectorXZ lastToCurr = (VectorXZ)this.lineNode[index-1].transform.position - this.lineNode[index].Position;
            VectorXZ animalToCurr = (VectorXZ)animal.Position - this.lineNode[index].Position;
            if (VectorXZ.Dot(lastToCurr.normalized, animalToCurr.normalized) <= 0.2f) return true;
        }
        return false;
    }

    private void UpdateCurrentPoint(Animal animal)
    {
        Vector3 partTarget2 = point - animal.Position;
        // isBack turns true once the remaining vector no longer points along the leg's start
        // direction, meaning the target was reached or overshot.
        bool isBack = VectorXZ.Dot(currDir, (VectorXZ)partTarget2) <= 0;
        if (isUpdate)
        {
            // A clear leg ends when the animal is inside 1.5 times the waypoint radius, has
            // overshot, or has passed the waypoint; the node is then given to the animal and the
            // next leg starts, stopping at the final node.
            if (!lineNode[index].ContainInside((VectorXZ)animal.Position, 1.5f) && !isBack && !UpdateIndex(animal))
            {
                return;
            }
            animal.SetNode(lineNode[index]);
            if (index >= nodeAmount - 1) return;
            index++;
            nextRoomPoint = lineNode[index].Position + this.offset;
            isUpdate = GetColider(animal);
        }
        else
        {
            // A detour leg is only revisited once its corner is reached; a new cast then picks the
            // next target, possibly another corner.
            if (isBack)
            {
                //有可能一条射线无法完成路径进入另一个路点。
                if (UpdateIndex(animal))
                {
                    index++;
                    nextRoomPoint = lineNode[index].Position + this.offset;
                }

                isUpdate = GetColider(animal);
            }
        }
    }

    public Vector3 GetNextPoint(Animal animal, Collider co)
    {
        var boxCollider = co as BoxCollider;
        if (boxCollider != null)
        {
            return GetColiderPoint(animal, boxCollider);
        }
        else
        {
            return this.nextRoomPoint;
        }
    }

    /// <summary>
    /// The result uses the target from before the update, so a new target takes effect on the next
    /// call.
    /// </summary>
    public VectorXZ CalculateDirection(Animal animal)
    {
        VectorXZ result = new VectorXZ(point - animal.Position);

        UpdateCurrentPoint(animal);

        return result.normalized;
    }

    /// <summary>
    /// Pads the box by 1.2 times the animal radius and takes the nearest corner. If the animal lies
    /// beyond both adjacent edges, the two neighbouring corners are candidates; otherwise the
    /// nearest corner and the neighbour along whose edge the animal lies. The candidate with the
    /// shorter route animal to corner to waypoint wins, and if it is already the target the other
    /// is used, so repeated hits on one box move on.
    /// </summary>
    private Vector3 GetColiderPoint(Animal animal, BoxCollider boxCollider)
    {
        var corners = GetCorners(boxCollider, animal.Radius * 1.2f);
        VectorXZ animalPosition = (VectorXZ)animal.Position;
        float temp = float.MaxValue;
        int index = -1;
        for (int i = 0; i < 4; i++)
        {
            float m = (animalPosition - corners[i]).sqrMagnitude;
            if (m < temp)
            {
                index = i;
                temp = m;
            }
        }

        VectorXZ A = nextRoomPoint;
        VectorXZ B = nextRoomPoint;
        if (index != -1)
        {
            int i1 = index == 0 ? 3 : index - 1;
            int i2 = index == 3 ? 0 : index + 1;
            VectorXZ d1 = corners[i1] - corners[index];
            VectorXZ d2 = corners[i2] - corners[index];
            VectorXZ animalDir = animalPosition - corners[index];
            if (VectorXZ.Dot(d1, animalDir) < 0 && VectorXZ.Dot(d2, animalDir) < 0)
            {
                A = corners[i1];
                B = corners[i2];
            }
            else
            {
                if (VectorXZ.Dot(d1, animalDir) < 0)
                {
                    A = corners[index];
                    B = corners[i2];
                }
                else
                {
                    A = corners[index];
                    B = corners[i1];
                }
            }
        }

        float tempA = (A - (VectorXZ)animal.Position).magnitude + (A - (VectorXZ)this.nextRoomPoint).magnitude;
        float tempB = (B - (VectorXZ)animal.Position).magnitude + (B - (VectorXZ)this.nextRoomPoint).magnitude;
        VectorXZ res = tempA < tempB ? A : B;
        if ((VectorXZ)point == res)
        {
            if (res != A)
            {
                res = A;
            }
            else
            {
                res = B;
            }
        }

        return res;
    }

    /// <summary>
    /// Half extents are scaled by localScale and padded by r on x and z, then rotated into world
    /// space, since TransformDirection applies rotation only. Corners run around the rectangle, so
    /// consecutive indices, wrapping 3 to 0, share an edge.
    /// </summary>
    public static VectorXZ[] GetCorners(BoxCollider boxCollider, float r)
    {
        Transform transform = boxCollider.transform;

        VectorXZ position = transform.TransformPoint(boxCollider.center);

        Vector3 size = Vector3.Scale(boxCollider.size, transform.localScale) / 2 + new Vector3(r, 0, r);

        Vector3 dir1 = transform.TransformDirection(size);
        size.x = -size.x;
        Vector3 dir2 = transform.TransformDirection(size);

        VectorXZ[] corners = new VectorXZ[]{
            new VectorXZ(position.x + dir1.x,position.z + dir1.z),
            new VectorXZ(position.x + dir2.x,position.z + dir2.z),
            new VectorXZ(position.x - dir1.x,position.z - dir1.z),
            new VectorXZ(position.x - dir2.x,position.z - dir2.z),
        };
        return corners;
    }
}
