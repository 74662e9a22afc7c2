/*
 * Splits health across HealthCircle segments worth max health divided by their count. A full
 * segment shows only its glow. A partial segment shows its circle scaled by how full it is. An
 * empty segment shows only its dot. A glow alpha of 1 stands for "full", so tweens and triggers
 * fire only when a segment crosses in or out of that state.
 */
using UnityEngine;

public class HealthbarNew : MonoBehaviour
{
    [SerializeField]
    private HealthCircle[] _circles;

    [SerializeField]
    private GameObject _onHealthSegmentFull;

    [SerializeField]
    private GameObject _onHealthSegmentEmpty;

    private float _healthPerCircle;

    private Vector3 _maxScale = new Vector3(40.0f, 40.0f, 0.0f);
    private Vector3 _minScale = new Vector3(7.0f, 7.0f, 0.0f);

    private void Start()
    {
        _healthPerCircle = PlayerInteractions.Instance.MaxHealthPoints / _circles.Length;
    }

    private void Update()
    {
        float health = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.Health, this);
        int i = 0;

        while (health >= _healthPerCircle)
        {
            var circle = _circles[i].Glow;
            // The glow's alpha is the only record of whether this segment was full on the previous
            // frame.
            bool wasActive = circle.alpha >= 1.0f;
            circle.alpha = 1;
            if (!wasActive)
            {
                TweenTool.Play(_circles[i].Parent, 0, true, true);
                TriggerUtility.Trigger(_onHealthSegmentFull, this);
            }
            // The circle gets full scale here but is then hidden with alpha 0; only the glow shows
            // a full segment.
            _circles[i].Circle.transform.localScale = _maxScale;

            health -= _healthPerCircle;
            _circles[i].Circle.alpha = 0;
            _circles[i++].Dot.alpha = 0;
        }

        if (health > 0)
        {
            var circle = _circles[i].Glow;
            bool wasActive = circle.alpha >= 1.0f;
            circle.alpha = 0;
            if (wasActive)
            {
                TweenTool.Play(_circles[i].Parent, 1, true, true);
                TriggerUtility.Trigger(_onHealthSegmentEmpty, this);
            }

            // For example, with 20 health per circle, health 50 gives two full circles. The third
            // scales to 7 + (10 / 20) × 33 = 23.5.
            _circles[i].Circle.transform.localScale = Vector3.Lerp(_minScale, _maxScale, health / _healthPerCircle);
            _circles[i].Circle.alpha = 1;
            _circles[i++].Dot.alpha = 0;
        }

        while (i < _circles.Length)
        {
            var circle = _circles[i].Glow;
            bool wasActive = circle.alpha >= 1.0f;
            circle.alpha = 0;
            if (wasActive)
            {
                TweenTool.Play(_circles[i].Parent, 1, true, true);
                TriggerUtility.Trigger(_onHealthSegmentEmpty, this);
            }

            _circles[i].Circle.transform.localScale = _minScale;
            _circles[i].Circle.alpha = 0;
            // Empty segments show their dot and hide the circle.
            _circles[i++].Dot.alpha = 1;
        }
    }
}
