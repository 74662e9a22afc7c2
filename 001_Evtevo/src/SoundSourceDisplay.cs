/*
 * Shows a sound-source sprite while the player's SoundSourceTimer is above zero and fills each
 * white line with the elapsed share of the first timer value seen, hiding the sprite and emptying
 * the lines once the timer reaches zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundSourceDisplay : MonoBehaviour
{
    [SerializeField]
    private GameObject _soundSourceSprite;

    [SerializeField]
    private List<UIFilledSprite> _whiteLines;

    private bool _active;
    private float _totalTime;
    private float _timeElapsed;

    private void Update()
    {
        var value = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.SoundSourceTimer, this);
        if (value > 0 && !_active)
        {
            _active = true;
            _totalTime = value;
            _timeElapsed = 0;

            _soundSourceSprite.SetActive(true);
        }
        else if (value <= float.Epsilon && _active)
        {
            _active = false;

            foreach (var whiteLine in _whiteLines)
            {
                whiteLine.fillAmount = 0;
            }

            _soundSourceSprite.SetActive(false);
        }
        else if (_active)
        {
            _timeElapsed += Time.deltaTime;
            // Example: a first value of 4 with 1 second elapsed gives f 0.25 on every line.
            var f = _timeElapsed/_totalTime;

            foreach (var whiteLine in _whiteLines)
            {
                whiteLine.fillAmount = f;
            }
        }
    }
}
