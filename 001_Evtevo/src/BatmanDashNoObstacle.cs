/*
 * While enabled, registers this object's collider and its dash target with the dash manager. It
 * unregisters on disable and does nothing if no manager exists.
 */
using UnityEngine;

public class BatmanDashNoObstacle : MonoBehaviour
{
    public GameObject DashTarget;

    protected void OnEnable()
    {
        if (BatmanDashManager.Instance != null)
        {
            BatmanDashManager.Instance.RegisterDashNoObstacle(collider, DashTarget);
        }
    }

    protected void OnDisable()
    {
        if (BatmanDashManager.Instance != null)
        {
            BatmanDashManager.Instance.UnregisterDashNoObstacle(collider);
        }
    }
}
