/*
 * Turns on-screen touches into a stick vector in the range -1 to 1. It works either as a
 * thumbstick that appears under a finger on the left half of the screen, or as a touch pad that
 * measures drag from where the finger landed. Each instance latches at most one finger id, raises
 * events when it gains or loses that finger, and counts quick taps. All instances share a static
 * list, so a finger latched by one is released by any other that held it.
 */
using UnityEngine;

public class JoystickS : MonoBehaviour 
{

	/// <summary>
	/// Seconds after a tap during which further latches add to tapCount; later taps do not extend
	/// the window.
	/// </summary>
	static float tapTimeDelta = 0.3f; 

	public bool touchPad;
	public bool forceTouchZone;
	/// <summary>
	/// Screen-pixel rect where a touch pad accepts new fingers, and the scale for its output. Start
	/// takes it from the texture inset unless forceTouchZone keeps the inspector value.
	/// </summary>
	public Rect touchZone;
	public bool normalize;
	/// <summary>
	/// Per-axis magnitude below which output snaps to 0; with normalize set, the rest of the range
	/// is stretched back to reach 1.
	/// </summary>
	public Vector2 deadZone = Vector2.zero;

	public Vector2 position;
	
	public int tapCount;

	/// <summary>
	/// Finger id that owns this stick, or -1 when none; every reset sets it back to -1.
	/// </summary>
	int lastFingerId = -1;
	float firstDeltaTime = 0.5f;
	float tapTimeWindow;
	Vector2 fingerDownPos;
	float fingerDownTime;

	GUITexture gui;
	Rect defaultRect;
	Boundary guiBoundary = new Boundary();

	/// <summary>
	/// Half the inset size; subtracting it from a touch point centres the inset under the finger.
	/// </summary>
	Vector2 guiTouchOffset;
	Vector2 guiCenter;

    Vector3 tmpv3;
    Rect tmprect;
    Color tmpclr;

    public event System.Action<int> FingerLatched;
    public event System.Action<int> FingerUnlatched;

    protected virtual void OnFingerLatched(int obj)
    {
        var handler = FingerLatched;
        if (handler != null) handler(obj);
    }

    protected virtual void OnFingerUnlatched(int obj)
    {
        var handler = FingerUnlatched;
        if (handler != null) handler(obj);
    }

    public bool HasTouchLatched(int fingerId)
    {
        return lastFingerId == fingerId;
    }
	
	static JoystickS[] joysticks;
	static bool enumeratedJoysticks;
	
	/// <summary>
	/// Caches the inset as the rest rect. For example, an inset at 20,20 sized 100 by 100 gives an
	/// offset of 50,50 and a centre of 70,70, and the thumbstick starts invisible.
	/// </summary>
	public void Start()
	{
		gui = (GUITexture)GetComponent(typeof(GUITexture));
		defaultRect = gui.pixelInset;

		if (touchPad)
		{
			if (gui.texture && !forceTouchZone) 
                touchZone = gui.pixelInset;

		}
		else
		{
			guiTouchOffset.x = defaultRect.width * 0.5f;
			guiTouchOffset.y = defaultRect.height * 0.5f;
			
			guiCenter.x = defaultRect.x + guiTouchOffset.x;
			guiCenter.y = defaultRect.y + guiTouchOffset.y;
			
			guiBoundary.min.x = defaultRect.x - guiTouchOffset.x;
			guiBoundary.max.x = defaultRect.x + guiTouchOffset.x;
			guiBoundary.min.y = defaultRect.y - guiTouchOffset.y;
			guiBoundary.max.y = defaultRect.y + guiTouchOffset.y;

			gui.color = Color.clear;
		}
	}

	/// <summary>
	/// Deactivates this object and clears the shared flag, so the next Update of any instance
	/// rebuilds the list.
	/// </summary>
	public void Disable()
	{
		gameObject.active = false;
		enumeratedJoysticks = false;
	}

	/// <summary>
	/// Restores the rest inset, raises FingerUnlatched only if a finger was held, and zeroes the
	/// output. A touch pad dims to alpha 0.7, while a thumbstick turns invisible.
	/// </summary>
	public void ResetJoystick()
	{
		gui.pixelInset = defaultRect;
		
		if (lastFingerId > -1)
			OnFingerUnlatched(lastFingerId);

		lastFingerId = -1;
		position = Vector2.zero;
		fingerDownPos = Vector2.zero;

		if (touchPad)
		{
            tmpclr = gui.color;
            tmpclr.a = 0.7f;
			gui.color = tmpclr;
		}
		else
		{
			gui.color = Color.clear;
			position = Vector2.zero;
		}
	}

	public bool IsFingerDown()
	{
		return (lastFingerId != -1);
	}

	/// <summary>
	/// Called by other instances when they latch fingerId, so that one finger drives only one
	/// stick.
	/// </summary>
	public void LatchedFinger(int fingerId)
	{
		if (lastFingerId == fingerId)
			ResetJoystick();
	}

