/*
 * Exercises the save system. It registers with SaveManager at start, then writes one int and one
 * bool under fixed keys and reads them back.
 */
using UnityEngine;

public class TestSave : MonoBehaviour, ISaveLoad
{
	[SerializeField]
	private int TestInt;
	
	[SerializeField]
	private bool TestBool;

	[InspectorReadOnly]
	[SerializeField]
	private int _saveLoadId;

	[InspectorComment("A higher number means this will be loaded later.", .8f, .8f, .8f, false)]
	[SerializeField]
	private int _loadPriority;

	void Start()
	{
		SaveManager.Register(this);
	}

	/// <summary>
	/// Save and Load share these key names, so renaming one stops data saved under the old key from
	/// loading into that field.
	/// </summary>
	private class SaveStrings
	{
		public const string TestInt = "TestInt";
		public const string TestBool = "TestBool";
	}


	public int SaveLoadID
    {
		get { return _saveLoadId; }
        set { _saveLoadId = value; }
    }

	public int LoadPriority
    {
		get { return _loadPriority; }
        set { _loadPriority = value; }
    }

    public SaveDataHolder Save()
	{
		SaveDataHolder dataHolder = new SaveDataHolder();
		dataHolder.Add(SaveStrings.TestInt, TestInt);
		dataHolder.Add(SaveStrings.TestBool, TestBool);
		return dataHolder;
	}

    public void Load(SaveDataHolder savedData, bool fromCheckpoint)
	{
		// Writes straight into the serialized fields through out parameters, using the same keys
		// that Save wrote.
		savedData.Get(SaveStrings.TestInt, out TestInt);
		savedData.Get(SaveStrings.TestBool, out TestBool);		
	}
}
