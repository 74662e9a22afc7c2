/*
 * Fires when the stun has run past StunTime and the polled player position lies within
 * _retargetArea of the marine. The time condition matches MarineTStunChase; this transition adds
 * the player-distance test on top.
 */
using UnityEngine;

public class MarineTStunRetarget : MarineTransitionBase
{
  #region Inspector fields

  [SerializeField]
  private float _retargetArea = 5;
  #endregion

  #region private fields

  private MarineStateStun _attackStunState;
  #endregion
  #region Functions


  public override void Start()
  {
    base.Start();
    _attackStunState = GetComponent<MarineStateStun>();

    if (_attackStunState == null)
      Debug.LogError("MarineStateStun not found", gameObject);
  }

  public override bool IsTriggered()
  {
    return _attackStunState.StateExecutionTime > _attackStunState.StunTime
      && Vector3.Distance(Manager.transform.position,
                       Singleton<PlayerPollingStation>.Instance.
                         PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this))
                        < _retargetArea;
  }

  void OnDrawGizmosSelected()
  {
    // Draws a faint blue sphere of radius _retargetArea around this component's transform, whereas
    // IsTriggered measures from the manager's transform.
    Gizmos.color = new Color(0, 0, 1, 0.1f);
    Gizmos.DrawSphere(transform.position, _retargetArea);
  }

  #endregion
}
