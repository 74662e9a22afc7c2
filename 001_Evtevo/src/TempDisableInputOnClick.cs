/*
 * When this object receives OnClick, UI camera input is disabled for the configured time, 0.3 by
 * default, through a zero-delay DelayExec call.
 */
using UnityEngine;

public class TempDisableInputOnClick : MonoBehaviour
{
    [SerializeField] private float _disableInputTime = 0.3f;

    // Use this for initialization
    void Start()
    {

    }

    void OnClick()
    {
        this.DelayExec(0f, () =>
        {
            UICamera.DisableInput(_disableInputTime);
        });
    }
}
