/*
 * Each frame, casts rays up to 30 units both ways along the object's local x axis against the Wall
 * layer. It stretches the x scale to twice the longer hit distance, then turns the object to face
 * the queen.
 */
using System.Linq;
using UnityEngine;

public class AdjustScaleSizeByWalls : MonoBehaviour
{
    [SerializeField]
    private Queen _queen;

    private int _wallLayer;

    private void Start()
    {
        // NameToLayer gives a layer index, and shifting 1 by it turns that index into the bitmask
        // that Physics.Raycast filters on.
        _wallLayer = (1 << LayerMask.NameToLayer("Wall"));
    }

    private void Update()
    {
        RaycastHit hit;

        float length = -1;

        if (Physics.Raycast(transform.position, transform.right, out hit, 30, _wallLayer))
        {
            length = Vector3.Distance(transform.position, hit.point);
        }
        if (Physics.Raycast(transform.position, transform.right * -1, out hit, 30, _wallLayer))
        {
            length = Mathf.Max(length, Vector3.Distance(transform.position, hit.point));
        }

        // length stays -1 when neither ray hits a wall, so the scale is left as it was.
        if (length > 0)
        {
            transform.localScale = new Vector3(length * 2, transform.localScale.y, transform.localScale.z);
        }

        transform.LookAt(_queen.transform);
    }
}
