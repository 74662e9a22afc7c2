/*
 * Tints one material slot of a renderer between two colours by the gun's overheat fraction. It
 * disables itself when no overheat protection instance exists at Start.
 */
using UnityEngine;

public class BMGunOverheatRendererColor : MonoBehaviour {

    [SerializeField]
    private Renderer _overheatRenderer;

    [SerializeField]
    private Color _noOverheatColor;

    [SerializeField]
    private Color _maxOverheatColor;

    [SerializeField]
    private int _materialIndex;

    private Material _material;
	
	// Use this for initialization
    private void Start ()
    {
        if (BeatmobileGunOverheatProtection.Instance == null)
        {
            enabled = false;
        }
        else
        {
            // Renderer.materials returns instanced copies, so only this renderer changes;
            // OnDestroy destroys those copies.
            _material = _overheatRenderer.materials[_materialIndex];
        }
	}

	// Update is called once per frame
	private void Update ()
	{
        _material.color = Color.Lerp(_noOverheatColor, _maxOverheatColor, BeatmobileGunOverheatProtection.Instance.Overheat);
	}

    private void OnDestroy()
    {
        foreach (var material in _overheatRenderer.materials)
        {
            Destroy(material);
        }
    }
}
