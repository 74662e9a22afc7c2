/*
 * Gives up returning when the sibling return state has counted more than _pathIncompleteTimes
 * consecutive incomplete-path ticks. The transition action then makes the marine's current
 * position its new start position, so later return and tether checks measure from where it got
 * stuck.
 */
using UnityEngine;

/// <summary>
/// - Cannot find path for a limited time
///   returns to MarineStateWander
/// </summary>
public class MarineTReturnWander2 : MarineTransitionBase
{
  #region Inspector fields

  [SerializeField][InspectorComment("Setting new Start Position in Manager when triggered")]
  private int _pathIncompleteTimes = 10;
  #endregion

  #region private fields

  private MarineStateReturn _returnState;
  #endregion
  #region Functions

  public override void Start()
  {
    base.Start();
    _returnState = GetComponent<MarineStateReturn>();

    if (_returnState == null)
      Debug.LogError("MarineChaseReturn not found", gameObject);
  }

  public override bool IsTriggered()
  {
    var result = _returnState.PathIncompleteTimes > _pathIncompleteTimes;
    if (result)
      Debug.Log("MarineStateReturn: Path incomlete more than setting new Start Position" + _pathIncompleteTimes + " times", this.gameObject);

    return result;
  }

  public override void ExecuteTransitionAction()
  {
    // After this, MarineTWanderReturn2's tether distance starts again from zero.
    Manager._startPosition = Manager.transform.position;
  }

  #endregion
}
