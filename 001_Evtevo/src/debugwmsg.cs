/*
 * Shows, through OnGUI, the last mode reported by the TwoInOneUtil on the same object, or
 * "UNKNOWN" until the first report.
 */
using UnityEngine;

public class debugwmsg : MonoBehaviour
{
    private string _mode = "UNKNOWN";

    private void Awake()
    {
        // Requires a TwoInOneUtil on this GameObject.
        GetComponent<TwoInOneUtil>().ModeChanged += OnModeChanged;
    }

    private void OnModeChanged(TwoInOneUtil.TwoInOneMode twoInOneMode)
    {
        _mode = twoInOneMode.ToString();
    }

    private void OnGUI()
    {
        GUILayout.Label("Current mode: " + _mode);
    }
}
