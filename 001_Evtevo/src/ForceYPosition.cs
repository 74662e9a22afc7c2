/*
 * Each physics step, moves the rigidbody to its current x and z at a fixed height.
 */
using UnityEngine;

public class ForceYPosition : MonoBehaviour {

	[SerializeField] private float _yPos;
	
	private void FixedUpdate () {
		rigidbody.MovePosition(new Vector3(transform.position.x, _yPos, transform.position.z));
	}
}