	public void Update()
	{	
		if (!enumeratedJoysticks)
		{
			joysticks = (JoystickS[])FindObjectsOfType(typeof(JoystickS));
			enumeratedJoysticks = true;
		}
		
		int count = Input.touchCount;

		// Once the tap window runs out, tapCount clears even if a finger is still down.
		if (tapTimeWindow > 0)
			tapTimeWindow -= Time.deltaTime;
		else
			tapCount = 0;

		// With no touches at all, the stick resets every frame.
		if (count == 0)
			ResetJoystick();
		else
		{
			for(int i = 0; i < count; i++)
			{
				Touch touch = Input.GetTouch(i);
				Vector2 guiTouchPos = touch.position - guiTouchOffset;

				bool shouldLatchFinger = false;
				// A thumbstick accepts any touch on the left half in any phase. A touch pad
				// accepts only a touch that begins inside its zone or on its texture.
				if (!touchPad)
				{
					if (touch.position.x < Screen.width / 2f)
						shouldLatchFinger = true;
				}
				else if (forceTouchZone)
				{
					if (touchZone.Contains(touch.position) && touch.phase == TouchPhase.Began)
						shouldLatchFinger = true;
				}
				else if (gui.HitTest(touch.position) && touch.phase == TouchPhase.Began)
					shouldLatchFinger = true;

				if (shouldLatchFinger)
				{
					// A latch happens only for a new finger id, so a held finger that matches
					// again each frame raises no extra events or taps.
					if (lastFingerId == -1 || lastFingerId != touch.fingerId)
					{
						if (touchPad)
						{
                            tmpclr = gui.color;
                            tmpclr.a = 0.4f;
							gui.color = tmpclr;

							fingerDownPos = touch.position;
							fingerDownTime = Time.time;
						}
						else
						{
							gui.color = Color.white;
							guiCenter = touch.position;
						}

						lastFingerId = touch.fingerId;
					    OnFingerLatched(lastFingerId);
						
						// For example, latches at 0.0 s and 0.2 s count 2, while a latch at 0.4 s
						// opens a new window and resets the count to 1.
						if (tapTimeWindow > 0)
							tapCount++;
						else
						{
							tapCount = 1;
							tapTimeWindow = tapTimeDelta;
						}

						// Tells every other instance to release this finger.
						foreach(JoystickS j in joysticks)
						{
							if (j != this)
								j.LatchedFinger(touch.fingerId);
						}
					}									
				}

				if (lastFingerId == touch.fingerId)
				{
					// Keeps the larger of the latch count and the platform's own tap count for
					// this touch.
					if (touch.tapCount > tapCount)
						tapCount = touch.tapCount;
				
					if (touchPad)
					{
						// Output is the drag from the landing point divided by half the zone size.
						// With a 200-pixel-wide zone, 50 pixels right gives 0.5 and 150 pixels
						// clamps to 1.
						position.x = Mathf.Clamp((touch.position.x - fingerDownPos.x) / (touchZone.width / 2), -1, 1);
						position.y = Mathf.Clamp((touch.position.y - fingerDownPos.y) / (touchZone.height / 2), -1, 1);
					}
					else
					{
						// Moves the inset under the finger, which makes the output (touch -
						// centre) / half size. With centre 70 and half width 50, a touch at 95
						// gives 0.5.
						tmprect = gui.pixelInset;
                        tmprect.x = guiTouchPos.x;
                        tmprect.y = guiTouchPos.y;
						gui.pixelInset = tmprect;

						position.x = Mathf.Clamp((gui.pixelInset.x + guiTouchOffset.x - guiCenter.x) / guiTouchOffset.x, -1, 1);
						position.y = Mathf.Clamp((gui.pixelInset.y + guiTouchOffset.y - guiCenter.y) / guiTouchOffset.y, -1, 1);
					}
					
					// Lifting or cancelling the latched finger resets the stick right away, inside
					// the same loop.
					if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
						ResetJoystick();
				}
			}
		}

		// For example, with deadZone.x at 0.2, a value of 0.15 becomes 0. With normalize set, 0.6
		// becomes (0.6 - 0.2) / 0.8 = 0.5, and 1 stays 1.
		if (Mathf.Abs(position.x) < deadZone.x)
			position.x = 0;
		else if (normalize)
			position.x = Mathf.Sign(position.x) * (Mathf.Abs(position.x) - deadZone.x) / (1 - deadZone.x);

		if (Mathf.Abs(position.y) < deadZone.y)
			position.y = 0;
		else if (normalize)
			position.y = Mathf.Sign(position.y) * (Mathf.Abs(position.y) - deadZone.y) / (1 - deadZone.y);
	}

	public class Boundary
	{
		public Vector2 min = Vector2.zero;
		public Vector2 max = Vector2.zero;
	}

}
