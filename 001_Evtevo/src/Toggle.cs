using System.Collections.Generic;
using Evtevo.TriggerSystem;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class Toggle : Action 
{
    [SerializeField]
    private GameObject _onSwitchOff;
    [SerializeField]
    private GameObject _onSwitchOn;

	[SerializeField, HideInInspector]
	private bool _on;

    [SerializeField, HideInInspector]
    private string _toggleGroupId;

	private static Dictionary<string, List<Toggle>> _toggleGroups = new Dictionary<string, List<Toggle>>();

	public bool On
    {
        get { return _on;}
	    private set
        {
            _on = value;

            if (!string.IsNullOrEmpty(_toggleGroupId))
            {
                foreach (var toggle in _toggleGroups[_toggleGroupId])
                {
                    toggle.SetOn(value);
                }
            }
        }
    }

	private void SetOn(bool value)
	{
		_on = value;
	}
	
    public string ToggleGroupId
    {
        get { return _toggleGroupId; }
        private set
        {
            RemoveFromToggleGroup();
            _toggleGroupId = value;
            CheckAddToggleGroup();
        }
    }
	
	// Use this for initialization
	private void Start () 
	{
        CheckAddToggleGroup();
	}

    public override void Trigger()
    {
        On = !On;

        if (On == true)
        {
            TriggerUtility.Trigger(_onSwitchOn, this);
        }
        else
        {
            TriggerUtility.Trigger(_onSwitchOff, this);
        }
    }

    private void RemoveFromToggleGroup()
    {
        if (string.IsNullOrEmpty(_toggleGroupId))
            return;

        if (_toggleGroups.ContainsKey(_toggleGroupId))
        {
            if (_toggleGroups[_toggleGroupId].Contains(this))
            {
                _toggleGroups[_toggleGroupId].Remove(this);
            }

            if (_toggleGroups[_toggleGroupId].Count == 0)
            {
                _toggleGroups.Remove(_toggleGroupId);
            }
        }
    }

    private void CheckAddToggleGroup()
    {
        if (!string.IsNullOrEmpty(_toggleGroupId))
        {
            if (!_toggleGroups.ContainsKey(_toggleGroupId))
            {
                _toggleGroups.Add(_toggleGroupId, new List<Toggle>());
            }

            if (!_toggleGroups[_toggleGroupId].Contains(this))
            {
                _toggleGroups[_toggleGroupId].Add(this);
            }
        }
    }
}

public class ToggleActivated : Action
{
    [SerializeField] 
    private IsActivated _isActivatedCondition;

    public override void Trigger()
    {
        base.Trigger();

        if (!_isActivatedCondition.Activated)
        {
            _isActivatedCondition.Activated = true;
        }
        else
        {
            _isActivatedCondition.Activated = false;
        }
    }
}
