/*
 * Steers away from where a menace vehicle is predicted to be. It looks ahead no further than the
 * time the menace needs to cover the current distance, and never beyond _predictionTime.
 */
using UnityEngine;

public class SteerForEvasion : Steering
{
    public float PredictionTime
    {
        get
        {
            return _predictionTime;
        }

        set
        {
            _predictionTime = value;
        }
    }

    public Vehicle Menace
    {
        get
        {
            return _menace;
        }

        set
        {
            _menace = value;
        }
    }

    [SerializeField]
    private Vehicle _menace;

    [SerializeField]
    private float _predictionTime = 0;

    protected override Vector3 CalculateForce()
    {
        Vector3 toMenace = _menace.Position - this.Vehicle.Position;
        float distance = toMenace.magnitude;

        // A menace speed of zero gives an infinite float here, so seekTime falls to
        // _predictionTime.
        float testTime = distance / _menace.Speed;
        // Takes the smaller time: distance 20 at speed 10 gives testTime 2, and with the default
        // _predictionTime of 0 the seekTime is 0.
        float seekTime = testTime > _predictionTime ? _predictionTime : testTime;

        Vector3 menaceFuturePosition = _menace.PredictFuturePosition(seekTime);
        Vector3 fleeVector = this.Vehicle.Position - menaceFuturePosition;
        // Subtracting the current velocity turns the desired flee vector into a correction, and
        // that vector's length grows with distance from the predicted position.
        return fleeVector - this.Vehicle.Velocity;
    }
}
