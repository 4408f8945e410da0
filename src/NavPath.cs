/*
 * Finds a lowest-cost route between nodes with a Dijkstra-style search over a given node list.
 * Edge cost comes from Node.GetTraverseCost, which is float.MaxValue for unconnected pairs. Each
 * search keeps a list of PathNode records, each with a best-known cost and a back link, and a
 * dictionary that marks each node as open (0) or settled (1). The loop settles the cheapest open
 * record, stops once the goal is settled with a finite cost, and otherwise relaxes that record's
 * connected neighbours. BulidPath then walks the back links into a start-first array; the
 * overloads differ only in where the node list comes from and how the goal is matched.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public static class NavPath
{
    /// <summary>
    /// Search record for one node: cost is the best total found so far from the start, and prev is
    /// the record it was reached from, null only for the start.
    /// </summary>
    private class PathNode
    {
        public Node node;
        public float cost;
        public PathNode prev;

        public PathNode(Node _node, float _cost, PathNode _prev)
        {
            node = _node;
            cost = _cost;
            prev = _prev;
        }
    }

    /// <summary>
    /// The goal is the first node settled whose State equals endNode, so any node of that state may
    /// end the path. Returns null when the rounds run out before such a node is reached with a
    /// finite cost.
    /// </summary>
    public static Node[] GetPath(List<Node> list, Node startNode, int endNode)
    {               
        var visited = new Dictionary<Node, int>();
        var pathList = new List<PathNode>();
        // The start is settled up front with cost 0, so the selection loop never picks it.
        PathNode pathStartNode = new PathNode(startNode, 0f, null);
        visited.Add(startNode, 1);
        pathList.Add(pathStartNode);
        // Seeds every other node with its direct cost from the start; nodes outside the start's
        // connections get float.MaxValue but still point back at the start record. A node repeated
        // in list makes Dictionary.Add throw.
        for (int i = 0; i < list.Count; ++i)
        {
            if(list[i] != startNode)
            {
                float cost = float.MaxValue;
                cost = startNode.GetTraverseCost(list[i]);
                PathNode newNode = new PathNode(list[i], cost, pathStartNode);
                pathList.Add(newNode);
                visited.Add(list[i], 0);
            }
        }
        for (int i = 1; i < list.Count; ++i)
        {
            PathNode pathNode = null;
            int visitedState = -1;
            float minCost = float.MaxValue;
            // Picks the open record with the lowest cost; because of <=, a later record wins a
            // tie.
            for (int j = 0; j < list.Count; ++j)
            {
                if (visited.TryGetValue(pathList[j].node, out visitedState) && visitedState == 0 && pathList[j].cost <= minCost)
                {
                    minCost = pathList[j].cost;
                    pathNode = pathList[j];
                }
            }
            visited[pathNode.node] = 1;
            // A goal record still at float.MaxValue is unreachable, so it is settled without
            // returning.
            if(pathNode.node.State == endNode && pathNode.cost < float.MaxValue)            
                return BulidPath(pathNode);            
            
            for (int j = 0; j < list.Count; ++j)
            {
                // Only open nodes that the settled node lists as its own connections are relaxed,
                // since GetTraverseCost checks the caller's table. Example: A to B costs 3, A to C
                // costs 5, B to C costs 1; B settles at 3, C drops to 3 + 1 = 4 with prev B, and a
                // path ending at C is A, B, C.
                if (visited.TryGetValue(list[j], out visitedState) && visitedState == 0 && pathNode.cost < float.MaxValue && pathNode.node.GetTraverseCost(list[j]) < float.MaxValue)
                {
                    float newCost = pathNode.cost + pathNode.node.GetTraverseCost(list[j]);
                    int index = IsInclude(pathList, list[j]);
                    var newNode = pathList[index];
                    if (newCost < newNode.cost)
                    {
                        newNode.cost = newCost;
                        newNode.prev = pathNode;
                        // The updated record is moved to the end of pathList, so it wins later
                        // cost ties.
                        pathList.RemoveAt(index);
                        pathList.Add(newNode);
                    }
                }                
            }
        }
        return null;
    }

    public static Node[] GetPath(int index, Node startNode, int endNode)
    {
        var nodeList = NodeManager.Instance.GetRegionIndexNodes(index).ToList();
        return GetPath(nodeList, startNode, endNode);
    }

    public static Node[] GetPath(Node startNode, int endNode)
    {
        var nodeList = Node.List;
        return GetPath(nodeList, startNode, endNode);
    }

    /// <summary>
    /// Same search as the state-based overload, but only this exact node ends the path.
    /// </summary>
    public static Node[] GetPath(List<Node> list, Node startNode, Node endNode)
    {
        var visited = new Dictionary<Node, int>();
        var pathList = new List<PathNode>();
        PathNode pathStartNode = new PathNode(startNode, 0f, null);
        visited.Add(startNode, 1);
        pathList.Add(pathStartNode);
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i] != startNode)
            {
                float cost = float.MaxValue;
                cost = startNode.GetTraverseCost(list[i]);
                PathNode newNode = new PathNode(list[i], cost, pathStartNode);
                pathList.Add(newNode);
                visited.Add(list[i], 0);
            }
        }
        for (int i = 1; i < list.Count; ++i)
        {
            PathNode pathNode = null;
            int visitedState = -1;
            float minCost = float.MaxValue;
            for (int j = 0; j < list.Count; ++j)
            {
                if (visited.TryGetValue(pathList[j].node, out visitedState) && visitedState == 0 && pathList[j].cost <= minCost)
                {
                    minCost = pathList[j].cost;
                    pathNode = pathList[j];
                }
            }
            visited[pathNode.node] = 1;
            if (pathNode.node == endNode && pathNode.cost < float.MaxValue)
                return BulidPath(pathNode);

            for (int j = 0; j < list.Count; ++j)
            {
                if (visited.TryGetValue(list[j], out visitedState) && visitedState == 0 && pathNode.cost < float.MaxValue && pathNode.node.GetTraverseCost(list[j]) < float.MaxValue)
                {
                    float newCost = pathNode.cost + pathNode.node.GetTraverseCost(list[j]);
                    int index = IsInclude(pathList, list[j]);
                    var newNode = pathList[index];
                    if (newCost < newNode.cost)
                    {
                        newNode.cost = newCost;
                        newNode.prev = pathNode;
                        pathList.RemoveAt(index);
                        pathList.Add(newNode);
                    }
                }
            }
        }
        return null;
    }

    public static Node[] GetPath(int index, Node startNode, Node endNode)
    {
        var nodeList = NodeManager.Instance.GetRegionIndexNodes(index).ToList();
        return GetPath(nodeList, startNode, endNode);
    }

    public static Node[] GetPath(Node startNode, Node endNode)
    {
        var nodeList = Node.List;
        return GetPath(nodeList, startNode, endNode);
    }

    /// <summary>
    /// Inserts before the first entry with a smaller cost, keeping the list in descending cost
    /// order. Example: costs 5, 3 plus a new 4 give 5, 4, 3; a cost not above any entry is
    /// appended.
    /// </summary>
    private static void AddSortList(List<PathNode> list, PathNode pathNode)
    {
        int i = 0;
        for(; i < list.Count; i++)
        {
            if(list[i].cost < pathNode.cost)
            {
                list.Insert(i, pathNode);
                return;
            }
        }
        list.Add(pathNode);
    }

    /// <summary>
    /// Linear search for the record wrapping node; -1 when there is none.
    /// </summary>
    private static int IsInclude(List<PathNode> list, Node node)
    {
        int index = 0;
        for(; index < list.Count; index++)
        {
            if (list[index].node == node)
            {
                return index;
            }
        }
        return -1;
    }

    /// <summary>
    /// Counts the back-link chain first, then fills the array from its end, so the result begins at
    /// the search's start node. Example: chain C to B to A gives length 3 and the array A, B, C.
    /// </summary>
    private static Node[] BulidPath(PathNode end)
    {
        int length = 0;
        for (PathNode current = end; current != null; current = current.prev)
        {
            length++;
        }
        Node[] path = new Node[length];
        for (PathNode current = end; current != null; current = current.prev)
        {
            path[--length] = current.node;
        }
        return path;
    }
}
