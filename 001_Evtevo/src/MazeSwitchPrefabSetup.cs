/*
 * In Awake, wires a main switch and two sub-switches inside one prefab. The punch hit on each
 * wrapper is relayed to its onHit child. The main onHit child also gets a GameObjectActivator in
 * OneEnable mode that targets the main punch object, and the main Activate object is hidden. The
 * first two PlayAnimation components under the main onHit are pointed at the A and B switch
 * animations.
 */
using System.Linq;
using UnityEngine;

public class MazeSwitchPrefabSetup : MonoBehaviour
{
	[SerializeField]
	private GameObject _switchMainWrapper;

	[SerializeField]
	private GameObject _switchAWrapper;

	[SerializeField]
	private GameObject _switchBWrapper;

	[SerializeField]
	private string _onHitObjectName = "onHit";

	[SerializeField]
	private string _mainSwitchActivateObjectName = "Activate";

	private void Awake()
	{
		SetOnHitRelay(_switchMainWrapper);
		SetOnHitRelay(_switchAWrapper);
		SetOnHitRelay(_switchBWrapper);
		GameObjectActivator gameObjectActivator = _switchMainWrapper.transform.Find(_onHitObjectName).gameObject.AddComponent<GameObjectActivator>();
		gameObjectActivator.Objects = _switchMainWrapper.GetComponentInChildren<OnPunch>().gameObject.THToSingleArray();
		gameObjectActivator.State = ToggleType.OneEnable;
		// First throws if no activator has this name.
		_switchMainWrapper.GetComponentsInChildren<GameObjectActivator>().First((GameObjectActivator o) => o.name == _mainSwitchActivateObjectName).gameObject.SetActive(false);
		PlayAnimation[] onHitAnimations = _switchMainWrapper.transform.Find(_onHitObjectName).GetComponentsInChildren<PlayAnimation>();
		global::UnityEngine.Animation animationObjectA = _switchAWrapper.GetComponentInChildren<global::UnityEngine.Animation>();
		// A delay of 0 runs the Stop later through DelayExec, not during Awake.
		this.DelayExec(0f, delegate
		{
			animationObjectA.Stop();
		});
		// The main onHit needs at least two PlayAnimation components: index 0 plays A's animation
		// and index 1 plays B's.
		onHitAnimations[0].AnimationObject = animationObjectA;
		global::UnityEngine.Animation animationObjectB = _switchBWrapper.GetComponentInChildren<global::UnityEngine.Animation>();
		this.DelayExec(0f, delegate
		{
			animationObjectB.Stop();
		});
		onHitAnimations[1].AnimationObject = animationObjectB;
	}

	private void SetOnHitRelay(GameObject gameObjectRoot)
	{
		// Adds a relay to the punch's OnHit object that triggers the wrapper's direct child named
		// by _onHitObjectName.
		DirectRelay directRelay = gameObjectRoot.GetComponentInChildren<OnPunch>().OnHit.AddComponent<DirectRelay>();
		directRelay.ObjectsToTrigger = gameObjectRoot.transform.Find(_onHitObjectName).gameObject.THToSingleArray();
	}
}
