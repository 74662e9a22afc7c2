/*
 * Destroys its whole game object as soon as this component wakes.
 */
using UnityEngine;

public class DestroyOnMobile : MonoBehaviour
{
    void Awake()
    {
        Destroy(gameObject);
    }
}
