/*
 * Condition that counts how many listed keys hold true in the active level's custom data, and
 * passes once that count reaches the threshold. The interface lets other code set both values.
 */
using Evtevo.TriggerSystem;
using UnityEngine;
using System.Linq;

public interface ICustomLevelDataCheck
{
    int RequiredTrueExpressions { get; set; }
    string[] KeysToCheck { get; set; }
}

public class IsCustomLevelDataSet : Condition, ICustomLevelDataCheck
{
    [SerializeField]
    private string[] _keysToCheck; 
    [SerializeField]
    private int _requiredTrueExpressions = 1;

    public override bool Evaluate()
    {
        // For example, keys a, b and c with a and c true give 2, which passes a threshold of 2. A
        // threshold of 0 always passes, and an empty key list fails any threshold above 0.
        int count = _keysToCheck.Count(key => Singleton<LevelProgressManager>.Instance.ActiveLevelData.GetCustomData(key, false));
        return count >= _requiredTrueExpressions;
    }

    public string[] KeysToCheck
    {
        get { return _keysToCheck; }
        set { _keysToCheck = value; }
    }

    public int RequiredTrueExpressions
    {
        get { return _requiredTrueExpressions; }
        set { _requiredTrueExpressions = value; }
    }
}
