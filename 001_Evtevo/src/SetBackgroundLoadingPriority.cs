/*
 * Applies the inspector-chosen thread priority to Unity's background loading once at Start.
 */
using UnityEngine;

public class SetBackgroundLoadingPriority : MonoBehaviour
{
    [SerializeField]
    private ThreadPriority _backgroundLoadingPriority;

    private void Start()
    {
        Application.backgroundLoadingPriority = _backgroundLoadingPriority;
    }
}
