using System;
using UnityEngine;
using System.Collections.Generic;

public class TouchRaycastManager : Singleton<TouchRaycastManager> {

	/// <summary>
	/// register a touch event
	/// </summary>
	public event Action TouchRegistered;

	/// <summary>
	/// raise touch event
	/// </summary>
	protected virtual void OnTouchRegistered() {
		Action handler = TouchRegistered;
		if(handler != null) {
			handler();
		}
	}

	/// <summary>
	/// prefab object to show where the raycast hit
	/// </summary>
	[SerializeField] private GameObject _win8TouchDebugObject;

	/// <summary>
	/// show debug information in log
	/// </summary>
	[SerializeField] private bool _debug;

	/// <summary>
	/// touch layer mask
	/// </summary>
	private int _touchLayer;

	/// <summary>
	/// the time to register a double tap
	/// </summary>
	private float _doubleTapTime = 0.2f;

	/// <summary>
	/// dictionary to store last taps to measure time between taps, to detect double taps
	/// </summary>
	private Dictionary<TouchBase, float> _lastTouches = new Dictionary<TouchBase, float>();
	private List<TouchBase> _lastTouchesKeys = new List<TouchBase>();

	/// <summary>
	/// list of Huds cameras to be used for UI markers
	/// </summary>
	public List<Camera> HudCameras = new List<Camera>();

	/// <summary>
	/// list to save ids of fingers that hit a markers on a touch marker, so that they don't trigger a tap all ready
	/// </summary>
	public readonly List<int> UsedFingerIds = new List<int>();

	/// <summary>
	/// store touch bases that are all ready touching the marker
	/// </summary>
	private Dictionary<int, TouchBase> _touchingBases = new Dictionary<int, TouchBase>();
	
	private void Start() {
		_touchLayer = 1 << LayerMask.NameToLayer("Touch");

		TouchScript.InputSources.InputSource[] touchScriptSources = FindObjectsOfType<TouchScript.InputSources.InputSource>();
		foreach(TouchScript.InputSources.InputSource source in touchScriptSources) {
			// TouchScript sources stay off only when the device is a real touch device without
			// mouse emulation, so native touches are not read twice.
			source.enabled = !(InputDeviceManager.IsTouch && !InputDeviceManager.IsMouseTouchEmulation);
		}
	}
	
