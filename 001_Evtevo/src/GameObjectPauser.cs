/*
 * Toggles pause on the IPausable found on _objectToPause. ToggleUtility.GetState is given whether
 * the object is currently running; a true result resumes it and a false result pauses it.
 */
using UnityEngine;

using Action = Evtevo.TriggerSystem.Action;

public class GameObjectPauser : Action {
    [SerializeField]
    private GameObject _objectToPause;

    [SerializeField]
    private ToggleType _state;

    private IPausable _pausableObject;

    private void Awake() {
        _pausableObject = _objectToPause.GetComponent( typeof( IPausable ) ) as IPausable;
    }

    public override void Trigger() {
        if( ToggleUtility.GetState( _state, !_pausableObject.IsPaused() ) ) {
            _pausableObject.Resume();
        }
        else {
            _pausableObject.Pause();
        }
    }
}
