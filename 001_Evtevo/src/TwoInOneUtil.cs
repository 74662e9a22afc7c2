/*
 * Stores a tablet or non-tablet mode and raises ModeChanged only when a new value differs from the
 * stored one, or when none is stored yet.
 */
using System;
using UnityEngine;

public class TwoInOneUtil : Singleton<TwoInOneUtil>
{
    public enum TwoInOneMode
    {
        Tablet,
        NonTablet
    }

    [SerializeField]
    private bool _debugSwitch;

    public event Action<TwoInOneMode> ModeChanged;

    private TwoInOneMode? _mode;

    protected void OnModeChanged(TwoInOneMode obj)
    {
        // Reporting Tablet twice raises one event; a later NonTablet raises another.
        if (_mode == null || _mode.Value != obj)
        {
            _mode = obj;
            Action<TwoInOneMode> handler = ModeChanged;
            if (handler != null)
            {
                handler(obj);
            }
        }
    }

    protected override void Awake()
    {
        // The object destroys itself as soon as it wakes, without calling the base Awake.
        Destroy(gameObject);
    }

    public void Start()
    {
       
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
