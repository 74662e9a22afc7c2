/*
 * Applies the configured alpha, between 0 and 1, to the sibling UIPanel once in Awake.
 */
using UnityEngine;

public class SetPanelAlphaOnAwake : MonoBehaviour
{
    [SerializeField]
    [Range(0f, 1f)]
    private float _alpha;

    private void Awake()
    {
        this.GetComponent<UIPanel>().alpha = this._alpha;
    }
}
