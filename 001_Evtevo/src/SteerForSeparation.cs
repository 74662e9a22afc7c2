using UnityEngine;

public class SteerForSeparation : SteerForNeighbors
{
    protected override void Start()
    {

    }

    protected override Vector3 CalculateNeighborContribution(Vehicle other)
    {
        // Example: a neighbour 2 units away gives a contribution of length 1/2, pointing away from
        // it.
        Vector3 toAgent = other.Position - this.Vehicle.Position;

        // Scale the force inversely proportional to the agents distance  
        // from its neighbor.
        Vector3 contribution = toAgent / -Vector3.Dot(toAgent, toAgent);
        return contribution;
    }
}
