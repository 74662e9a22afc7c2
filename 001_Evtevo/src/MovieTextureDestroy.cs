/*
 * Component whose OnDestroy handler has an empty body.
 */
using UnityEngine;

public class MovieTextureDestroy : MonoBehaviour
{
    private void OnDestroy()
    {
    }
}
