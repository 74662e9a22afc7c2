/*
 * Component whose Awake hook runs on load but performs no work.
 */
using UnityEngine;

public class VerifySteam : MonoBehaviour
{
    private void Awake()
    {
    }


}
