using UnityEngine;

public class DeleteIfNotAnalytics : MonoBehaviour
{
    
    // ReSharper disable once UnusedMember.Local
    private void Awake()
    {
        Destroy(gameObject);
    }
    
    // ReSharper disable once UnusedMember.Local
    private void OnDisable()
    {
        GA_SystemTracker.GA_SYSTEMTRACKER = null;
    }
}
