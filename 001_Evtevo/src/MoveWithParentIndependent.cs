/*
 * On Start, moves this object up one level in the hierarchy but keeps it at its former parent's
 * world position plus its old local position, ignoring rotation and scale.
 */
using UnityEngine;

public class MoveWithParentIndependent : MonoBehaviour
{
    private Transform _parent;
    private Vector3 _offset;

    private void Start()
    {
        this._offset = this.transform.localPosition;
        this._parent = this.transform.parent;

        this.transform.parent = this.transform.parent.parent;
    }

    // Update is called once per frame
    private void Update()
    {
        // Once the former parent has been destroyed, this object destroys itself too.
        if(this._parent == null)
        {
            Destroy(this.gameObject);
            return;
        }

        this.transform.position = this._parent.position + this._offset;
    }
}
