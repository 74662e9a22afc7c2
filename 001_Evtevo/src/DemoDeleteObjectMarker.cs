/*
 * Marker component with empty Start and Update; it has no behavior of its own.
 */
using UnityEngine;

public class DemoDeleteObjectMarker : MonoBehaviour
{
    void Start()
    {
    
    }
    
    void Update()
    {
    
    }
    
}
