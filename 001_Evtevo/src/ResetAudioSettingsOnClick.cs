/*
 * Holds only a message-box prefab reference set in the Inspector.
 */
using UnityEngine;

public class ResetAudioSettingsOnClick : MonoBehaviour
{
    [SerializeField]
    private GameObject _messageBoxPrefab;
}
