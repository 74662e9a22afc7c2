/*
 * Asset describing one dialog: its string entries, how it advances, fade times and the display
 * position names it can use.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class DialogEntry : ScriptableObject
{
	/// <summary>
	/// ShowDialog treats Static apart. One Static dialog is kept and advanced slide by slide on
	/// repeated triggers, while the other types start a new dialog each time.
	/// </summary>
	public enum DialogType
	{
		InputBased,
		TimeBased,
		Static
	}

	[SerializeField]
	[HideInInspector]
	private DialogStringEntry[] _dialogStringEntries;

    [SerializeField]
    private DialogType _type;
    
    [SerializeField]
    private float _fadeInTime;

    [SerializeField]
    private float _fadeOutTime;

    [SerializeField]
    private string[] _availableDisplayPositions;

    [SerializeField]
    [HideInInspector]
    public string LevelFilter;

    [SerializeField]
    [HideInInspector]
    public string DialogFilter;

    public string[] AvailableDisplayPositions
    {
        get { return _availableDisplayPositions; }
    }

    public DialogStringEntry[] DialogStringEntries
    {
        get { return _dialogStringEntries; }
        // Entries and both fade times can be replaced from code. Type and the display positions
        // are read-only.
        set { _dialogStringEntries = value; }
    }

    public float FadeInTime
    {
        get { return _fadeInTime; }
        set { _fadeInTime = value; }
    }

    public float FadeOutTime
    {
        get { return _fadeOutTime; }
        set { _fadeOutTime = value; }
    }

    public DialogType Type
    {
        get { return _type; }
    }
}
