/*
 * True when the primary action button was last pressed between _allowedTimeStop and
 * _allowedTimeStart seconds ago, with the press time recorded each frame.
 */
using UnityEngine;

public class IsActionButtonPressedOnTime : Condition
{
    [SerializeField]
    private float _allowedTimeStart = 0.45f;
    [SerializeField]
    private float _allowedTimeStop = 0.05f;

    private float _actionButtonDownTime;

    // Update is called once per frame
    void Update()
    {
        if (InputDeviceManager.IsPrimaryActionButtonDown())
        {
            _actionButtonDownTime = Time.time;
        }
    }

    public override bool Evaluate()
    {
        var delta = Time.time - _actionButtonDownTime;

        // With the defaults, a press 0.2 s ago passes, while 0.01 s or 0.5 s ago fails.
        var condition = delta < _allowedTimeStart && delta > _allowedTimeStop;

        return condition;
    }
}
