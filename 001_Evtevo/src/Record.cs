/*
 * Shows a record in its uncollected or found form from level save data. Any collider entering its
 * trigger marks it found; the level data is written and saved only if the ID was not already
 * stored, so a record found on an earlier visit starts in the found form without saving again.
 */
using UnityEngine;

public class Record : MonoBehaviour
{
    [SerializeField] private int _recordID;
    [SerializeField] private GameObject _collectChild;
    [SerializeField] private GameObject _foundChild;

    private bool _recordFound = false;

    private void Start()
    {
        _recordFound = false;
        if (Singleton<LevelProgressManager>.Instance.ActiveLevelData.IsRecordFound(_recordID))
        {
            SwitchToFoundPrefab();
        }
    }

    private void Update()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!_recordFound)
        {
            SwitchToFoundPrefab();
        }
    }
    
    private void SwitchToFoundPrefab()
    {
        _recordFound = true;
        _collectChild.SetActive(false);
        _foundChild.SetActive(true);
        if (!Singleton<LevelProgressManager>.Instance.ActiveLevelData.IsRecordFound(_recordID))
        {
            Singleton<LevelProgressManager>.Instance.ActiveLevelData.SetRecordFound(_recordID);
            Singleton<LevelProgressManager>.Instance.ActiveLevelData.Save();
        }
    }
}
