/*
 * Wires a single-stream gate prefab in Awake, searching inactive children too: the first
 * BubbleSource's stream-broken and spline-end triggers both go to the gate open/close object, the
 * two gate halves are cross-wired and share a pull point only when both are assigned, and all
 * trigger-volume sound players share the first AudioTrigger3D.
 */
using UnityEngine;
using GameMaster;

public class GateMultiPrefabSetup : MonoBehaviour {
	
	[SerializeField] private GameObject _gateTop;
	[SerializeField] private GameObject _gateBottom;
	[SerializeField] private GateOpenCloser _gateOpenCloseObject;
	[SerializeField] private Transform _pushPlugDirection;
	
	private void Awake()
	{
		// Indexing [0] throws if no BubbleSource exists; the same holds for the AudioTrigger3D
		// below and, when both halves are set, for each gate component.
		BubbleSource bubbleSource = GetComponentsInChildren<BubbleSource>(true)[0];
		bubbleSource.OnStreamBroken = _gateOpenCloseObject.gameObject;
		bubbleSource.DirectedBubbleEmitter.OnSplineEnd = _gateOpenCloseObject.gameObject;
		
		
		if (_gateTop != null && _gateBottom != null)
		{
			var isInside1 = _gateTop.GetComponentsInChildren<IsPlayerInsideCondition>(true)[0];
			var isInside2 = _gateBottom.GetComponentsInChildren<IsPlayerInsideCondition>(true)[0];
			OnPlayerTouch onPlayerTouch1 = _gateTop.GetComponentsInChildren<OnPlayerTouch>(true)[0];
			OnPlayerTouch onPlayerTouch2 = _gateBottom.GetComponentsInChildren<OnPlayerTouch>(true)[0];
			onPlayerTouch1.Conditions = GameMaster.MonoBehaviourExtensions.THToSingleArray(isInside2);
			onPlayerTouch2.Conditions = GameMaster.MonoBehaviourExtensions.THToSingleArray(isInside1);

			AddConstantForceToPickUp constantForce1 = _gateTop.GetComponentsInChildren<AddConstantForceToPickUp>(true)[0];
			AddConstantForceToPickUp constantForce2 = _gateBottom.GetComponentsInChildren<AddConstantForceToPickUp>(true)[0];
			constantForce1.PullPoint = _pushPlugDirection;
			constantForce2.PullPoint = _pushPlugDirection;
		}

		var sounds = GetComponentsInChildren<PlaySoundEffectWithTriggerVolume>(true);
		var at = GetComponentsInChildren<AudioTrigger3D>(true)[0];
		foreach (PlaySoundEffectWithTriggerVolume p in sounds)
		{
			p.AudioTrigger = at;
		}
	}
}
