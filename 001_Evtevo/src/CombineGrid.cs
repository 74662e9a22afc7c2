/*
 * Collects the mesh renderers under this transform whose y position is at or below _zMax. It grows
 * one bounding box around them and sorts them into a three-dimensional grid of cells by the centre
 * of each renderer's bounds. CreateGrid is the entry point. It calls DetectGrid to reset the box
 * and list, and DetectGridBounds to fill them recursively, before sizing and filling the cells.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombineGrid : MonoBehaviour
{
    [SerializeField]
    public float _zMax;

    // Used to clip off any meshes above this as they are most likely foliage and such

    [SerializeField]
    public int _xSections;

    [SerializeField]
    public int _ySections;

	[SerializeField]
	public int _zSections;

    [SerializeField]
    public Bounds _gridBounds;

    [SerializeField]
    public List<MeshRenderer> _meshRenderers;

    [SerializeField]
    public List<MeshRenderer>[] _grid;

    [SerializeField]
    public Vector3 _gridSize;

    [SerializeField] public Vector3 _gridOffset;


    private void DetectGrid()
    {
        // Starting from a zero-size box at the origin means the final bounds always include the
        // origin as well as the renderers.
        _gridBounds = new Bounds(Vector3.zero, Vector3.zero);
        _meshRenderers = new List<MeshRenderer>();
        DetectGridBounds(transform);
    }

    private void DetectGridBounds(Transform parent)
    {
        // Returning here prunes the whole subtree, so nothing below a DoNotCombine or
        // CombineMeshMarker object is collected.
        if (parent == null || parent.GetComponent<DoNotCombine>() != null ||
            parent.GetComponent<CombineMeshMarker>())
            return;

        MeshRenderer meshRenderer = parent.GetComponent<MeshRenderer>();

        if (parent.position.y <= _zMax && meshRenderer != null)
        {
            _gridBounds.Encapsulate(meshRenderer.bounds);
            _meshRenderers.Add(meshRenderer);
        }

        for (int i = 0; i < parent.childCount; i++)
        {
            DetectGridBounds(parent.GetChild(i));
        }
    }

    public void CreateGrid()
    {
        DetectGrid();
        // Each cell's size is the total bounds divided by the section count on that axis.
        _gridSize = new Vector3(_gridBounds.size.x/_xSections, _gridBounds.size.y/_ySections, _gridBounds.size.z/_zSections);
        _gridOffset = _gridBounds.min;
        // Cells are stored flat as x*(ySections*zSections) + y*zSections + z. With 2, 3 and 4
        // sections, cell (1, 2, 3) is index 12 + 8 + 3 = 23, the last of 24.
        _grid = new List<MeshRenderer>[_xSections * _ySections * _zSections];

        foreach (MeshRenderer meshRenderer in _meshRenderers)
        {
            if (meshRenderer == null) continue;
            Vector3 dir = meshRenderer.bounds.center - _gridOffset;
            // The clamps keep centres on the upper edge inside the grid. When dir.x equals the
            // bounds width, the floor gives _xSections, which clamps to _xSections - 1.
            int index = Mathf.Clamp(Mathf.FloorToInt(dir.x/_gridSize.x), 0, _xSections - 1)*_ySections*_zSections +
                        Mathf.Clamp(Mathf.FloorToInt(dir.y/_gridSize.y), 0, _ySections - 1)*_zSections +
                        Mathf.Clamp(Mathf.FloorToInt(dir.z/_gridSize.z), 0, _zSections - 1);
            // Cells stay null until a renderer lands in them, so readers must expect null entries.
            if (_grid[index] == null) _grid[index] = new List<MeshRenderer>();
            _grid[index].Add(meshRenderer);
        }
    }
}
