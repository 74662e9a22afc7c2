/*
 * Drives a UISlider from the first overheat protection found under the beatmobile, inactive
 * children included. The object destroys itself when there is none.
 */
using UnityEngine;

public class BeatmobileGunOverheatDisplay : MonoBehaviour
{
    private BeatmobileGunOverheatProtection _overheatProtection;

    private UISlider _slider;

    void Start()
    {
        BeatmobileGunOverheatProtection[] overheats = PlayerInteractions.Instance.Beatmobile.GetComponentsInChildren<BeatmobileGunOverheatProtection>(true);
        if (overheats.Length == 0)
        {
            Destroy(gameObject);
        }
        else
        {
            _overheatProtection = overheats[0];
            _slider = GetComponent<UISlider>();
        }
    }

    void OnDestroy()
    {
    }

    void Update()
    {
        // Overheat runs from 0 (cool) to 1 (overheated), matching the slider's range.
        _slider.sliderValue = _overheatProtection.Overheat;
    }
}
