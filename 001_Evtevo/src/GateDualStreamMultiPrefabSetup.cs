/*
 * Wires a two-stream gate prefab together in Awake: each of the first two active BubbleSources
 * gets its own stream-broken and spline-end trigger objects, each gate half's touch trigger is
 * conditioned on the player being inside the other half, both halves pull toward one shared point,
 * and every trigger-volume sound player is given the first AudioTrigger3D found.
 */
using UnityEngine;
using GameMaster;

public class GateDualStreamMultiPrefabSetup : MonoBehaviour {
	
	[SerializeField] private GameObject _gateTop;
	[SerializeField] private GameObject _gateBottom;
	[SerializeField] private GameObject _onBubbleReachEnd1;
	[SerializeField] private GameObject _onBubbleReachEnd2;
	[SerializeField] private GameObject _onStreamBroken1;
	[SerializeField] private GameObject _onStreamBroken2;
	[SerializeField] private Transform _pushPlugDirection;
	
	private void Awake()
	{
		// Only active children are searched, and at least two BubbleSources must be present or the
		// indexing below throws.
		BubbleSource[] bubbleSources = GetComponentsInChildren<BubbleSource>();
		bubbleSources[0].OnStreamBroken = _onStreamBroken1.gameObject;
		bubbleSources[0].DirectedBubbleEmitter.OnSplineEnd = _onBubbleReachEnd1.gameObject;
		bubbleSources[1].OnStreamBroken = _onStreamBroken2.gameObject;
		bubbleSources[1].DirectedBubbleEmitter.OnSplineEnd = _onBubbleReachEnd2.gameObject;
		
		
		var isInside1 = _gateTop.GetComponentInChildren<IsPlayerInsideCondition>();
		var isInside2 = _gateBottom.GetComponentInChildren<IsPlayerInsideCondition>();
		OnPlayerTouch onPlayerTouch1 = _gateTop.GetComponentInChildren<OnPlayerTouch>();
		OnPlayerTouch onPlayerTouch2 = _gateBottom.GetComponentInChildren<OnPlayerTouch>();
		// Cross-wired: the top's touch trigger checks the bottom's inside condition and the
		// bottom's checks the top's.
		onPlayerTouch1.Conditions = GameMaster.MonoBehaviourExtensions.THToSingleArray(isInside2);
		onPlayerTouch2.Conditions = GameMaster.MonoBehaviourExtensions.THToSingleArray(isInside1);
		
		AddConstantForceToPickUp constantForce1 = _gateTop.GetComponentInChildren<AddConstantForceToPickUp>();
		AddConstantForceToPickUp constantForce2 = _gateBottom.GetComponentInChildren<AddConstantForceToPickUp>();
		constantForce1.PullPoint = _pushPlugDirection;
		constantForce2.PullPoint = _pushPlugDirection;

		var sounds = GetComponentsInChildren<PlaySoundEffectWithTriggerVolume>();
		var at = GetComponentInChildren<AudioTrigger3D>();
		foreach (PlaySoundEffectWithTriggerVolume p in sounds)
		{
			p.AudioTrigger = at;
		}
	}
}
