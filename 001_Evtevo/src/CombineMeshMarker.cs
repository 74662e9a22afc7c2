/*
 * Has no fields or methods, so it adds only its presence on a GameObject.
 */
using UnityEngine;

public class CombineMeshMarker : MonoBehaviour {
}
