/*
 * Component holding an inspector width and height, with an empty Awake.
 */
using UnityEngine;

public class SetResolutionOnStartup : MonoBehaviour
{
    [SerializeField]
    private int _width;

    [SerializeField]
    private int _height;

    private void Awake()
    {
        
    }
}
