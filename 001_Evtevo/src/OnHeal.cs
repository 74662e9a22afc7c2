using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fans one heal out to every enabled instance; the static list holds only enabled components
/// because OnDisable removes them.
/// </summary>
public class OnHeal : MonoBehaviour
{
    [SerializeField]
    private GameObject _onHeal;

    [SerializeField]
    private GameObject _onHealFull;

    private static List<OnHeal> _instances = new List<OnHeal>();

    void OnEnable()
    {
        _instances.Add(this);
    }

    void OnDisable()
    {
        _instances.Remove(this);
    }

    /// <summary>
    /// A handler that disables an OnHeal during this loop changes the list, so the loop
    /// enumerates a copy taken before it starts.
    /// </summary>
    public static void DoHeal(bool full)
    {
        foreach (OnHeal instance in _instances.ToArray())
        {
            instance.DoHealInternal(full);
        }
    }

    private void DoHealInternal(bool full)
    {
        TriggerUtility.Trigger(_onHeal, this);
        if (full)
        {
            TriggerUtility.Trigger(_onHealFull, this);
        }
    }
}
