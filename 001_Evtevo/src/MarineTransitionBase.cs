/*
 * Base for every marine transition. It supplies the inspector-set target state and finds the
 * owning MarineManager by walking up the parent chain in Start. By default it never triggers and
 * does nothing when taken.
 */
using UnityEngine;

public class MarineTransitionBase : HSMTransition
{

  #region Inspector fields

  [SerializeField]
  private MarineStateBase _targetState = null;
  #endregion

  #region private fields


  private MarineManager _manager = null;


  #endregion
  #region Properties

  protected MarineManager Manager
  {
    get { return _manager; }
  }
  #endregion
  #region Functions

  public virtual void Start()
  {
    GetMarineManager(transform.parent);
  }

  public override int GetLevel(HSMState currentState)
  {
    // Level gap between the current and target states. For example, a current state at level 2 and
    // a target at level 1 give 1.
    return currentState.Level - _targetState.Level;
  }

  public override bool IsTriggered()
  { return false; }

  public override HSMState GetTargetState()
  {
    return _targetState;
  }

  public override void ExecuteTransitionAction()
  { }

  /// <summary>
  /// A MarineManager must sit on some ancestor. The search starts at the parent, so a manager on
  /// this same GameObject is not found.
  /// </summary>
  private void GetMarineManager(Transform parent)
  {
    var manager = parent.GetComponent<MarineManager>();
    if (manager != null)
      _manager = manager;
    else
      GetMarineManager(parent.parent);
  }
  #endregion
}
