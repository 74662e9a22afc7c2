/*
 * Holds only a serialized Hidden flag; nothing in this class reads or acts on it.
 */
using UnityEngine;

public class HideChildren : MonoBehaviour
{
    [SerializeField]
    public bool Hidden;
}
