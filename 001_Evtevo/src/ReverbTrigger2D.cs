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
        // The eased 0..1 value sets the blend weight, from the outside settings at maxDistanceScaled
        // toward the inside ones at the front edge.
        _volume = Ease(_fadeType, maxDistanceScaled - _currentDistance, maxDistanceScaled, 1f, 0f);

        Singleton<ReverbFilterFader>.Instance.LerpTo(_outside, _inside, _volume);
    }
}
