/*
 * Ends a chase when the sibling chase state has counted more than _pathIncompleteTimes
 * incomplete-path ticks. The transition action then makes the manager forget the player for
 * _forgetPlayerTime.
 */
using UnityEngine;

/// <summary>
/// Cannot find path for a limited time
/// Then return
/// </summary>
public class MarineTChaseReturn3 : MarineTransitionBase
{
  #region Inspector fields

  [SerializeField]
  private int _pathIncompleteTimes = 10;

  [SerializeField]
  private float _forgetPlayerTime = 2;

  private MarineStateChase _chaseState;
  #endregion
  #region Functions

  public override void Start()
  {
    base.Start();
    _chaseState = GetComponent<MarineStateChase>();

    if (_chaseState == null)
      Debug.LogError("MarineChaseState not found", gameObject);
  }

  public override bool IsTriggered()
  {
    var result = _chaseState.PathIncompleteTimes > _pathIncompleteTimes;
    if (result)
      Debug.Log("MarineStateChase: Path incomlete more than " + _pathIncompleteTimes + " times", this.gameObject);

    // The log line is written whenever the count is exceeded, even if this component is disabled;
    // only the returned result honours enabled.
    return enabled && result;
  }

  public override void ExecuteTransitionAction()
  {
    Manager.ForgetPlayer(_forgetPlayerTime);
  }

  #endregion
}
