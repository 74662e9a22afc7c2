/*
 * As the player nears this object it eases a factor from 0 at _maxDistance to 1 at _minDistance
 * and uses it to lower the camera toward _minCameraHeight, slow time toward _minTimeFactor and
 * fade in a white panel; reaching 1 fires _onCloseEnough once. Start adds a sphere trigger of
 * radius _maxDistance, OnTriggerStay computes the factor, Update applies it, and OnTriggerExit
 * restores the camera and time scale.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class SpecialEndFade : MonoBehaviour
{
    [SerializeField]
    private int _maxDistance = 20;
    [SerializeField]
    private int _minDistance = 10;
    [SerializeField]
    private GameObject _onCloseEnough;
    [SerializeField]
    private float _minTimeFactor = 0.5f;
    [SerializeField]
    private float _minCameraHeight = 5;
    [SerializeField]
    private float _cameraHeightSpeed = 50;
    [SerializeField]
    private EaseType _easeType;
    private UIPanel _whiteFadePanel;
    private float _currentDistance;
    private SphereCollider _spCollider;
    private float _dist;
    private float _startCameraHeight;
    private float _cameraHeightDiff;
    private bool _closeTriggered;

    private void OnTriggerEnter(Collider other)
    {
        // The enabled checks are needed because Unity still sends trigger messages to disabled
        // components.
        if (enabled)
        {
            // Camera height 25 and _minCameraHeight 5 give a difference of 20, which Update scales
            // by the factor.
            _startCameraHeight = Singleton<CameraMovement>.Instance.transform.position.y;
            _cameraHeightDiff = _startCameraHeight - _minCameraHeight;
            Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesFloat.OverrideMaxSpeedHeight, _cameraHeightSpeed, this);
            NGUITools.SetActive(_whiteFadePanel.gameObject, true);
            _whiteFadePanel.GetComponentInChildren<UISprite>().color = Color.white;
            _whiteFadePanel.alpha = 0;
        }
    }

    protected virtual void OnTriggerStay(Collider other)
    {
        if (enabled)
        {
            // No collider test is made, so any collider that produces trigger callbacks here
            // drives the fade.
            UpdateVolume(other.gameObject.transform);
        }
    }

    protected void SetCollider(int maxDistance)
    {
        _spCollider = gameObject.AddComponent<SphereCollider>();
        _spCollider.center = Vector3.zero;
        _spCollider.radius = maxDistance;
        _spCollider.isTrigger = true;
    }

    protected float Ease(EaseType type, float t, float d, float c = 1, float b = 0)
    {
        // Negative t, a point beyond _maxDistance, becomes 0; inside _minDistance t exceeds d, and
        // the final Clamp01 caps the result at 1. An unlisted EaseType yields 0.
        if (t < 0)
        {
            t = 0;
        }
        float returnValue = 0;
        switch (type)
        {
            case EaseType.Linear:
                returnValue = EaseLinear(t, d, c, b);
                break;
            case EaseType.Quadratic:
                returnValue = EaseQuadratic(t, d, c, b);
                break;
            case EaseType.Cubic:
                returnValue = EaseCubic(t, d, c, b);
                break;
            case EaseType.Quartic:
                returnValue = EaseQuartic(t, d, c, b);
                break;
        }
        return Mathf.Clamp01(returnValue);
    }

    private float EaseLinear(float t, float d, float c = 1, float b = 0)
    {
        t /= d;
        return c * t + b;
    }

    private float EaseQuadratic(float t, float d, float c = 1, float b = 0)
    {
        t /= d;
        return c * t * t + b;
    }

    private float EaseCubic(float t, float d, float c = 1, float b = 0)
    {
        t /= d;
        return c * t * t * t + b;
    }

    private float EaseQuartic(float t, float d, float c = 1, float b = 0)
    {
        t /= d;
        return c * t * t * t * t + b;
    }

    private void UpdateVolume(Transform transform1)
    {
        _currentDistance = Vector3.Distance(transform1.position, transform.position);
        // Example: max 20, min 10 and distance 15 give t 5 and d 10, so Linear yields 0.5 and
        // Quadratic 0.25.
        var t = _maxDistance - _currentDistance;
        var d = _maxDistance - _minDistance;

        _dist = Ease(_easeType, t, d, 1, 0);
    }

    protected virtual void OnTriggerExit(Collider other)
    {
        if (enabled)
        {
            // Zeroing the factor stops Update from reapplying camera height, time scale and alpha,
            // so the values set here stick.
            _dist = 0;
            Singleton<CameraMovement>.Instance.OverrideTargetHeight(-1);
            Time.timeScale = 1;
            Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesFloat.OverrideMaxSpeedHeight, -1, this);
        }
    }

    protected virtual void Start()
    {
        gameObject.layer = LayerMask.NameToLayer("PlayerTrigger");
        _whiteFadePanel = GameObject.FindGameObjectWithTag("PanelFade").GetComponent<UIPanel>();
        SetCollider(_maxDistance);
    }

    private void Update()
    {
        if (_dist > 0)
        {
            Singleton<CameraMovement>.Instance.OverrideTargetHeight(_startCameraHeight - _cameraHeightDiff * _dist);
            Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesFloat.OverrideMaxSpeedHeight, _cameraHeightSpeed, this);
            // Factor 0.5 with _minTimeFactor 0.5 gives a time scale of 0.75; at factor 1 it
            // reaches _minTimeFactor.
            Time.timeScale = 1 - _dist * (1 - _minTimeFactor);
            _whiteFadePanel.alpha = _dist;

            // _closeTriggered is never reset, so _onCloseEnough fires at most once per instance.
            if (_dist >= 1 && !_closeTriggered)
            {
                TriggerUtility.Trigger(_onCloseEnough, this);
                _closeTriggered = true;
            }
        }
    }

    private void SetGizmoDistance()
    {
        // Called from OnDrawGizmos; rewrites the serialized distances so that 0 is at most min and
        // min at most max, then places _currentDistance in that range, using max when it is 0 or
        // beyond max.
        _maxDistance = Mathf.Max(_maxDistance, 0);
        _minDistance = Mathf.Max(_minDistance, 0);
        _minDistance = Mathf.Min(_minDistance, _maxDistance);

        if (_currentDistance <= 0 || _currentDistance > _maxDistance)
        {
            _currentDistance = _maxDistance;
        }

        if (_currentDistance <= _minDistance)
        {
            _currentDistance = _minDistance;
        }
    }

    protected void OnDrawGizmos()
    {
        SetGizmoDistance();

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, _minDistance);

        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(transform.position, _maxDistance);

        // The blue sphere's opacity grows from 0.5 to 1 with the factor.
        Gizmos.color = new Color(0, 0, 1, 0.5f + _dist / 2);
        Gizmos.DrawWireSphere(transform.position, _currentDistance);
    }
}
