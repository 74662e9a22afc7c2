/*
 * Sums per-object external force vectors and drag magnitudes on each physics step and exposes the
 * totals to callers, scaled by a serialized factor. Forces are registered per GameObject, with at
 * most one external force and one drag force for each. FixedUpdate first recomputes both totals,
 * then removes every entry that was flagged while summing. Removal waits in a list because a
 * Dictionary cannot be changed while it is being enumerated.
 */
using System.Collections.Generic;
using UnityEngine;

public class ForceManager : Singleton<ForceManager>
{
    private Dictionary<GameObject, ExternalForce> _forces;
    private Vector3 _currentForce;

    private Dictionary<GameObject, DragForce> _dragForces;
    private float _currentDragForceMagnitude;

    /// <summary>
    /// Keys flagged during the current FixedUpdate. A key can appear twice if both of its forces
    /// expire; the ContainsKey checks in the removal loop tolerate this.
    /// </summary>
    private List<GameObject> _forcesToDelete;

    [SerializeField]
    private int multiplicationFactor = 5;

    // Use this for initialization
    private void Start()
    {
        // The collections exist only after Start, so the Add methods rely on Start having run
        // first.
        _forces = new Dictionary<GameObject, ExternalForce>();
        _dragForces = new Dictionary<GameObject, DragForce>();
        _forcesToDelete = new List<GameObject>();
    }

    private void FixedUpdate()
    {
        // Totals are computed before the removal loop, so a force still counts toward the step in
        // which it expires.
        CalculateAccumulatedForce();
        CalculateAccumulatedDragForces();
        for (int i = 0; i < _forcesToDelete.Count; i++)
        {
            var gObject = _forcesToDelete[i];
            if (_forces.ContainsKey(gObject))
            {
                _forces.Remove(gObject);
            }
            if (_dragForces.ContainsKey(gObject))
            {
                _dragForces.Remove(gObject);
            }
        }
        _forcesToDelete.Clear();
    }

    public void AddConstantForce(GameObject gObject, Vector3 force)
    {
        // A second force for the same GameObject is ignored until the first one is removed.
        if (!_forces.ContainsKey(gObject))
        {
            // The vector is split into a unit direction and a length; a zero vector gives a zero
            // direction and a magnitude of 0.
            _forces.Add(gObject, new ExternalForce(force.normalized, force.magnitude));
        }
    }

    public void AddTimeDependentForce(GameObject gObject, Vector3 forceDirection, AnimationCurve forceMagnitude)
    {
        if (!_forces.ContainsKey(gObject))
        {
            _forces.Add(gObject, new ExternalForce(forceDirection, forceMagnitude));
        }
    }

    public void AddDragForce(GameObject gObject, AnimationCurve forceMagnitude)
    {
        if (!_dragForces.ContainsKey(gObject))
        {
            _dragForces.Add(gObject, new DragForce(forceMagnitude));
        }
    }

    #region GetData

    public float GetAccumulatedDragForceMagnitude()
    {
        // Example: a summed drag of 0.4 with the factor 5 returns 2.
        return _currentDragForceMagnitude * multiplicationFactor;
    }

    public Vector3 GetAccumulatedForce()
    {
        return _currentForce * multiplicationFactor;
    }

    #endregion GetData

    #region UpdateForceData

    private void CalculateAccumulatedDragForces()
    {
        float force = 0.0f;
        if (_dragForces.Count > 0)
        {
            foreach (KeyValuePair<GameObject, DragForce> item in _dragForces)
            {
                var currentForce = item.Value;
                currentForce.UpdateForce(Time.deltaTime);
                force += currentForce.GetCurrentForceMagnitude();

                if (currentForce.ForceExpired)
                {
                    _forcesToDelete.Add(item.Key);
                }
            }
        }
        _currentDragForceMagnitude = force;
    }

    private void CalculateAccumulatedForce()
    {
        Vector3 force = Vector3.zero;
        if (_forces.Count > 0)
        {
            foreach (KeyValuePair<GameObject, ExternalForce> item in _forces)
            {
                var currentForce = item.Value;
                currentForce.UpdateForce(Time.deltaTime);
                force += currentForce.GetCurrentForce();

                // Area-effector forces are removed after a single step, so their source must add
                // them again on each step to keep them acting.
                if (currentForce.ForceType == ForceType.AreaEffector || currentForce.ForceExpired)
                {
                    _forcesToDelete.Add(item.Key);
                }
            }
        }
        _currentForce = force;
    }

    #endregion UpdateForceData

    #region Misc

    /// <summary>
    /// Only external forces are flipped; drag entries are left untouched.
    /// </summary>
    public void InverseDirectionOfForces()
    {
        if (_forces.Count == 0)
        {
            return;
        }
        foreach (var item in _forces)
        {
            item.Value.InverseForceDirection();
        }
    }

    public void RemoveAllForces()
    {
        _forces.Clear();
        _dragForces.Clear();
    }

    public void RemoveExternalForces()
    {
        _forces.Clear();
    }

    public void RemoveDragForces()
    {
        _dragForces.Clear();
    }

    #endregion Misc
}
