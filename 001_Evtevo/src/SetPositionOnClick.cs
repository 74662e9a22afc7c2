/*
 * On click, moves one GameObject to another's current world position. Rotation and scale are left
 * unchanged.
 */
using UnityEngine;

public class SetPositionOnClick : MonoBehaviour
{
    [SerializeField]
    private GameObject _getPositionFrom;

    [SerializeField]
    private GameObject _setPositionTo;

    private void OnClick()
    {
        _setPositionTo.transform.position = _getPositionFrom.transform.position;
    }
}
