/*
 * Once the object has been enabled for at least _minTimeTillSwitch real seconds, any held key,
 * while the UI camera accepts input, is forwarded to this object as a press and a click.
 */
using UnityEngine;

public class MenuKeyboardWarning : MonoBehaviour 
{
    [SerializeField]
    private float _minTimeTillSwitch = 1.0f;

    private float _startTime;

    void Start() 
	{
	
    }

	private void OnEnable()
	{
        _startTime = Time.realtimeSinceStartup;
	}

    void Update()
    {
	    if (Time.realtimeSinceStartup < _startTime + _minTimeTillSwitch)
	    {
		    return;
	    }
	    
		if (Input.anyKey && UICamera.AcceptInput)
        {
            SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
	}
}
