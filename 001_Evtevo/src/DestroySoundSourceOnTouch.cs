/*
 * Makes any sound source that enters this trigger collider explode, except the one the player is
 * carrying.
 */
using UnityEngine;

public class DestroySoundSourceOnTouch : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        SoundSource source = other.GetComponent<SoundSource>();
        // If the carried pickup is not a SoundSource, the cast gives null, so every sound source
        // that enters explodes.
        if (source != null && Singleton<PlayerPollingStation>.Instance.CarriedPickup as SoundSource != source)
        {
            source.ForceExplosion();
        }
    }
}
