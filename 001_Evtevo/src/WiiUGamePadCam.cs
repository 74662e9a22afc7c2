/*
 * Follows the player with this camera in LateUpdate: moves toward the player at up to 80 units per
 * second while easing height toward 20 at 3 units per second.
 */
using UnityEngine;

public class WiiUGamePadCam : MonoBehaviour {

    private const float maxSpeed = 80.0f;
    private const float MaxSpeedHeight = 3.0f;
    private const float TargetHeight = 20.0f;

	private Transform _target;
	// Use this for initialization
	void Start () 
	{
        // The target is read once, so a player replaced later is not followed.
        _target = PlayerInteractions.Instance.Player.transform;
	}

    void LateUpdate()
    {
        var newPos = Vector3.MoveTowards(transform.position, _target.position, maxSpeed * Time.deltaTime);

        // Replaces the height from the full move. At 60 fps each frame moves at most about 1.33
        // units toward the player and 0.05 in height.
        newPos.y = Mathf.MoveTowards(transform.position.y, TargetHeight, MaxSpeedHeight * Time.deltaTime);

        transform.position = newPos;
    }
}
