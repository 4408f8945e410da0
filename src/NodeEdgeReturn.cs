/*
 * Adjustor that pulls an animal back toward one node's centre through Node.CalculateDirection.
 */
using System;
using UnityEngine;

public class NodeEdgeReturn : Adjustor
{
    private Node node;
    private float f;

    public NodeEdgeReturn(Node node, float f)
    {
        this.node = node;
        // Capping f at the node's radius keeps radius - f from going negative.
        this.f = Mathf.Min(f, this.node.Range);
    }

    public VectorXZ CalculateDirection(Animal animal)
    {
        return node.CalculateDirection(animal.Position,f);
    }
}
