/*
 * Each LateUpdate, moves this rigidbody to a fixed normalized distance behind a SplineMover on the
 * same spline, but only while that mover is enabled.
 */
using UnityEngine;
using MiveRix;

public class MoveBehindSplineMover : MonoBehaviour
{
    [SerializeField]
    private SplineMover _splineMoverToFollow;

    [SerializeField]
    private float _normalizedDistance;

    private void LateUpdate()
    {
        if(this._splineMoverToFollow.enabled)
        {
            float normalizedPos = this._splineMoverToFollow.GetPosNormalizedTotal();
            normalizedPos -= this._normalizedDistance;
            // A position that falls outside the open range 0 to 1 leaves the body where it is; for
            // example, a leader at 0.05 with distance 0.1 gives -0.05.
            if(normalizedPos <= 0 || normalizedPos >= 1)
                return;
            this.rigidbody.MovePosition(this._splineMoverToFollow.GetPosFromNormalizedPos(normalizedPos));
        }
    }
}
