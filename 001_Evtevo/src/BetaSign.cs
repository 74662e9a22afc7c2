/*
 * Awake destroys this GameObject. OnGUI draws _betaVersion in the top-right corner, with the last
 * reached checkpoint name below it.
 */
using UnityEngine;
using Evtevo.TriggerSystem;

public class BetaSign : MonoBehaviour {

    [SerializeField]
    private Color _color;

    [SerializeField]
    private string _betaVersion = "Beta 0.1";

    // Use this for initialization
    public void Awake () {
	    Destroy(gameObject);
	}

    public void OnGUI()
    {
        GUI.skin.label.fontSize = 12;
        GUI.color = _color;
        GUI.skin.label.alignment = TextAnchor.MiddleRight;
        GUI.Label(new Rect(Screen.width - 360, 10, 350, 20), _betaVersion);
        if (Singleton<CheckpointManager>.Instance != null)
        {
            GUI.Label(new Rect(Screen.width - 360, 30, 350, 20), Singleton<CheckpointManager>.Instance.LastReachedCheckpointName);
        }
        // GUI.skin is global, so the alignment is reset for any other OnGUI code.
        GUI.skin.label.alignment = TextAnchor.MiddleLeft;
    }

}
