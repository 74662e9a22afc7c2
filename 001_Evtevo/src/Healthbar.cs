/*
 * Shows player health as a row of sliders, each worth max health divided by the slider count.
 * Every frame it fills whole segments first, then one partial segment, then empties the rest. A
 * segment's "Highlight" child marks it full. A tween and the full or empty trigger fire only when
 * that highlight changes. For example, max 100 with four sliders gives 25 each, so health 60 shows
 * two full, the third at 0.4 and the fourth at 0.
 */
using System.Linq;
using UnityEngine;

public class Healthbar : MonoBehaviour
{
    [SerializeField]
    private UISlider[] _sliders;

    [SerializeField]
    private GameObject _onHealthSegmentFull;

    [SerializeField]
    private GameObject _onHealthSegmentEmpty;

    private GameObject[] _highlights;

    private float _healthPerSlider;

    private void Start()
    {
        _healthPerSlider = PlayerInteractions.Instance.MaxHealthPoints / _sliders.Length;
        // Every slider needs a child named "Highlight"; otherwise .gameObject is read from null
        // and throws.
        _highlights = _sliders.Select(o => o.transform.FindChild("Highlight").gameObject).ToArray();
    }

    private void Update()
    {
        float health = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.Health, this);
        int i = 0;

        while (health >= _healthPerSlider)
        {
            var highlight = _highlights[i];
            bool wasEnabled = highlight.activeSelf;
            highlight.SetActive(true);
            if (!wasEnabled)
            {
                TweenTool.Play(_sliders[i].gameObject, 0, true, true);
                TriggerUtility.Trigger(_onHealthSegmentFull, this);
            }

            _sliders[i++].sliderValue = 1;

            health -= _healthPerSlider;
        }

        // A partly filled segment is not full, so it loses its highlight just like an empty one.
        if (health > 0)
        {
            var highlight = _highlights[i];
            bool wasEnabled = highlight.activeSelf;
            highlight.SetActive(false);
            if (wasEnabled)
            {
                TweenTool.Play(_sliders[i].gameObject, 1, true, true);
                TriggerUtility.Trigger(_onHealthSegmentEmpty, this);
            }

            _sliders[i++].sliderValue = health / _healthPerSlider;
        }

        while (i < _sliders.Length)
        {
            var highlight = _highlights[i];
            bool wasEnabled = highlight.activeSelf;
            highlight.SetActive(false);
            if (wasEnabled)
            {
                TweenTool.Play(_sliders[i].gameObject, 1, true, true);
                TriggerUtility.Trigger(_onHealthSegmentEmpty, this);
            }

            _sliders[i++].sliderValue = 0;
        }
    }
}
