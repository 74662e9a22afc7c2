#region Using Statements
using System.Collections.Generic;
#endregion

/// <summary>
/// Used when adding a BBInputUpdateEvent to the manager to specify which Vector3 call to execute in the specified periodic
/// update type.  If you do not see the one you want in this list, you must add it.  You must do so in the enum
/// and in the updateDelegateVector3 Dictionary.
/// </summary>
public enum BBInputPollingTypeVector3
{
    /// <summary>
    /// Each value needs a matching entry in the Vector3 delegate dictionary.
    /// </summary>
    DirectionVector,
    TapVector
}
