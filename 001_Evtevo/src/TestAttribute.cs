/*
 * Logs the assigned scriptable object reference once at start.
 */
using UnityEngine;

public class TestAttribute : MonoBehaviour
{
    [SerializeField] private TestScriptableObject _track;

    private void Start()
    {
        Debug.Log(_track);
    }
}
