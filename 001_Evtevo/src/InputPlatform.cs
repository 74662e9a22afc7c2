using Jaltetix.Input;
using UnityEngine;

/// <summary>
/// A device that reads cInput buttons and axes by name. The names set in the inspector must match
/// the cInput bindings.
/// </summary>
[System.Serializable]
public class InputPlatform : IInputDevice
{
    [SerializeField]
    private bool _useMouse = false;

    [SerializeField]
    private string _attack = "Attack";

    [SerializeField]
    private string _primaryAction = "Stroke";

    [SerializeField]
    private string _soundInfoModeButton = "SoundInfoMode";

    [SerializeField]
    private string _use = "Interact";

    [SerializeField]
    private string _pause = "Pause";

    [SerializeField]
    private string _horizontal = "Horizontal";

    [SerializeField]
    private string _vertical = "Vertical";
    
    public bool UseMouse
    {
        get
        {
            return _useMouse;
        }
    }

    public Vector3 GetDirectionVector()
    {
        // A device flagged as mouse-driven gives no axis direction. Its movement comes from the
        // manager's mouse offset.
        if (_useMouse)
        {
            return Vector3.zero;
        }
        Vector3 result = new Vector3(cInput.GetAxisRaw(_horizontal), 0, cInput.GetAxisRaw(_vertical));
        // Clamping stops diagonals from being faster. For example, (1,0,1) becomes a length of 1
        // instead of about 1.41.
        result = Vector3.ClampMagnitude(result, 1);

        return result;
    }

    public bool IsPrimaryActionButtonPressed()
    {
        return cInput.GetButton(_primaryAction);
    }

    public bool IsPrimaryActionButtonDown()
    {
        return cInput.GetButtonDown(_primaryAction);
    }

    public bool IsPrimaryActionButtonUp()
    {
        return cInput.GetButtonUp(_primaryAction);
    }

    public bool IsUseButtonPressed()
    {
        return cInput.GetButton(_use);
    }

    public bool IsUseButtonDown()
    {
        return cInput.GetButtonDown(_use);
    }

    public bool IsUseButtonUp()
    {
        return cInput.GetButtonUp(_use);
    }

    public bool IsAttackButtonPressed()
    {
        return cInput.GetButton(_attack);
    }

    public bool IsAttackButtonDown()
    {
        return cInput.GetButtonDown(_attack);
    }

    public bool IsAttackButtonUp()
    {
        return cInput.GetButtonUp(_attack);
    }

    public bool IsSoundInfoModeButtonDown()
    {
        return cInput.GetButtonDown(_soundInfoModeButton);
    }

    public bool IsPauseButtonDown()
    {
        return cInput.GetButtonDown(_pause);
    }
}
