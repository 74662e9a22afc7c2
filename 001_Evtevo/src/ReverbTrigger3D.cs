/*
 * Blends the shared reverb between two preset settings, picked by index, using the listener's
 * distance from this trigger. The result goes to ReverbFilterFader.LerpTo as the weight.
 */
using UnityEngine;

/// <summary>
/// Simple extension to AudioTrigger3D that adds reverb parameters for in and outside.
/// </summary>
public class ReverbTrigger3D : AudioTrigger3D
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

        // The indices are read once here, so changing them later has no effect.
        _outside = Singleton<ReverbFilterFader>.Instance.Settings[_reverbSettingsIndexOutside];
        _inside = Singleton<ReverbFilterFader>.Instance.Settings[_reverbSettingsIndexInside];
    }

    protected override void UpdateVolume(Transform transform1)
    {
        _currentDistance = Vector3.Distance(transform1.position, transform.position);
        // Example: with max 10, min 2 and the listener 6 units away, Ease receives 4 of a trigger
        // width of 8.
        float distanceTranslated = _maxDistance - _currentDistance;
        float triggerWidth = _maxDistance - _minDistance;

        _volume = Ease(_fadeType, distanceTranslated, triggerWidth, 1f, 0f);


        Singleton<ReverbFilterFader>.Instance.LerpTo(_outside, _inside, _volume);
    }
}