	/// <summary>
	/// update raycasts to find touched marker
	/// </summary>
	private void Update() {
		// Nothing ages or registers while paused, so a pending double tap window freezes with the
		// game; a finger lifted meanwhile still lets go of its marker.
		if(!InputDeviceManager.IsTouch) return;
		bool paused = Singleton<PauseManager>.Instance.Pause;

		//Update the last taps
		int max = paused ? 0 : _lastTouchesKeys.Count;
		// Entries whose marker was destroyed compare equal to null and are dropped; removing while
		// iterating needs max and i stepped back together.
		for(int i = 0;i < max;i++) {
			TouchBase key = _lastTouchesKeys[i];
			if(key == null) {
				_lastTouches.Remove(key);
				_lastTouchesKeys.Remove(key);
				max--;
				i--;
				continue;
			}

			// Each entry holds the remaining double tap window in seconds, starting at 0.2 and
			// counted down by frame time.
			_lastTouches[key] -= Time.deltaTime;
			if(_lastTouches[key] <= 0) {
				_lastTouches.Remove(key);
				_lastTouchesKeys.Remove(key);
				max--;
				i--;
				continue;
			}
		}

		for(int i = 0;i < Input.touchCount;i++) {
			Touch touch = Input.GetTouch(i);

			//Remove fingers not in the world
			if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				// Markers held with FingerDown get FingerUp when that finger ends, so a held
				// marker is never left pressed.
				if(_touchingBases.ContainsKey(touch.fingerId)) {
					_touchingBases[touch.fingerId].FingerUp();
					_touchingBases.Remove(touch.fingerId);
				}
				if(UsedFingerIds.Contains(touch.fingerId)) {
					// The id is removed a frame later so other readers still see it as used in the
					// frame the finger lifts.
					this.DelayExec(0, delegate {
						UsedFingerIds.Remove(touch.fingerId);
					});
				}
			}

			if(paused) continue;

			bool latched = Singleton<TouchInputManager>.Instance.LatchedFingers.Contains(touch.fingerId);
			if(latched && touch.phase == TouchPhase.Began) Debug.Log("Ignoring latched finger " + touch.fingerId);
			// Only the first frame of a touch is handled; latched fingers are ignored even then.
			if(latched || touch.phase != TouchPhase.Began) continue;
			
			OnTouchRegistered();

			//Set input for finger
			Vector2 delta = Camera.main.WorldToScreenPoint(PlayerInteractions.Instance.Player.transform.position);
			// Direction from the player's screen position to the finger, e.g. finger at (600,300)
			// and player at (400,300) gives (200,0), normalized to (1,0).
			Vector2 dif = touch.position - delta;

			Singleton<PlayerPollingStation>.Instance.Input.Set(BBInputPollingTypeVector3.TapVector, dif.normalized.THToVector3(), this);

			//Ray will be shot from here
			Ray ray;
			bool foundTouchableOnHud = false;

			//HUD
			foreach(Camera hudCamera in HudCameras) {

				//Start raycast from finger position to "into the screen"
				ray = hudCamera.ScreenPointToRay(touch.position);
				
				//If something is hit and we are touching a marker -> break!
				if(CheckRay(ray, touch.fingerId)) {
					foundTouchableOnHud = true;
					break;
				}
			}
			// HUD markers take priority; a hit there skips the world ray for this finger.
			if(foundTouchableOnHud) continue;

			//Start raycast from finger position in -y direction from camera
			Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, Camera.main.transform.position.y));
			// The ray starts 20 units up and points down, so it reaches at most y = -80 with the
			// 100 unit range.
			pos.y = 20;
			ray = new Ray(pos, Vector3.down);
			
			//Check if something is hit
			this.CheckRay(ray, touch.fingerId);
		}
	}

	/// <summary>
	/// Returns true only if a touchable marker that accepts taps was hit; any other hit counts as a
	/// miss.
	/// </summary>
	private bool CheckRay(Ray ray, int fingerId) {
		//Do magic raycast thingy
		RaycastHit hit;
		if(Physics.Raycast(ray, out hit, 100, _touchLayer)) {
			TouchBase tb = hit.collider.GetComponent<TouchBase>();

			if(_debug) Debug.Log("Something touched! " + hit.collider + " - Touch Component: " + (tb != null), hit.collider);

			if(tb == null) return false;

			bool canBeTapped = tb.CanBeTapped();
			if(_debug) Debug.Log("can be tapped: " + canBeTapped);
			if(!canBeTapped) return false;

			//Raise eventual touch things
			if(tb.EatTouch) {
				// A second tap on the same marker within the window raises DoubleTapped instead of
				// Tapped and does not restart the window.
				if(!_lastTouches.ContainsKey(tb)) {
					tb.Tapped();
					_lastTouchesKeys.Add(tb);
					_lastTouches.Add(tb, _doubleTapTime);
					
					//Append finger id, so player won't do an attack on tap when just pressed the marker
					if(tb.EatTouch && !UsedFingerIds.Contains(fingerId)) UsedFingerIds.Add(fingerId);
				}
				else {
					tb.DoubleTapped();

					//Append finger id, so player won't do an attack on tap when just pressed the marker
					if(tb.EatTouch && !UsedFingerIds.Contains(fingerId)) UsedFingerIds.Add(fingerId);
				}
			}
			else {
				tb.FingerDown();
				// Add throws if this finger id already holds a marker, so each finger may hold
				// only one.
				_touchingBases.Add(fingerId, tb);
			}
			
			return true;
		}

		return false;
	}
}
