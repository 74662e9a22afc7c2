using UnityEngine;

/// <summary>
/// Simple extension to AudioTrigger2D that adds reverb parameters for in and outside.
/// </summary>
public class ReverbTrigger2D : AudioTrigger2D
{
    [SerializeField]
    private int _reverbSettingsIndexOutside;

    [SerializeField]
    private int _reverbSettingsIndexInside;

    private ReverbFilterFader.ReverbSettings _outside;
    private ReverbFilterFader.ReverbSettings _inside;

    protected override void Start()
    {
        base.Start();

        // The indices must be valid positions in the fader's Settings, or this lookup throws at
        // Start.
        _outside = Singleton<ReverbFilterFader>.Instance.Settings[_reverbSettingsIndexOutside];
        _inside = Singleton<ReverbFilterFader>.Instance.Settings[_reverbSettingsIndexInside];
    }

    /// <summary>
    /// Only the distance is recalculated here; _volume is left at whatever the base trigger last
    /// set before it is passed to the fader.
    /// </summary>
    protected override void UpdateVolume(Transform transform1)
    {
        if (_spherical)
        {
            _currentDistance = Vector3.Distance(transform1.position, transform.position);
        }
        else
        {
            _currentDistance = _plane.GetDistanceToPoint(transform1.position);
            // Abs treats both sides of the plane alike, so the distance is the same in front of
            // and behind it.
            _currentDistance = Mathf.Abs(_currentDistance);
        }

        Singleton<ReverbFilterFader>.Instance.LerpTo(_outside, _inside, _volume);
    }
}
