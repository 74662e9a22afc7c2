/*
 * Every 0.1 seconds while enabled, picks as dash target the nearest dashable enemy within an angle
 * of the player's last input direction. Candidates come from an overlap sphere on the enemy layer.
 * They are filtered by a minimum distance, an enabled component of type T and a clear line on the
 * obstacle layer, then sorted by distance. With non-touch input, the old and new targets are told
 * of a change; with touch input, the new target is only stored. Subclasses can call the search
 * with their own limits and request a list of all visible enemies inside a given cone.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BBDashManagerBase<T> : MonoBehaviour where T:OnDashBase {
    public float _detectionRadius = 30f;
    public float _minDetectionRadius = 5f;
    public float _maxTargetAngle = 30f;
    [SerializeField]
    protected LayerMask _layerEnemies;
    [SerializeField]
    protected LayerMask _layerObstacles;

    protected GameObject _dashTarget;
    private Vector3 _lastPlayerDirection;
    private List<GameObject> _foundEnemiesInAngle = new List<GameObject>();
    /// <summary>
    /// Holds half the angle given to ActivateFindAndStoreEnemiesInAngle. While it is 0,
    /// FoundEnemiesInAngle is left unchanged on every pass.
    /// </summary>
    private int _findVisibleEnemiesInAngleHalf = 0;
    private List<GameObject> _visibleDashableObjects = new List<GameObject>();
    private Coroutine _checkRoutine;
    private bool _started;

    public GameObject DashTarget {
        get { return _dashTarget; }
        protected set { _dashTarget = value; }
    }

    protected List<GameObject> VisibleDashableObjects
    {
        get { return _visibleDashableObjects; }
        set { _visibleDashableObjects = value; }
    }

    public List<GameObject> FoundEnemiesInAngle
    {
        get { return _foundEnemiesInAngle; }
    }

    public Vector3 LastPlayerDirection
    {
        get { return _lastPlayerDirection; }
        set { _lastPlayerDirection = value; }
    }

    protected void ActivateFindAndStoreEnemiesInAngle(int angle) {
        // Integer division: 45 gives 22, so the cone is 44 degrees wide.
        _findVisibleEnemiesInAngleHalf = angle / 2;
    }

    protected virtual void Start() {
        // OnEnable runs before Start, so _started keeps it from starting the loop the first time.
        // Later re-enables restart the loop, and the null checks prevent a second copy.
        _started = true;
        if (_checkRoutine == null)
            _checkRoutine = StartCoroutine(CheckForNearestTarget());
    }

    protected virtual void OnEnable() {
        if (_started && _checkRoutine == null)
            _checkRoutine = StartCoroutine(CheckForNearestTarget());
    }

    protected virtual void OnDisable() {
        if (_checkRoutine != null) {
            StopCoroutine(_checkRoutine);
            _checkRoutine = null;
        }
    }

    IEnumerator CheckForNearestTarget() {
        // The loop also ends once enabled is false. OnDisable stops it and clears the handle so
        // OnEnable can restart it.
        while (enabled) {
            FindAndSelectNearestOtherEnemy(_detectionRadius, _minDetectionRadius, _maxTargetAngle);
            yield return new WaitForSeconds(0.1f);
        }
    }
    
    protected virtual void FindAndSelectNearestOtherEnemy(float detectionRadius, float minDetectionRadius, float maxTargetAngle, GameObject ignoreSpecificGameobject = null, List<GameObject> checkEnemiesBetween = null) {
        Vector3 playerInput;

        if (InputDeviceManager.IsTouch)
            playerInput = Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeVector3.TapVector, this);
        else
            playerInput = Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector, this);

        // A zero input keeps the previous direction, so the target cone stays where the player
        // last aimed.
        if (playerInput != Vector3.zero)
            LastPlayerDirection = playerInput;

        Vector3 bbPosition = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this);

        var enemies = Physics.OverlapSphere(bbPosition, detectionRadius, _layerEnemies.value);

        var enemiesInReach = (from o in enemies
                              where o.gameObject != ignoreSpecificGameobject
                              select new
                              {
                                  o.gameObject,
                                  o.gameObject.transform.position,
                                  Distance = Vector3.Distance(o.transform.position, bbPosition)
                              }).Where(o =>
                              {
                                  T onDash = o.gameObject.GetComponent<T>();
                                  // True when an obstacle lies on the line to the enemy; such
                                  // enemies are excluded.
                                  var isBlockedFromPath = Physics.Raycast(bbPosition, (o.position - bbPosition).normalized, Vector3.Distance(o.position, bbPosition), _layerObstacles.value);

                                  // Enemies nearer than minDetectionRadius are skipped, so the
                                  // player does not target what is already close by.
                                  return o.Distance > minDetectionRadius
                                      && onDash != null && onDash.enabled && !isBlockedFromPath;
                              }).OrderBy(o => o.Distance
                              );

        // The query is lazy. This use and each later use rerun the filters and raycasts over the
        // overlap results.
        VisibleDashableObjects = enemiesInReach.Select(o => o.gameObject).ToList();

        if (_findVisibleEnemiesInAngleHalf > 0) {
            _foundEnemiesInAngle = 
                enemiesInReach.Where(o => Vector3.Angle(LastPlayerDirection, o.position - bbPosition) <= _findVisibleEnemiesInAngleHalf)
                .Select(o => o.gameObject).ToList();
        }

        // This is the first match in distance order, so it is the nearest enemy. Vector3.Angle is
        // unsigned, so maxTargetAngle applies to each side: with 30, an enemy 40 degrees off the
        // input is skipped.
        var selectEnemy = enemiesInReach.FirstOrDefault(o => Vector3.Angle(LastPlayerDirection, o.position - bbPosition) <= maxTargetAngle);
        // If any listed object is closer to the player's transform than the chosen enemy, no
        // target is chosen this pass.
        if (checkEnemiesBetween != null && selectEnemy != null) {
            var playerPosition = PlayerInteractions.Instance.Player.transform.position;
            var playerDashTargetDistance = Vector3.Distance(playerPosition, selectEnemy.position);
            if (checkEnemiesBetween.Any(o => Vector3.Distance(playerPosition, o.transform.position) < playerDashTargetDistance)) {
                selectEnemy = null;
            }
        }

        if (selectEnemy != null) {
            var goSelectEnemy = selectEnemy.gameObject;
            // Returning on an unchanged target makes the select callbacks fire only when the
            // target changes.
            if (_dashTarget == goSelectEnemy) return;

            if (!InputDeviceManager.IsTouch) {
                if (_dashTarget != null) {
                    var oldTargetDash = _dashTarget.GetComponent<T>();
                    if (oldTargetDash != null)
                        oldTargetDash.OnUnselectedAsTarget();
                }

                var newTargetDash = goSelectEnemy.GetComponent<T>();
                if (newTargetDash != null) {
                    _dashTarget = goSelectEnemy;
                    newTargetDash.OnSelectedAsTarget();
                }
            }
            else {
                var newTargetDash = goSelectEnemy.GetComponent<T>();
                if (newTargetDash != null) {
                    _dashTarget = goSelectEnemy;
                }
            }
        }
        else {
            // Losing every candidate clears the target and notifies it, on touch input as well.
            if (_dashTarget != null) {
                var oldTargetDash = _dashTarget.GetComponent<T>();
                if (oldTargetDash != null)
                    oldTargetDash.OnUnselectedAsTarget();
                _dashTarget = null;
            }
        }
    }

    public virtual bool DashTargetFound() {
        // The base never reports a target; subclasses override this.
        return false;
    }
}
