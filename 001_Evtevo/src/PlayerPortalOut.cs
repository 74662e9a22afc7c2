/*
 * Throws the player out of a portal that belongs to a Blower higher up in the hierarchy. On start
 * it finds the nearest Blower ancestor and that blower's audio track, and it registers with the
 * track while enabled. HandOverPlayer schedules the blower's spit-out animation and then the
 * release itself. The release raises SpitOut, frees and shows the player, and launches the player
 * away from the blower.
 */
using System;
using UnityEngine;

public class PlayerPortalOut : MonoBehaviour
{
    /// <summary>
    /// Raised first during SpitPlayerOut, before the player is released.
    /// </summary>
    public event Action SpitOut;

    [SerializeField]
    private float _adjustToAnimationTime;
    [SerializeField]
    private float _spitOutDelay = 2f;
    [SerializeField]
    private float _jumpVelocity = 5f;

    [SerializeField]
    private GameObject _onSpitOut;

    public AudioTrack Track
    {
        get
        {
            return _track;
        }
    }

    private Blower _blower;
    private AudioTrack _track;

    /// <summary>
    /// Copying to a local guards against the event being emptied between the null check and the
    /// call.
    /// </summary>
    protected virtual void OnSpitOut()
    {
        Action action = SpitOut;
        if (action != null)
            action();
    }

    public void Start()
    {
        _blower = GetBlowerScript(transform.parent);
        _track = _blower.Track;
    }

    /// <summary>
    /// Walks up the parent chain recursively and returns the first Blower found. Reaching the root
    /// without one logs an error and returns null.
    /// </summary>
    public Blower GetBlowerScript(Transform parent)
    {
        if (parent == null)
        {
            Debug.LogError("No Blower Script found", gameObject);
            return null;
        }

        if (parent.GetComponent<Blower>() != null)
        {
            return parent.GetComponent<Blower>();
        }

        return GetBlowerScript(parent.parent);
    }

    public void OnEnable()
    {
        // Unity calls OnEnable before Start, so the track may not be cached yet and is looked up
        // here.
        if (Track == null)
        {
            _track = GetBlowerScript(transform.parent).Track;
        }

        // Registered while enabled; OnDisable undoes this with the same 0f argument.
        Track.Register(this, 0f);
    }

    public void OnDisable()
    {
        if (Track == null)
        {
            _track = GetBlowerScript(transform.parent).Track;
        }

        Track.Remove(this, 0f);
    }

    private void SpitPlayerOut()
    {
        OnSpitOut();

        PlayerInteractions.Instance.FreezePlayer(gameObject, false, -1f, true);
        PlayerInteractions.Instance.HidePlayer(false);

        Singleton<PlayerPollingStation>.Instance.Input.Set(BBInputPollingTypeBool.IsUseButtonUsable, true, this);

        if (_onSpitOut != null)
        {
            TriggerUtility.Trigger(_onSpitOut, this);
        }

        // The direction points from the blower to this portal, and it is normalized, so only
        // _jumpVelocity sets the speed.
        var direction = transform.position - _blower.transform.position;
        PlayerInteractions.Instance.SetExternalJumpVelocity(direction.normalized, _jumpVelocity);
    }

    public void HandOverPlayer()
    {
        // The animation must not need to start before the hand-over; if it would, an error is
        // logged and nothing is scheduled.
        if ((_spitOutDelay - _adjustToAnimationTime) < 0)
        {
            Debug.LogError("Spit Out Delay smaller than adjust Animation time");
            return;
        }

        // Example: a delay of 2 and an adjust time of 0.5 start the animation at 1.5 s and release
        // the player at 2 s.
        this.DelayExec(_spitOutDelay - _adjustToAnimationTime, () => {
            _blower.PlaySpitOutAnimation();
        });

        this.DelayExec(_spitOutDelay, () => {
            SpitPlayerOut();
        });
    }
}
