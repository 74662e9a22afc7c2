/*
 * When this object gains hover and UICamera reports that the selection was changed by the
 * keyboard, scrolls the enclosing UIDraggablePanel so this object sits at the center of the
 * panel's clip area. Recenter finds the draggable panel lazily, measures this object's offset from
 * the clip center in panel space, and starts a SpringPanel toward the corrected panel position.
 */
using UnityEngine;

public class RecenterOnKeyboardSelectedChanged : MonoBehaviour
{
    [SerializeField]
    private UICenterOnChild _centerScipt;

    private UIDraggablePanel mDrag;
    public float springStrength = 8f;

    public void OnHover(bool hover)
    {
        if(hover && UICamera.current.SelectedControlChangedByKeyboard)
            this.Recenter();
    }

    public void Recenter()
    {
        // The draggable panel is looked up once and cached; if no ancestor has one, a warning is
        // logged and this component disables itself.
        if(mDrag == null)
        {
            mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);

            if(mDrag == null)
            {
                Debug.LogWarning(GetType() + " requires " + typeof(UIDraggablePanel) +
                                 " on a parent object in order to work", this);
                enabled = false;
                return;
            }
        }

        if(mDrag.panel == null)
            return;

        Vector4 cr = mDrag.panel.clipRange;
        Transform panelTrans = mDrag.panel.cachedTransform;

        // This switches the local position of the panel
        // in local coordinates of the panel itself
        Vector3 pos = panelTrans.localPosition;
        pos.x += cr.x;
        pos.y += cr.y;

        // Convert the position from panel's parent-local
        // coordinates to world-relative, which we can compare.
        pos = panelTrans.parent.TransformPoint(pos);

        // Drag panel to our popup center
        mDrag.currentMomentum = Vector3.zero;

        Transform trans = transform;
        Vector3 localsrc = panelTrans.InverseTransformPoint(trans.position);
        Vector3 localdst = panelTrans.InverseTransformPoint(pos);
        // This is how far this object lies from the clip center in panel-local space; for example,
        // an object 120 units right of center makes the panel spring 120 units left.
        Vector3 offset = localsrc - localdst;

        // Axes along which the draggable panel has zero scale keep their current position.
        if(mDrag.scale.x == 0f)
            offset.x = 0f;

        if(mDrag.scale.y == 0f)
            offset.y = 0f;

        if(mDrag.scale.z == 0f)
            offset.z = 0f;

        // springStrength sets how quickly the spring eases toward the target.
        SpringPanel.Begin(mDrag.gameObject, panelTrans.localPosition - offset, springStrength);
    }
}
