/*
 * Sphere-casts forward to find the nearest TargetHighlightable. It highlights that target,
 * unhighlights the previous one, and raises found and lost events plus on and off triggers.
 * Trigger toggles an activated state: while activated, the held target is grabbed, newly found
 * targets are grabbed and lost ones are released. Checks run in FixedUpdate after more than 0.02
 * of Time.time while activated, and at random 1 to 2 second intervals otherwise.
 * TargetHighlightable reads IsActivated and LastHighlightTarget to pass grab and release along
 * chains.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Evtevo.TriggerSystem;
using Random = UnityEngine.Random;

public class ToggleTargetHighlight : Action
{
    [SerializeField] private float _highlightDistance = 20f;
    public float HighlightDistance
    {
        get { return _highlightDistance; }
        set { _highlightDistance = value; }
    }

    /// <summary>
    /// Each DoCheckHighlight rebuilds these public lists: every hit object, then the kept hits'
    /// objects and their distances, all nearest first.
    /// </summary>
    public List<GameObject> _allObjectsSorted = new List<GameObject>();
    public List<GameObject> _validObjectsSorted = new List<GameObject>();
    public List<float> _validDistanceSorted = new List<float>();
    /// <summary>
    /// Hits on this TargetHighlightable are dropped like any other non-target hit unless they sit
    /// on the wall or foreground layer, so it neither becomes the target nor blocks one.
    /// </summary>
    [SerializeField] private TargetHighlightable _ignoreTargets;

    /// <summary>
    /// This is the limit for the dot product of this object's forward and the target's forward.
    /// Above it, the target faces too nearly the same way and is rejected, so 0.1 keeps only angles
    /// of about 84 degrees and more.
    /// </summary>
    private float _facingTowardsAngle = 0.1f;

    [SerializeField] private GameObject _onTargetOtherOn;
    [SerializeField] private GameObject _onTargetOtherOff;

    private TargetHighlightable _lastHighlightTarget;
    public TargetHighlightable LastHighlightTarget
    {
        get { return _lastHighlightTarget; }
    }

    private bool _isActivated = false;
    public bool IsActivated
    {
        get { return _isActivated; }
    }

    private float _lastRaycastTime = 0f;
    /// <summary>
    /// Time to wait before the next idle check. It starts between 0.5 and 1, then is redrawn
    /// between 1 and 2 after each idle check.
    /// </summary>
    private double _randomCheckTime = 0f;

    private List<RaycastHit> _raycastHits = new List<RaycastHit>();
    private List<RaycastHit> _validHits = new List<RaycastHit>();

    private int _wallLayer;
    private int _forgroundLayer;

    /// <summary>
    /// Found passes the new target's game object, and lost fires when the current target is
    /// dropped; both fire whether or not the component is activated.
    /// </summary>
    public event System.Action<GameObject> HighlightTargetFound;
    public event System.Action HighlightTargetLost;

    public float FacingTowardsAngle
    {
        get { return _facingTowardsAngle; }
    }

    void Start()
    {
        _isActivated = false;
        _randomCheckTime = Random.Range(.5f, 1f);
        DoCheckHighlight();
        _wallLayer = LayerMask.NameToLayer("Wall");
        _forgroundLayer = LayerMask.NameToLayer("Foreground");
    }


    /// <summary>
    /// Editor gizmo: an orange sphere shows the cast range, and a blue forward ray ends in a 4-unit
    /// arrowhead angled 20 degrees to each side.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(1f, .5f, 0f);
        Gizmos.DrawWireSphere(transform.position, HighlightDistance);

        Gizmos.color = new Color(.5f, .5f, 1f);

        var direction = transform.forward * HighlightDistance;

        Gizmos.DrawRay(transform.position, direction);

        float rayLength = 4;
        float angle = 20;

        if(direction != Vector3.zero) // if we have a non-zero direction then find the rotation
        {
            Vector3 rayRotatedLeft = Quaternion.LookRotation(direction)*Quaternion.Euler(0, 180 + angle, 0)*new Vector3(0, 0, 1);
            Vector3 rayRotatedRight = Quaternion.LookRotation(direction)*Quaternion.Euler(0, 180 - angle, 0)*new Vector3(0, 0, 1);

            Gizmos.DrawRay(transform.position + direction, rayRotatedLeft*rayLength);
            Gizmos.DrawRay(transform.position + direction, rayRotatedRight*rayLength);
        }

    }

    void FixedUpdate()
    {
        if (IsActivated)
        {
            // While activated, a check runs whenever more than 0.02 of Time.time has passed since
            // the last one.
            if(Time.time - _lastRaycastTime > 0.02f)
            {
                _lastRaycastTime = Time.time;
                DoCheckHighlight();                         
            }         
        }
        else
        {
            if(Time.time - _lastRaycastTime > _randomCheckTime)
            {
                _randomCheckTime = Random.Range(1f ,2f);
                _lastRaycastTime = Time.time;
                DoCheckHighlight();
            }
        }
    }

    /// <summary>
    /// Flips activation and then releases or grabs the held target, along with the chain behind it.
    /// The flag is cleared before releasing because TargetHighlightable fires its release trigger
    /// only while its parent's highlighter is not activated.
    /// </summary>
    public override void Trigger()
    {
        if(IsActivated)
        {
            _isActivated = false;

            if(LastHighlightTarget != null)
                LastHighlightTarget.TargeterRelease(new List<TargetHighlightable>());
        }
        else
        {
            _isActivated = true;

            if(LastHighlightTarget != null)
                LastHighlightTarget.TargeterGrab(new List<TargetHighlightable>());
        }
    }

    private void DoCheckHighlight()
    {

        _raycastHits.Clear();
        // Casts a sphere of radius 0.5 along forward, up to HighlightDistance, and copies the hits
        // into a reused list.
        _raycastHits.AddRange(Physics.SphereCastAll(transform.position, 0.5f, transform.forward, HighlightDistance));
        // SortByDistance puts the nearest hit first.
        _raycastHits.Sort(SortByDistance);

        _allObjectsSorted = _raycastHits.Select(o => o.collider.gameObject).ToList();

        _validHits.Clear();
        // Starts from every hit and then removes the ones that can neither block nor be targeted.
        _validHits.AddRange(_raycastHits);

        foreach(var hit in _raycastHits)
        {
            var highlightable = hit.collider.GetComponent<TargetHighlightable>();

            // Keeps wall and foreground hits, which can block targets behind them, and
            // TargetHighlightable hits other than _ignoreTargets. Everything else is removed and
            // seen through.
            if(hit.collider.gameObject.layer == _forgroundLayer 
                || hit.collider.gameObject.layer == _wallLayer 
                || (highlightable != null && highlightable != _ignoreTargets)) continue;

            _validHits.Remove(hit);
        }

        _validObjectsSorted = _validHits.Select(o => o.collider.gameObject).ToList();
        _validDistanceSorted = _validHits.Select(o => o.distance).ToList();

        if(_validHits.Count > 0)
        {
            // Only the nearest kept hit counts, so a wall in front yields no TargetHighlightable
            // and any target behind it is not chosen.
            var targetHighlightable = _validHits[0].collider.GetComponent<TargetHighlightable>();

            if(targetHighlightable == _ignoreTargets)
                targetHighlightable = null;

            if(targetHighlightable != null)
            {
                // For example, equal forwards give a dot of 1 and the target is rejected, while a
                // target facing back toward this object gives -1 and is kept.
                var dot = Vector3.Dot(transform.forward, targetHighlightable.transform.forward);
                if(dot > FacingTowardsAngle)
                {
                    targetHighlightable = null;
                }
            }

            // Losing runs before finding, so a switch from A to B raises lost for A and then found
            // for B. _lastHighlightTarget still holds A during OnHighlightTargetLost, which
            // releases it.
            if(LastHighlightTarget != null && LastHighlightTarget != targetHighlightable)
            {
                OnHighlightTargetLost();
                LastHighlightTarget.Highlight(false);
                _lastHighlightTarget = null;
            }

            // This compares against the field, which is already null if the old target was just
            // dropped. An unchanged target passes neither branch, so nothing fires again.
            if(targetHighlightable != null && _lastHighlightTarget != targetHighlightable)
            {
                OnHighlightTargetFound(targetHighlightable);
                targetHighlightable.Highlight(true);
                _lastHighlightTarget = targetHighlightable;
            }
        }
        else if(LastHighlightTarget != null)
        {
            // When no hits are kept at all, the current target is dropped.
            OnHighlightTargetLost();
            LastHighlightTarget.Highlight(false);
            _lastHighlightTarget = null;
        }
    }

    /// <summary>
    /// Sorts ascending by distance and returns 1 for equal distances instead of 0.
    /// </summary>
    private int SortByDistance(RaycastHit x, RaycastHit y)
    {
        if(x.distance < y.distance)
        {
            return -1;
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// When activated, grabs the newly found target first, then fires the on trigger and the found
    /// event with the target's game object.
    /// </summary>
    protected virtual void OnHighlightTargetFound(TargetHighlightable obj)
    {
        if (IsActivated)
        {
            obj.TargeterGrab(new List<TargetHighlightable>());
        }

        _onTargetOtherOn.Trigger(this);

        if(HighlightTargetFound != null)
            HighlightTargetFound(obj.gameObject);
    }

    protected virtual void OnHighlightTargetLost()
    {
        // Relies on _lastHighlightTarget still holding the old target, because both callers clear
        // it only after this returns.
        if(IsActivated)
            _lastHighlightTarget.TargeterRelease(new List<TargetHighlightable>());

        _onTargetOtherOff.Trigger(this);

        if(HighlightTargetLost != null)
            HighlightTargetLost();
    }
}
