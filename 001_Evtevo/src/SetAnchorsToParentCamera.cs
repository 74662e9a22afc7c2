/*
 * On Awake, assigns the given camera to every UIAnchor under this object, inactive ones included,
 * skipping anchors attached to a widget or panel container.
 */
using UnityEngine;

public class SetAnchorsToParentCamera : MonoBehaviour
{
    [SerializeField]
    private Camera _camera;

    private void Awake()
    {
        foreach(UIAnchor anchor in this.GetComponentsInChildren<UIAnchor>(true))
        {
            if(anchor.widgetContainer == null && anchor.panelContainer == null)
            {
                anchor.uiCamera = this._camera;
            }
        }
    }
}
