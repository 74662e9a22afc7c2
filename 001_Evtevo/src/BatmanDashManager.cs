/*
 * Selects the nearest enemy the player can dash to, refreshing the choice each time
 * DashTargetFound runs. The search narrows the enemies in a sphere around the player through a
 * fixed chain of filters: farther than a minimum distance, carrying a dashable OnBatmanDash,
 * inside a view cone around the last nonzero input direction, and reachable by a sphere cast. The
 * closest survivor becomes DashTarget, and a stage that leaves nothing clears the target.
 * SetDashTarget keeps the select and unselect callbacks paired, and the no-dash collider map lets
 * registered colliders count as hits on the target they are mapped to.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class BatmanDashManager : BBDashManagerBase< OnBatmanDash >
{
	static BatmanDashManager _instance;

	/// <summary>
	/// Inspector snapshots of each search stage; the search nulls them all first, so stages it
	/// never reached stay empty.
	/// </summary>
	[InspectorReadOnly, SerializeField] GameObject _dashObjectDebug;
	[SerializeField, InspectorReadOnly] GameObject[] _gameObjectsInRadiusDebug;
	[SerializeField,InspectorReadOnly] GameObject[] _gameObjectsNotTooNearDebug;
	[InspectorReadOnly, SerializeField] GameObject[] _dashableGameObjectsDebug;
	[SerializeField,InspectorReadOnly] GameObject[] _gameObjectsInFieldOfViewDebug;
	[InspectorReadOnly, SerializeField] GameObject[] _visibleGameObjectDebug;
	[SerializeField,InspectorReadOnly] GameObject _nearestObjectDebug;

	bool _onNote = false;
	int _preventComboDashEnemyDetectionAngle = 180;

	/// <summary>
	/// Per-object OnBatmanDash lookups, null results included, so GetComponent runs once per
	/// object.
	/// </summary>
	Dictionary<GameObject, OnBatmanDash> _cache = new Dictionary<GameObject, OnBatmanDash>();
	/// <summary>
	/// Collider-to-target map filled by RegisterDashNoObstacle; a sphere cast hit on such a
	/// collider counts as seeing its mapped target.
	/// </summary>
	Dictionary<Collider, GameObject> _noDashObjects = new Dictionary<Collider, GameObject>();

	public static BatmanDashManager Instance
	{
		get{ return _instance; }
	}

	public GameObject DashObjectDebug {
		get { 
			return _dashObjectDebug;
		}
	}

	public GameObject[] DashableGameObjectsDebug {
		get { 
			return _dashableGameObjectsDebug;
		}
	}

	public GameObject[] GameObjectsInFieldOfViewDebug {
		get { 
			return _gameObjectsInFieldOfViewDebug;
		}
	}

	public GameObject[] GameObjectsInRadiusDebug {
        get {
			return _gameObjectsInRadiusDebug;
		}
	}

	public GameObject[] GameObjectsNotTooNearDebug {
        get {
			return _gameObjectsNotTooNearDebug;
		}
	}

	public GameObject NearestObjectDebug {
		get { 
			return _nearestObjectDebug;
		}
	}

	public GameObject[] VisibleGameObjectDebug {
		get { 
			return _visibleGameObjectDebug;
		}
	}
	
	/// <summary>
	/// Runs a full search with the inspector-set radii and angle; true exactly when a target is
	/// left selected.
	/// </summary>
	override public bool DashTargetFound()
	{
		FindAndSelectNearestOtherEnemy(_detectionRadius, _minDetectionRadius, _maxTargetAngle);
		if(DashTarget != null)
		{
			return true;
		}
		return false;
	}

	protected override void FindAndSelectNearestOtherEnemy(float detectionRadius, float minDetectionRadius, float maxTargetAngle, GameObject ignoreSpecificGameobject = null, List<GameObject> checkEnemiesBetween = null)
	{
		_gameObjectsInRadiusDebug = null;
		_gameObjectsNotTooNearDebug = null;
		_dashableGameObjectsDebug = null;
		_gameObjectsInFieldOfViewDebug = null;
		_visibleGameObjectDebug = null;
		_nearestObjectDebug = null;

		// These early exits return before SetDashTarget, so the current DashTarget stays as it was
		// while the dash is locked, in the beatmobile, in a dialog or frozen.
		if (!SingletonAutoInstance<GlobalProgressManager>.Instance.GetSetting(GlobalProgressManager.Settings.BatmanDashUnlocked, false))
			return;

        if (PlayerInteractions.Instance.State == PlayerState.Beatmobile
                || Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsInDialog, this)
                || Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.Freeze, this))
			return;
		
        Vector3 playerPosition = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this);
		
		Vector3 playerDirection;

		// Touch reads the tap vector, other devices the direction input.
		if (InputDeviceManager.IsTouch)
		{
            playerDirection = Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeVector3.TapVector, this);
		}
		else
		{
            playerDirection = Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector, this);
		}


		// A zero input keeps the previous direction, so the cone stays aimed where the player last
		// pointed; storing it normalized lets IsInFOV treat the dot product as a cosine.
		if(playerDirection != Vector3.zero)
		{
			LastPlayerDirection = playerDirection.normalized;
		}


		GameObject[] gameObjectsInRadius = GameObjectsInRadius (playerPosition, detectionRadius);
		_gameObjectsInRadiusDebug = gameObjectsInRadius;

		if (gameObjectsInRadius == null || gameObjectsInRadius.Length == 0) 
		{
			SetDashTarget (null);
			return;
		}


		GameObject[] gameObjectsNotTooNear = GameObjectsNotTooNear (gameObjectsInRadius, playerPosition, minDetectionRadius);
		_gameObjectsNotTooNearDebug = gameObjectsNotTooNear;

		// GameObjectsNotTooNear returns an empty array rather than null, which the Length check
		// catches.
		if (gameObjectsNotTooNear == null || gameObjectsNotTooNear.Length == 0)
        {
			SetDashTarget (null);
			return;
		}


		GameObject[] batmanDashable = GetBatmanDashableObjects (gameObjectsNotTooNear);
		_dashableGameObjectsDebug = batmanDashable;

		if (batmanDashable == null || batmanDashable.Length == 0) 
		{
			SetDashTarget (null);
			return;
		}

		
		// maxTargetAngle is a half-angle, doubled here because IsInFOV halves the full cone again;
		// e.g. 30 becomes 60 and the cut-off stays 30 degrees either side.
		GameObject[] gameObjectsInFOV = GetGameObjectsInFieldOfView (playerPosition, LastPlayerDirection, maxTargetAngle * 2f, batmanDashable);
		_gameObjectsInFieldOfViewDebug = gameObjectsInFOV;

		if (gameObjectsInFOV == null || gameObjectsInFOV.Length == 0)
        {
			SetDashTarget (null);
			return;
		}


		GameObject[] visible = GetVisibleGameObjects (playerPosition, gameObjectsInFOV);
		_visibleGameObjectDebug = visible;

		if (visible == null || visible.Length == 0) 
		{
			SetDashTarget (null);
			return;
		}


		GameObject nearest = GetNearestGameObject(playerPosition, visible);
		_nearestObjectDebug = nearest;

		if (nearest == null) 
		{
			SetDashTarget (null);
			return;
		}

		SetDashTarget (nearest);
	}

	/// <summary>
	/// Changes the target with paired callbacks: the old target is always unselected, the new one
	/// is only highlighted on non-touch devices, and setting the same target again does nothing.
	/// </summary>
	void SetDashTarget(GameObject newDashTarget)
	{
		if (newDashTarget == DashTarget) {
			return;
		}
		if (newDashTarget == null)
        {
			if (DashTarget != null)
            {
				GetBatmanDashComponent(DashTarget).OnUnselectedAsTarget ();
			}
		} 
		else 
		{
			if (DashTarget != null)
            {
				GetBatmanDashComponent(DashTarget).OnUnselectedAsTarget ();
			}

			if (!InputDeviceManager.IsTouch)
			{
				GetBatmanDashComponent(newDashTarget).OnSelectedAsTarget ();
			}
		}

		_dashObjectDebug = newDashTarget;
		DashTarget = newDashTarget;
	}

	OnBatmanDash GetBatmanDashComponent(GameObject o)
	{
		OnBatmanDash batmanDash;

		if (!_cache.TryGetValue (o, out batmanDash)) {
			batmanDash = o.GetComponent <OnBatmanDash> ();
			_cache.Add (o, batmanDash);
		}
		return batmanDash;
	}

	GameObject[] GameObjectsInRadius(Vector3 playerPosition, float powerLevel)
	{
		// Only colliders on the enemy layers are collected; an object with several colliders
		// appears once per collider.
		Collider[] cols = Physics.OverlapSphere (playerPosition, powerLevel, _layerEnemies.value);

		if (cols.Length == 0)
			return null;
		
		GameObject[] objects = new GameObject[cols.Length];

		for(int i = 0; i < cols.Length; ++i)
		{
			objects [i] = cols[i].gameObject;
		}

		return objects;
	}

	GameObject[] GameObjectsNotTooNear(GameObject[] objects, Vector3 playerPosition, float minDistance)
	{
		GameObject[] goodObjects = new GameObject[objects.Length];
		int goodObjectsIndex = 0;

		for (int i = 0; i < objects.Length; ++i)
        {
			// Strictly greater, so an object exactly at minDistance is dropped; with minDistance 0
			// only objects sitting at the player's position are.
			float distance = Vector3.Distance(playerPosition, objects[i].transform.position);

			if (distance > minDistance)
            {
				goodObjects[goodObjectsIndex++] = objects[i];
			}
		}

		GameObject[] returnObjects = new GameObject[goodObjectsIndex];

		for (int i = 0; i < goodObjectsIndex; ++i)
        {
			returnObjects[i] = goodObjects[i];
		}

		return returnObjects;
	}

	GameObject[] GetBatmanDashableObjects(GameObject[] objects)
	{
		if (objects == null || objects.Length == 0)
		{
			return null;
		}

		GameObject[] goodObjects = new GameObject[objects.Length];
		int goodObjectsIndex = 0;

		for (int i = 0; i < objects.Length; ++i) 
		{
			OnBatmanDash batmanDash = GetBatmanDashComponent(objects [i]);

				// Dashable is read on every search, so an enemy can become a target or stop being
				// one between frames.
				if (batmanDash != null && batmanDash.Dashable)
				{
					goodObjects[goodObjectsIndex] = objects[i];

					goodObjectsIndex = goodObjectsIndex + 1;
				}
		}

		if (goodObjectsIndex == 0) {
			return null;
		}

		GameObject[] returnObjects = new GameObject[goodObjectsIndex];

		for (int i = 0; i < goodObjectsIndex; ++i) {
			returnObjects [i] = goodObjects[i].gameObject;
		}

		return returnObjects;
	}

	GameObject[] GetGameObjectsInFieldOfView(Vector3 playerPosition, Vector3 playerDirection, float fielOfView, GameObject[] targetObjects)
	{
		if (targetObjects == null || targetObjects.Length == 0) 
		{
			return null;
		}

		GameObject[] goodObjects = new GameObject[targetObjects.Length];
		int goodObjectsIndex = 0;

		for (int i = 0; i < targetObjects.Length; ++i) 
		{
			if (IsInFOV (playerPosition, playerDirection, targetObjects[i].transform.position, fielOfView)) 
			{
				goodObjects [goodObjectsIndex++] = targetObjects[i];
			}
		}

		if (goodObjectsIndex == 0) {
			return null;
		}

		GameObject[] returnObjects = new GameObject[goodObjectsIndex];

		for (int i = 0; i < goodObjectsIndex; ++i) {
			returnObjects [i] = goodObjects [i];
		}
			
		return returnObjects;
	}

	bool IsInFOV(Vector3 playerPosition, Vector3 playerDirection, Vector3 targetPosition, float fov)
	{
		// With both vectors unit length the dot is the cosine of the angle between aim and target;
		// e.g. fov 60 gives cos 30° ≈ 0.866, so a target 40 degrees off (0.766) fails.
		Vector3 normDir = targetPosition - playerPosition;
		normDir.Normalize ();

		float dot = Vector3.Dot (playerDirection, normDir);

		if (dot >= Mathf.Cos ((fov * Mathf.Deg2Rad) / 2f)) {
			return true;
		}

		return false;
	}

	GameObject[] GetVisibleGameObjects(Vector3 playerPosition, GameObject[] targets)
	{
		if (targets == null || targets.Length == 0) {
			return null;
		}

		GameObject[] goodObjects = new GameObject[targets.Length];
		int goodObjectsIndex = 0;

		for (int i = 0; i < targets.Length; ++i) 
		{
			if(IsInLineOfSight(playerPosition, targets[i]))
			{
				goodObjects[goodObjectsIndex++] = targets[i];
			}
		}

		if (goodObjectsIndex == 0) {
			return null;
		}

		GameObject[] returnObjects = new GameObject[goodObjectsIndex];

		for (int i = 0; i < goodObjectsIndex; ++i) {
			returnObjects [i] = goodObjects [i];
		}
			
		return returnObjects;
	}

	bool IsInLineOfSight(Vector3 playerPosition, GameObject target)
	{
		RaycastHit hit;
		// Obstacles and enemies both block, so a nearer enemy in the way hides the one behind it.
		int layerMask = _layerObstacles.value | _layerEnemies.value;
		Vector3 dir = target.transform.position - playerPosition;

		// Sweeps a 0.5 radius sphere over the distance to the target's position; only the first
		// hit decides, and no hit at all means not visible.
		if(Physics.SphereCast(playerPosition, 0.5f, dir.normalized, out hit, dir.magnitude, layerMask))
		{
			if (hit.collider.gameObject == target) 
			{
				return true;
			}

			GameObject targetFromNoDash;
			_noDashObjects.TryGetValue (hit.collider, out targetFromNoDash);

			if (targetFromNoDash != null && targetFromNoDash == target)
			{
				return true;
			}
		}

		return false;
	}

	GameObject GetNearestGameObject(Vector3 playerPosition, GameObject[] gameObjects)
	{
		if (gameObjects == null || gameObjects.Length == 0) {
			return null;
		}

		// Linear scan that keeps the first of equally distant objects, since the comparison is
		// strict.
		GameObject nearest = gameObjects [0];
		for(int i = 1; i < gameObjects.Length; ++i)
		{
			Vector3 dirToNearest = nearest.transform.position - playerPosition;
			Vector3 dirToOther = gameObjects [i].transform.position - playerPosition;

			if (dirToOther.magnitude < dirToNearest.magnitude) 
			{
				nearest = gameObjects [i];
			}
		}

		return nearest;
	}
	
	/// <summary>
	/// Drops the target without calling OnUnselectedAsTarget or updating the debug field.
	/// </summary>
	void Clear()
	{
		DashTarget = null;
	}

	protected virtual void Awake()
	{
		// A second instance only logs and leaves the first one as Instance, yet still runs the
		// call below.
		if (_instance != null)
		{
			Debug.Log(string.Format("Multiple instances of script {0}!", GetType()), gameObject);
			Debug.Log("Other instance: " + _instance, _instance);
		}
		else
		{
			_instance = this;
		}

		// Has the base class collect enemies within _preventComboDashEnemyDetectionAngle;
		// ComboDashManager passes the resulting FoundEnemiesInAngle into its own search.
		ActivateFindAndStoreEnemiesInAngle (_preventComboDashEnemyDetectionAngle);


	}
	
	public virtual void OnDestroy()
	{
		// Only the registered instance clears the static, so a destroyed duplicate leaves it set.
		if (_instance == this)
		{
			_instance = null;
		}
	}

	/// <summary>
	/// Dictionary.Add throws if the collider is already registered, so a collider must be
	/// unregistered before it is registered again.
	/// </summary>
	public void RegisterDashNoObstacle(Collider c, GameObject dashTarget)
	{
		_noDashObjects.Add (c, dashTarget);
	}

	public void UnregisterDashNoObstacle(Collider c)
	{
		_noDashObjects.Remove (c);
	}

	public bool HasNoDash(Collider c)
	{
		return _noDashObjects.ContainsKey (c);
	}
}
