/*
 * Destroys its whole GameObject as soon as the component wakes, with no condition.
 */
using UnityEngine;

public class DisableOnNotWiiU : MonoBehaviour {
    private void Awake()
    {
        Destroy(gameObject);
    }
}
