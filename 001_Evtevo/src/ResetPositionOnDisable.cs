/*
 * Restores the world position recorded at Start whenever the object is disabled.
 */
using UnityEngine;

public class ResetPositionOnDisable : MonoBehaviour
{
    private Vector3 _position;

    void Start()
    {
        _position = transform.position;
    }

    void OnDisable()
    {
        transform.position = _position;
    }
}
