/*
 * Singleton that groups every Node by its level field into ten layers and builds a NodeRegion per
 * layer, which further groups by state. InitNode must run before lookups, since the arrays start
 * empty; overloads without an index use layer 0.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * 房间管理器。节点管理器
 * ***/
public class NodeManager : Singleton<NodeManager>
{
    private const int MAX_LAYER = 10;

    private Node pointNode;

    private Node[][] nodes = new Node[MAX_LAYER][];

    private NodeRegion[] nodeRegion = new NodeRegion[MAX_LAYER];
    /**
     * 节点进行初始化操作。数组
     * ***/
    public void InitNode()
    {
        // Two-pass counting sort: count per level, allocate exact arrays, then fill, reusing count
        // as the write cursor. A level outside 0 to 9 throws.
        int[] count = new int[MAX_LAYER];
        var list = Node.List;
        for(int i = 0; i < list.Count; i++)
        {
            count[list[i].level]++;
        }
        for (int i = 0; i < MAX_LAYER; i++)
        {
            nodes[i] = new Node[count[i]];
            count[i] = 0;
        }
        for (int i = 0; i < list.Count; i++)
        {
            var index = list[i].level;
            nodes[index][count[index]++] = list[i];
        }

        // Every layer received an array above, so each of the ten gets a region, empty layers
        // included.
        for (int i = 0; i < MAX_LAYER; i++)
        {
            if (nodes[i] != null)
            {
                nodeRegion[i] = new NodeRegion();
                nodeRegion[i].InitNodeRegion(nodes[i]);
            }
        }
    }

    /// <summary>
    /// Lazily creates a bare Node on a new GameObject at the camera's current position and reuses
    /// it afterwards; later calls do not move it.
    /// </summary>
    public Node GetLineNode()
    {
        if (pointNode == null)
        {
            GameObject gameObject = new GameObject();
            gameObject.transform.position = PlayerCamera.Instance.transform.position;
            pointNode = gameObject.AddComponent<Node>();
        }                        
        return pointNode;
    }

    public Node[] GetRegionIndexNodes(int index)
    {
        return nodes[index];
    }

    public Node[] GetLevelNodes(int level)
    {
        return nodeRegion[0].GetLevelNodes(level);
    }

    public Node[] GetLevelNodes(int index, int level)
    {
        return nodeRegion[index].GetLevelNodes(level);
    }

    public Node[] GetAnimPlaceNode()
    {
        return nodeRegion[0].GetAnimPlaceNode();
    }

    public Node[] GetAnimPlaceNode(int index)
    {
        return nodeRegion[index].GetAnimPlaceNode();
    }

    public Node GetLevelNode(string name)
    {
        return nodeRegion[0].GetLevelNode(name);
    }

    public Node GetLevelNode(int index, string name)
    {
        return nodeRegion[index].GetLevelNode(name);
    }
}
