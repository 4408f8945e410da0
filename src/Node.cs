/*
 * Represents one waypoint of the navigation graph: a circle of radius around the GameObject's
 * position, a serialized array of connected nodes, a numeric state and a list of animals on it.
 * Awake copies levelState into state and builds connectDict from the connection array, so
 * GetTraverseCost and IsConnect only see edges after Awake. NavPath uses GetTraverseCost as its
 * edge weight, with float.MaxValue meaning no edge, while the position helpers keep animals inside
 * the circle or look for free spots in it. When the last listed node is destroyed, the NodeManager
 * singleton is cleared.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Node : ListedUnity<Node>
{
    /// <summary>
    /// Upper bound on the index GetAnimal will read.
    /// </summary>
    private const int MAX_PLACE = 3;

    public enum LevelState
    {
        InOutState,
        NearState,
        MiddleState,
        MiddleFarState,
        FarState,
        FarthestState,
        InState,
        SmoothState,
    }

    /// <summary>
    /// Layer index NodeManager groups nodes by; must be 0 to 9.
    /// </summary>
    public int level = 0;

    /// <summary>
    /// 临近的节点
    /// </summary>
    [SerializeField]
    Node[] connection = null;
    /// <summary>
    /// Set from levelState in Awake, so the enum's ordinal is the value NodeRegion and NavPath
    /// compare.
    /// </summary>
    [SerializeField]
    int state;

    public bool isTrain = false;

    [SerializeField]
    float radius = 2.0f;
    private List<Animal> animalList = null;
    /// <summary>
    /// Only the keys are read, as a lookup of this node's connections; each value is this node.
    /// </summary>
    private Dictionary<Node, Node> connectDict = new Dictionary<Node, Node>();

    public LevelState levelState = LevelState.NearState;

    /// <summary>
    /// Answers from connectDict, so it is false before Awake and never true for the node itself.
    /// </summary>
    public bool IsConnect(Node other)
    {
        return connectDict.ContainsKey(other);        
    }
    public float Radius{
        get{
            return radius;
        }
    }
    public int State{
        get{
            return state;
        }
    }
    public VectorXZ Position{
        get{
            return transform.position;
        }
    }
    public Node[] Connections{
        get{
            return connection;
        }
    }
    public float Range{
        get{
            return radius;
        }
    }
    public List<Animal> Animals{
        get{
            return animalList;
        }
    }
    public int Level { get { return state; } }
    /// <summary>
    /// Self references are skipped; a node listed twice in connection makes Dictionary.Add throw.
    /// </summary>
    private void InitConnectDict()
    {
        connectDict.Clear();
        if(connection != null)
        {
            for(int i = 0; i < connection.Length; ++i)
            {
                if(this != connection[i])
                    connectDict.Add(connection[i], this);
            }
        }
    }

    /// <summary>
    /// Scans the raw connection array, so unlike IsConnect it works before Awake and counts a self
    /// entry.
    /// </summary>
    public bool isConnect(Node other)
    {
        int i = 0;
		
        for(; i < connection.Length; i++)
        {
			if(other == connection[i])
                break;
        }
		
		if(i >= connection.Length)
            return false;
		else
        	return true;
    }
    /**
     * 自身的房间等级确定
     * ***/
    private void InitNodeLevel(){
        state = (int)levelState;
    }

    public override void Awake()
    {
        base.Awake();

        animalList = new List<Animal>();
        InitNodeLevel();
        InitConnectDict();
    }

    public bool Contains(VectorXZ _position)
    {
        VectorXZ position = transform.position;
        var distance = (_position - position).sqrMagnitude;//x * x + z * z;
        return distance < radius * radius;
    }

    /// <summary>
    /// f scales the radius; radius 2 with f 1.5 accepts points closer than 3.
    /// </summary>
    public bool ContainInside(VectorXZ _position, float f)
    {
        VectorXZ position = transform.position;
        var distance = (_position - position).sqrMagnitude;//x * x + z * z;
        return distance < radius * radius * f * f;
    }

    public bool Includes(Node node)
    {
        return node == this;
    }

    /// <summary>
    /// Indices 0 to 2 read the list directly and so must be below GetAnimaCount; 3 and above give
    /// null.
    /// </summary>
    public Animal GetAnimal(int index)
    {
        if (index < MAX_PLACE)
            return animalList[index];
        return null;
    }

    public int GetAnimaCount()
    {
        return animalList.Count;
    }

    /// <summary>
    /// Shrinks the sampling radius by half of f but keeps at least 0.2; radius 2 and f 1 give a
    /// circle of 1.5.
    /// </summary>
    public VectorXZ GetRandomPosition(float f)
    {
        var circle = UnityEngine.Random.insideUnitCircle * Mathf.Max(radius - f * 0.5f, 0.2f);
        return Position + new VectorXZ(circle.x, circle.y);
    }

    public Node GetConnection(int index)
    {
        return connection[index];
    }

    /// <summary>
    /// An edge exists only if other is in this node's own connections, so cost can differ by
    /// direction; its value is the distance between the two positions.
    /// </summary>
    public float GetTraverseCost(Node other)
    {
        VectorXZ position = transform.position;
        if (!connectDict.ContainsKey(other)) return float.MaxValue;
        VectorXZ otherPosition = other.transform.position;
        var dir = position - otherPosition;
        return dir.magnitude;
    }

    /// <summary>
    /// Tries a random offset and three swapped or mirrored variants, shrinking scale by 0.97 after
    /// each failed round. From 0.5, scale falls below 0.1 after 53 shrinks, so at most 54 rounds
    /// run and the last tried offset is returned even if IsPositionOk rejected it. The sampling
    /// radius never drops below 1.0.
    /// </summary>
    public VectorXZ GetRandomEmptyPosition(float f)
    {
        float scale = 0.5f;

        Vector2 v2;
        VectorXZ dir;
        while (true)
        {
            v2 = UnityEngine.Random.insideUnitCircle * Mathf.Max(radius - f * scale, 1.0f);
            dir = new VectorXZ(v2.x, v2.y);
            if (IsPositionOk(dir, f)) break;

            dir = new VectorXZ(-v2.y, -v2.x);
            if (IsPositionOk(dir, f)) break;

            dir = new VectorXZ(v2.x, -v2.y);
            if (IsPositionOk(dir, f)) break;

            dir = new VectorXZ(-v2.x, v2.y);
            if (IsPositionOk(dir, f)) break;

            if (scale < 0.1f) break;
            scale *= 0.97f;
        }
        return dir + Position;
    }

    /// <summary>
    /// position is an offset from the node centre; it fails when any listed animal is closer to
    /// that point than f plus the animal's radius.
    /// </summary>
    public bool IsPositionOk(VectorXZ position, float f)
    {
        int i = 0;
        for(i = 0; i < animalList.Count; i++)
        {
            Animal animal = animalList[i];
            VectorXZ dir = (VectorXZ)animal.transform.position - position - Position;
            float r = f + animal.Radius;
            if (dir.sqrMagnitude >= r*r) {
                continue;
            }
            else{
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Zero while the point is within radius - f of the centre; beyond that, a vector toward the
    /// centre whose length grows linearly to 1 at the rim. Example: radius 5, f 1, distance 4.5
    /// gives s = 1 - 0.5 = 0.5.
    /// </summary>
    public VectorXZ CalculateDirection(VectorXZ _position,float f)
    {
        VectorXZ position = transform.position;

        var m = (position - _position).sqrMagnitude;
        float dis = radius - f;
        if (m > dis * dis)
        {
            var l = Mathf.Sqrt(m);
            var s = 1f - Mathf.Clamp01((radius - l) / f);
            return (position - _position) / l * s;
        }
        return VectorXZ.zero;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        // Clears the manager once List is empty after base.OnDestroy.
        if (List.Count == 0)
        {
            NodeManager.ClearInstance();
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = new Color(1f, 0, 0, 0.7f);
        Gizmos.DrawSphere(transform.position, radius);
        Gizmos.DrawIcon(transform.position + Vector3.up * 2f, gameObject.name + ".png");

        if(connection != null)
        {
            // Blue lines mark connections the other node lists back; red lines are one-way.
            for(int i = 0; i < connection.Length; i ++)
            {
                if(connection[i].isConnect(this))
                {
                    Gizmos.color = new Color(0, 0, 1, 0.7f);
                }
                else
                {
                    Gizmos.color = new Color(1, 0, 0, 0.7f); 
                }
                Gizmos.DrawLine(transform.position, connection[i].transform.position);
            }
        }
    }
}
