/*
 * Moves the player during the end credits. It places the player at a random side, wraps it to the
 * other side when it swims past an edge, and takes over with automatic swims after a spell with no
 * input. Start does its setup one frame late and sets the input device, which Update waits for.
 * Update then handles the exit on pause, the forced-exit timer, idle tracking, wrapping and
 * automatic swims, in that order. Automatic swims possess the player through PlayerInteractions;
 * any direction input during one hands control back.
 */
using UnityEngine;
using System.Collections;

public class CreditMovement : MonoBehaviour
{
    [SerializeField] private Transform _left;
    [SerializeField] private Transform _top;
    [SerializeField] private GameObject _endCreditsTriggerObject;
    
    [SerializeField] private float _sideOffset = 3;
    [SerializeField] private float _topBottomNoGo = 2;
    
    [SerializeField] private float _startMoveAfterTime = 3;
    
    [SerializeField] private float _standStillMinTime = 7;
    [SerializeField] private float _standStillMaxTime = 12;
    
    private float _leftPos;
    private float _topPos;
    
    private float _noMoveTime;
    private float _standStillTime;
    
    /// <summary>
    /// Update checks this before recomputing it, so the input branch sees the previous frame's
    /// state.
    /// </summary>
    private bool _automatic;
    
    private IInputDevice _inputDevice;
    
    private float _leftOutside;
    private float _topOutside;
    
    [SerializeField] private float _forceSwimOutsideTime = 75;
    private bool _forceSwimOutsideTriggered;
    
    private IEnumerator Start()
    {
        // The setup below runs on the next frame.
        yield return null;
        
        // Example: _left at x = -10 with _sideOffset 3 gives _leftPos -7 and _leftOutside -11;
        // _top at z = 8 with _topBottomNoGo 2 gives _topPos 6 and _topOutside 9.
        _leftPos = _left.position.x + _sideOffset;
        _leftOutside = _left.position.x - 1f;
        
        _topPos = _top.position.z - _topBottomNoGo;
        _topOutside = _top.position.z + 1f;
        
        bool right = Random.value < 0.5f;
        
        // A coin flip picks x = ±_leftPos, and z is random in ±_topPos; with the numbers above
        // that is x = -7 or 7 and z in [-6, 6].
        PlayerInteractions.Instance.TeleportPlayer(
            new Vector3(right ? _leftPos : -_leftPos,
                        0,
                        Random.Range(-_topPos, _topPos)));
        
        if(right)
        {
            Singleton<BBAnimationVehicle>.Instance.AlignRight();
        }
        
        _inputDevice = Singleton<InputDeviceManager>.Instance.InputDeviceCurrent;
        if (_inputDevice.UseMouse)
        {
            Singleton<InputDeviceManager>.Instance.ForceMouse = true;
        }
        Singleton<PlayerPollingStation>.Instance.Input.Set(
            BBInputPollingTypeBool.IsSoundInfoModeUsable, false, this);
        
        _forceSwimOutsideTriggered = false;
        
        if (Singleton<TouchInputManager>.Instance != null)
        {
            Singleton<TouchInputManager>.Instance.ButtonPause.gameObject.SetActive(false);
        }
    }
    
    private void Update()
    {
        // Update can run before Start's delayed setup; nothing happens until the input device is
        // set.
        if (_inputDevice == null)
            return;
        
        // Escape ends the credits only when the selected device is neither keyboard nor keyboard
        // with mouse.
        if (Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsPauseButtonDown, this)
            || (Input.GetKeyDown(KeyCode.Escape) && IsGamepadUsed()))
        {
            TriggerUtility.Trigger(_endCreditsTriggerObject, this);
        }
        
        // Once the forced exit has started, only the pause check above still runs.
        if (_forceSwimOutsideTriggered)
            return;
        
        // Counts the serialized field itself down; on the frame it passes zero the rest of this
        // Update still runs.
        if ((_forceSwimOutsideTime -= Time.deltaTime) < 0)
        {
            _forceSwimOutsideTriggered = true;
            ForceSwimOutsideScreen();
        }
        
        bool direction;
        
