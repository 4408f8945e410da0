/*
 * Groups one layer's nodes by State into ten arrays and serves lookups by state, by name, and for
 * animal placement. InitNodeRegion must finish first; the placement array is built on first
 * request and cached.
 */
using UnityEngine;

public class NodeRegion
{
    private const int MAX_LAYER = 10;

    int animPlaceCount = 0;
    private Node[] animPlaceNode;

    private Node[] allNodes;

    private Node[][] level = new Node[MAX_LAYER][];
    
    public void InitNodeRegion(Node[] nodes)
    {
        allNodes = nodes;
        // Same two-pass counting sort as NodeManager. A State above 9 logs an error and returns
        // before any level array is allocated, leaving them null.
        int[] count = new int[MAX_LAYER];
        for (int i = 0; i < nodes.Length; i++)
        {
            if(nodes[i].State > 9)
            {
                Debug.LogError("Node Level Erro!!!!");
                return;
            }
            count[nodes[i].State]++;
        }
        for (int i = 0; i < MAX_LAYER; i++)
        {
            level[i] = new Node[count[i]];
            count[i] = 0;
        }
        for (int i = 0; i < nodes.Length; i++)
        {
            var index = nodes[i].State;
            level[index][count[index]++] = nodes[i];
        }
    }

    public Node[] GetLevelNodes(int level)
    {
        return this.level[level];
    }

    /// <summary>
    /// Placement nodes have State 1 to 5, which in Node.LevelState are NearState through
    /// FarthestState. The single &amp; still acts as a logical and on bools. animPlaceCount only
    /// grows during the one build.
    /// </summary>
    public Node[] GetAnimPlaceNode()
    {
        int index = 0;
        if(animPlaceNode == null)
        {            
            for (index = 0; index < allNodes.Length; index++)
            {
                if (allNodes[index].State > 0
                    & allNodes[index].State < 6)
                {
                    animPlaceCount++;
                }
            }
            animPlaceNode = new Node[animPlaceCount];
            int temp = 0;
            for (index = 0; index < allNodes.Length; index++)
            {
                if (allNodes[index].State > 0
                    & allNodes[index].State < 6)
                {
                    animPlaceNode[temp++] = allNodes[index];
                }
            }
        }
        
        return this.animPlaceNode;
    }

    /// <summary>
    /// Searches states in order and returns the first node whose GameObject name matches, or null.
    /// </summary>
    public Node GetLevelNode(string name)
    {
        for(int i = 0; i < level.GetLength(0); i++)
        {
            for (int j = 0; j< level[i].Length; j++)
            {
                if ( level[i][j].name == name ) return level[i][j];
            }
        }
        return null;
    }
}
