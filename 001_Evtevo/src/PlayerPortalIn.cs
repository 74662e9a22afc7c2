/*
 * Action for an entry portal that swallows the player when fired: it hands them to the linked
 * PlayerPortalOut while that portal's audio track plays unmuted, and otherwise holds them here and
 * spits them back out after _spitOutDelay. While a trip runs, _disabled blocks re-entry; the out
 * portal's SpitOut event clears it, or on the local path SpitOut clears it half a second later.
 * The touch collider is off for the whole trip and comes back on in Teleport or SpitOut.
 */
using UnityEngine;
using System.Collections;

public class PlayerPortalIn : Evtevo.TriggerSystem.Action {
    [SerializeField] private PlayerPortalOut _portalOut;
    [SerializeField] private float _spitOutDelay = 1;
    [SerializeField] private float _teleportDelay = 1f;
    [SerializeField] private float _hideDelay = .15f;
    [SerializeField] private GameObject _onSpitOut;
    [SerializeField] private GameObject _onTeleport;
    [SerializeField] private GameObject _onPreTeleport;

    private bool _disabled;
    private OnBeatbuddyTouch _beatbuddyTouch;
    private GameObject _plane;

    /// <summary>
    /// Not serialized: PullAndHide lerps from this value and resets the plane to it, regardless of
    /// the plane's actual scale.
    /// </summary>
    private Vector3 _planeScaleOrig = new Vector3(0.3801f, 0.3801f, 0.3801f);
    [SerializeField] private Vector3 _planeScaleSmall = new Vector3(0.15f, 0.15f, 0.15f);

	public PlayerPortalOut PortalOut {
		get { return _portalOut; }
		set { _portalOut = value; }
	}

    private bool _init;

    private void Start()
    {
        if (_portalOut != null)
        {
            _portalOut.SpitOut += PortalOutOnSpitOut;
        }

        _beatbuddyTouch = transform.parent.GetComponentInChildren<OnBeatbuddyTouch>();

        _plane = GameObject.FindGameObjectWithTag("BeatbuddyPlane");

        _init = true;
    }

    private void PortalOutOnSpitOut()
    {
        _disabled = false;
    }

    public override void Trigger()
    {
        if (_disabled || Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsDead, this))
        {
            return;
        }

        // Covers a Trigger arriving before Start, since the lines below dereference
        // _beatbuddyTouch and PortalOut.
        if (!_init)
        {
            Start();
        }

        _disabled = true;
        _beatbuddyTouch.collider.enabled = false;

        PlayerInteractions.Instance.DropPickupForced();
        PlayerInteractions.Instance.FreezePlayer(this.gameObject, true);
        StartCoroutine(PullAndHide());
        this.DelayExec(_hideDelay, () =>PlayerInteractions.Instance.HidePlayer(true));
        PlayerInteractions.Instance.StopPlayer();
        Singleton<PlayerPollingStation>.Instance.Input.Set(BBInputPollingTypeBool.IsUseButtonUsable, false, this);

        // The out-portal route needs PortalOut set; DelayExec schedules Teleport after
        // _teleportDelay while HandOverPlayer notifies the out portal.
        if (AudioSequencer.Instance.IsPlaying(PortalOut.Track) && !PortalOut.Track.IsMuted)
        {
            this.DelayExec(_teleportDelay, Teleport);
            _portalOut.HandOverPlayer();
        }
        else
        {
            Vector3 position = transform.position;
            PlayerInteractions.Instance.TeleportPlayer(position);
            this.DelayExec(_spitOutDelay, SpitOut);
        }
    }

    private IEnumerator PullAndHide()
    {
        if (_plane == null)
        {
            _plane = GameObject.FindGameObjectWithTag("BeatbuddyPlane");  
        }
        float timeElapsed = 0f;
        Vector3 playerPos = PlayerInteractions.Instance.Beatbuddy.transform.position;
        // The factor runs from 0 toward 1: with _hideDelay 0.15, after 0.075 s the player is
        // halfway to the portal and the plane halfway to small; a delay of 0 or less skips the
        // loop.
        while (timeElapsed < _hideDelay)
        {
            float f = timeElapsed/_hideDelay;
            PlayerInteractions.Instance.Beatbuddy.transform.position = Vector3.Lerp(playerPos, transform.position, f);
            _plane.transform.localScale = Vector3.Lerp(_planeScaleOrig, _planeScaleSmall, f);
            timeElapsed += Time.deltaTime;
            yield return null;
        }

		if (InputDeviceManager.IsTouch)
		{
			Singleton<TouchInputManager>.Instance.CancelTapMovement();
		}

        PlayerInteractions.Instance.HidePlayer(true);

        // The plane should only look this way while the beatbuddy is being absorbed, so reset it one frame later.
        yield return null;
        _plane.transform.localScale = _planeScaleOrig;
        
    }

    private IEnumerator Teleport()
    {
        TriggerUtility.Trigger(_onPreTeleport, this);
        // Keeps the out portal's X and Z but puts Y at 0.
        PlayerInteractions.Instance.TeleportPlayer(new Vector3(_portalOut.transform.position.x, 0, _portalOut.transform.position.z));
        yield return null;
        TriggerUtility.Trigger(_onTeleport, this);
        _beatbuddyTouch.collider.enabled = true;
    }

    private void SpitOut()
    {
        Vector3 position = transform.position;
        PlayerInteractions.Instance.TeleportPlayer(position);
        PlayerInteractions.Instance.FreezePlayer(this.gameObject, false);
        PlayerInteractions.Instance.HidePlayer(false);
        Singleton<PlayerPollingStation>.Instance.Input.Set(BBInputPollingTypeBool.IsUseButtonUsable, true, this);

        TriggerUtility.Trigger(_onSpitOut, this);
        
        _beatbuddyTouch.collider.enabled = true;
        // Re-entry stays blocked for half a second after the player reappears, so the portal does
        // not fire again at once.
        this.DelayExec(.5f, () => _disabled = false);
    }
}
