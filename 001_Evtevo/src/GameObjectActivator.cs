/*
 * Activates, deactivates or toggles a list of GameObjects, with optional separate delays for
 * turning on and off. When a single object is toggled, it also fires one of two follow-up triggers
 * depending on the new state.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class GameObjectActivator : Action
{
    [SerializeField]
    private GameObject[] _objects;
    [SerializeField]
    private ToggleType _state;
    [SerializeField]
    private GameObject _onToggleOn;
    [SerializeField]
    private GameObject _onToggleOff;
    [SerializeField]
    private float _delaySetOn = 0f;
    [SerializeField]
    private float _delaySetOff = 0f;

    /// <summary>
    /// Public accessors let other code swap the targets or the mode before triggering.
    /// </summary>
    public GameObject[] Objects
    {
        get { return _objects; }
        set { _objects = value; }
    }

    public ToggleType State
    {
        get { return _state; }
        set { _state = value; }
    }

    public override void Trigger()
    {
        foreach (var target in Objects)
        {
            // Null entries in the list are skipped.
            if (target == null)
            {
                continue;
            }

            // ToggleUtility computes the new state from the mode and the object's current
            // activeSelf.
            var setActive = ToggleUtility.GetState(State, target.activeSelf);

            // A per-iteration copy, so each delayed callback acts on its own object.
            var finalTarget = target;

            // A delay is used only in the direction that has one; a change with zero delay happens
            // at once.
            if (_delaySetOn > 0 && setActive)
            {
                this.DelayExec(_delaySetOn, () =>
                {
                    finalTarget.SetActive(true);
                });
            }
            else if (_delaySetOff > 0 && !setActive)
            {
                this.DelayExec(_delaySetOff, () =>
                {
                    finalTarget.SetActive(false);
                });
            }
            else
            {
                target.SetActive(setActive);
            }

            // This follow-up fires at once, even when the activation itself is delayed.
            if (State == ToggleType.Toggle && Objects.Length == 1)
            {
                TriggerUtility.Trigger(setActive ? _onToggleOn : _onToggleOff, this);
            }
        }
    }
}