        if (_inputDevice.UseMouse)
        {
            // A squared length above 0.1 (a length of about 0.32) counts as input.
            direction = InputDeviceManager.GetMouseDirectionVector().sqrMagnitude > 0.1f;
        }
        else
        {
            direction = _inputDevice.GetDirectionVector().sqrMagnitude > 0.1f;
        }
        
        if (!direction)
        {
            _noMoveTime += Time.deltaTime;
        }
        else
        {
            // Input during an automatic swim ends possession and gives the player their input
            // device back.
            _noMoveTime = 0;
            if (_automatic)
            {
                Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.Possessed, false, this);
                PlayerInteractions.Instance.RevertInputDevice();
                PlayerInteractions.Instance.ResetPossessed();
            }
        }
        
        Vector3 velocity = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Velocity, this);
        Vector3 pos = PlayerInteractions.Instance.Player.transform.position;
        
        // Left <-> Right
        if (pos.x < _leftOutside && velocity.x < 0)
        {
            // Mirrors x to wrap to the far side. The velocity test stops a bounce back: a player
            // at x = -11.2 moving left lands at 11.2 still moving left, which fails the other
            // check, since that one needs positive velocity.
            PlayerInteractions.Instance.TeleportPlayerInstantly(new Vector3(-pos.x, 0, pos.z));
        }
        if (pos.x > -_leftOutside && velocity.x > 0)
        {
            PlayerInteractions.Instance.TeleportPlayerInstantly(new Vector3(-pos.x, 0, pos.z));
        }
        // Up <-> Down
        if (pos.z < -_topOutside && velocity.z < 0)
        {
            // Same wrap along z, past ±_topOutside.
            PlayerInteractions.Instance.TeleportPlayerInstantly(new Vector3(pos.x, 0, -pos.z));
        }
        if (pos.z > _topOutside && velocity.z > 0)
        {
            PlayerInteractions.Instance.TeleportPlayerInstantly(new Vector3(pos.x, 0, -pos.z));
        }
        
        // Automatic mode starts once no input has been seen for _startMoveAfterTime seconds.
        _automatic = _noMoveTime >= _startMoveAfterTime;
        
        if (_automatic)
        {
            // _standStillTime is re-rolled every frame while not automatic, so the first swim
            // starts 7 to 12 seconds (by default) after automatic mode begins.
            _standStillTime -= Time.deltaTime;
            if (_standStillTime <= 0)
            {
                _standStillTime = Random.Range(_standStillMinTime, _standStillMaxTime);
                
                float sign = Mathf.Sign(PlayerInteractions.Instance.Player.transform.position.x);
                // With _leftPos -7, a player at positive x is sent to x = -7, and one at zero or
                // negative x to x = 7; z gets a new random value.
                Vector3 swimTarget = new Vector3(sign > 0 ? _leftPos : -_leftPos, 0, Random.Range(-_topPos, _topPos));
                BeatbuddyPossessedAlignment alignment = sign > 0 ? BeatbuddyPossessedAlignment.Left : BeatbuddyPossessedAlignment.Right;
                Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.Possessed, true, this);
                PlayerInteractions.Instance.SetPossessedDestination(swimTarget, alignment);
                PlayerInteractions.Instance.ChangeToInputDevicePossessed();
            }
        }
        else
        {
            _standStillTime = Random.Range(_standStillMinTime, _standStillMaxTime);
        }
    }
    
    private bool IsGamepadUsed()
    {
        // True for every selected device except the two keyboard variants.
        return Singleton<InputDeviceManager>.Instance.InputDeviceSelect != InputDevice.Keyboard
            && Singleton<InputDeviceManager>.Instance.InputDeviceSelect != InputDevice.KeyboardAndMouse;
    }
    
    private void ForceSwimOutsideScreen()
    {
        // A destination far out along x with no alignment keeps the player swimming off screen.
        Vector3 pos = new Vector3(1000, 0, 0);
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(
            PlayerValuesPollingTypeBool.Possessed, true, this);
        PlayerInteractions.Instance.SetPossessedDestination(pos, BeatbuddyPossessedAlignment.NoAlignment);
        PlayerInteractions.Instance.ChangeToInputDevicePossessed();
    }
    
}
