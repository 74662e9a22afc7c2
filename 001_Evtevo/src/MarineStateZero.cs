/*
 * Steps the state machine every physics tick, except while a checkpoint is being preloaded.
 */
using UnityEngine;

public class MarineStateZero : MarineStateBase
{
  #region Unity Lifecycle
  private void FixedUpdate()
  {
    if (!Singleton<CheckpointManager>.Instance.PreloadingCheckpoint)
      UpdateStateMachine();
  }
  #endregion
}
