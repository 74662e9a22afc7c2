/*
 * Loads a scene by name on Trigger. When _reloadCurrentScene is set, it ignores the name and
 * reloads the current scene by index.
 */
using UnityEngine;

using Action = Evtevo.TriggerSystem.Action;

public class LevelLoad : Action {
    [SerializeField]
    private string _levelToLoad;

    [SerializeField]
    private bool _reloadCurrentScene;

    public override void Trigger() {
        if( _reloadCurrentScene ) {
            Application.LoadLevel( Application.loadedLevel );
        }
        else {
            Application.LoadLevel( _levelToLoad );
        }
    }
}
