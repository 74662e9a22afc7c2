/*
 * A minimal scriptable object asset that holds one serialized integer.
 */
using UnityEngine;

public class TestScriptableObject : ScriptableObject
{
    [SerializeField] private int _blub;
}
