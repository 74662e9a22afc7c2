/*
 * Each neighbour contributes its position, so the result follows where the neighbours are.
 */
using UnityEngine;

public class SteerForCohesion : SteerForNeighbors
{
    protected override Vector3 CalculateNeighborContribution(Vehicle other)
    {
        return other.Position;
    }
}
