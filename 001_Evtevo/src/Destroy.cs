/*
 * Removes a GameObject when triggered. If it carries a PoolMarker, it goes back to its pool; if
 * not, or when the pool is bypassed, it is destroyed after a delay. Pooled objects first get a
 * PoolDestroy message on each component that implements IPoolable.
 */
using Evtevo;
using Evtevo.TriggerSystem;
using UnityEngine;

public class Destroy : Action
{
    [SerializeField]
    private GameObject _object;

    [SerializeField]
    private float _timeUntilDestruct;

    [SerializeField]
    private bool _ignorePool;

    public GameObject Object
    {
        get { return _object; }
    }

    /// <summary>
    /// When the component is added or reset in the editor, the target defaults to its own
    /// GameObject.
    /// </summary>
    private void Reset()
    {
        _object = gameObject;
    }

    public override void Trigger()
    {
        if (_object == null)
        {
            return;
        }

        if (!_ignorePool)
        {
            PoolMarker poolMarker;
            // Only objects that carry a PoolMarker go back to a pool; any other object is
            // destroyed.
            if (!_ignorePool && (poolMarker = _object.GetComponent<PoolMarker>()) != null)
            {
                for (int i = 0; i < _object.GetComponents<MonoBehaviour>().Length; i++)
                {
                    var target = _object.GetComponents<MonoBehaviour>()[i];

                    // The message goes only to IPoolable components, and no receiver is required.
                    if (target is IPoolable)
                    {
                        target.SendMessage("PoolDestroy", SendMessageOptions.DontRequireReceiver);
                    }
                }

                // Returns the object to its pool after the same delay used for destruction.
                poolMarker.Pool.DespawnAny(_object, _timeUntilDestruct);
            }
            else
            {
                DoDestroy();
            }
        }
        else
        {
            DoDestroy();
        }
    }

    private void DoDestroy()
    {
        // Looks for a DestroyableSave on this component's own GameObject, not on _object.
        var saveData = GetComponent<DestroyableSave>();
        if (saveData != null)
        {
            saveData.ForceDestroy();
        }
        Destroy(_object, _timeUntilDestruct);
    }
}
