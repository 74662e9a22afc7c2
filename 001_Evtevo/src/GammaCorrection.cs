/*
 * Holds a serialized material and static limits 0.5 and 1.5; no behaviour.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GammaCorrection : MonoBehaviour
{
    [SerializeField]
    private Material _gammaCorrectionMaterial;

    [SerializeField]
    static float _min = 0.5f;

    [SerializeField]
    static float _max = 1.5f;
}
