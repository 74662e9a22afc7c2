/*
 * Groups four side trigger objects that other code can switch on or off by this component's name.
 * The lookup goes through a static name-to-instance map that holds the component while it is
 * enabled. Start places the object along local z from _offset and registers it with SaveManager,
 * which saves and reloads each side's active state.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraGeneralTriggerAdjustments : MonoBehaviour, ISaveLoad
{

	#region Inspector

	[SerializeField]
	private string _name = "Default";

	[SerializeField]
	private GameObject _topTrigger;

	[SerializeField]
	private GameObject _bottomTrigger;

	[SerializeField]
	private GameObject _leftTrigger;

	[SerializeField]
	private GameObject _rightTrigger;

	[SerializeField]
	private float _offset;
	[InspectorReadOnly]
	[SerializeField]
	private int _saveLoadId;
	[InspectorComment("A higher number means this will be loaded later.", 0.8f, 0.8f, 0.8f)]
	[SerializeField]
	private int _loadPriority;

	#endregion

	/// <summary>
	/// Shared by all instances; names must be unique among enabled ones.
	/// </summary>
	private static readonly Dictionary<string, CameraGeneralTriggerAdjustments> _instances = new Dictionary<string, CameraGeneralTriggerAdjustments>(); 

	void Start()
	{
		transform.localPosition = new Vector3(0, 0, -_offset);

		SaveManager.Register(this);
	}

	void OnEnable()
	{
		// A duplicate name is logged and left unregistered.
		if (_instances.ContainsKey(_name))
		{
			Debug.LogError("Multiple instances of CameraGeneralTriggerAdjustments can't have the same name!", gameObject);
			return;
		}
		
		_instances.Add(_name, this);
	}

	void OnDisable()
	{
		_instances.Remove(_name);
	}

	public static void EnableTrigger(string name, bool top, bool bottom, bool left, bool right)
	{
		// Throws KeyNotFoundException when no enabled instance has this name.
		_instances[name].EnableTrigger(top, bottom, left, right);
	}

	public void SetOffset(float newOffset)
	{
		// Places the object at local z = -newOffset (5 gives -5) and keeps that negated value in
		// _offset.
		_offset = -newOffset;
		transform.localPosition = new Vector3(0, 0, _offset);
	}

	public void EnableTrigger(bool top, bool bottom, bool left, bool right)
	{
		_topTrigger.SetActive(top);
		_bottomTrigger.SetActive(bottom);
		_leftTrigger.SetActive(left);
		_rightTrigger.SetActive(right);
	}

	#region ISaveLoad

	public int SaveLoadID
	{
		get { return _saveLoadId; }
		set { _saveLoadId = value; }
	}

	public int LoadPriority
	{
		get { return _loadPriority; }
	}

	public SaveDataHolder Save()
	{
		var dataHolder = new SaveDataHolder();

		// These single-letter keys must match the ones Load reads.
		dataHolder.Add("t", _topTrigger.activeSelf);
		dataHolder.Add("b", _bottomTrigger.activeSelf);
		dataHolder.Add("l", _leftTrigger.activeSelf);
		dataHolder.Add("r", _rightTrigger.activeSelf);

		return dataHolder;
	}

	public void Load(SaveDataHolder savedData, bool fromCheckpoint)
	{
		_topTrigger.SetActive(savedData.GetBool("t"));
		_bottomTrigger.SetActive(savedData.GetBool("b"));
		_leftTrigger.SetActive(savedData.GetBool("l"));
		_rightTrigger.SetActive(savedData.GetBool("r"));
	}

	#endregion
}
