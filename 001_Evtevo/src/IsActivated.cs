/*
 * Returns a flag set through Activated; Start clears it, overriding any inspector value.
 */
using UnityEngine;

public class IsActivated : Condition
{
    public bool Activated { get { return _activated; } set { _activated = value; } }

    [SerializeField]
    private bool _activated;

    // Use this for initialization
    void Start()
    {
        _activated = false;
    }

    public override bool Evaluate() { return _activated; }
}
