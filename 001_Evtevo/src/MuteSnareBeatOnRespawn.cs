/*
 * While enabled, listens to DieHelper's static Respawn event and asks the AudioSequencer to mute
 * the listed tracks on each respawn.
 */
using UnityEngine;

public class MuteSnareBeatOnRespawn : MonoBehaviour
{
    [SerializeField]
    private AudioTrack[] _tracksToMute;

    private void OnEnable()
    {
        DieHelper.Respawn += this.DieHelperOnRespawn;
    }

    private void OnDisable()
    {
        // Unsubscribing here stops the static event from calling back into a disabled component.
        DieHelper.Respawn -= this.DieHelperOnRespawn;
    }

    private void DieHelperOnRespawn()
    {
        if(this.gameObject.activeSelf && this.gameObject.activeInHierarchy)
            AudioSequencer.Instance.Mute(this, this._tracksToMute);
    }
}
