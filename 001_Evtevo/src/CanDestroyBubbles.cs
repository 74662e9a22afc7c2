/*
 * Exposes the component's enabled flag as Active and switches it on in Start.
 */
using UnityEngine;

public class CanDestroyBubbles : MonoBehaviour
{
    public bool Active
    {
        get { return enabled; }
        set { this.enabled = value; }
    }

    // Use this for initialization
    public void Start()
    {
        Active = true;
    }
}
