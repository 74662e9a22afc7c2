using UnityEngine;

/// <summary>
/// Marker component only: SoldierManager's trigger checks for it to push soldiers apart.
/// </summary>
public class SoldierPush : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
}
