/*
 * Each neighbour contributes its facing direction, so the result follows the neighbours' heading.
 */
using UnityEngine;

public class SteerForAlignment : SteerForNeighbors
{
    protected override Vector3 CalculateNeighborContribution(Vehicle other)
    {
        return other.transform.forward;
    }
}
