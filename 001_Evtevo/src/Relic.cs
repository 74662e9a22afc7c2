/*
 * Shows a relic in its uncollected or found form from level save data. Any collider entering its
 * trigger marks it found; the level data is written and saved only if the ID was not already
 * stored, so a relic found on an earlier visit starts in the found form without saving again.
 */
using UnityEngine;

public class Relic : MonoBehaviour
{

    [SerializeField] private int _relicID;
    [SerializeField] private GameObject _collectChild;
    [SerializeField] private GameObject _foundChild;
    
    private bool _relicFound = false;

    private void Start()
    {
        _relicFound = false;
        if (Singleton<LevelProgressManager>.Instance.ActiveLevelData.IsRelicFound(_relicID))
        {
            SwitchToFoundPrefab();
        }
    }

    private void Update()
    {
    }

    private void OnTriggerEnter(Collider other)
    {

        if (!_relicFound)
        {
            SwitchToFoundPrefab();
        }
    }
    
    private void SwitchToFoundPrefab()
    {
        _relicFound = true;
        _collectChild.SetActive(false);
        _foundChild.SetActive(true);
        if (!Singleton<LevelProgressManager>.Instance.ActiveLevelData.IsRelicFound(_relicID))
        {
            Singleton<LevelProgressManager>.Instance.ActiveLevelData.SetRelicFound(_relicID);
            Singleton<LevelProgressManager>.Instance.ActiveLevelData.Save();
        }
    }
}
