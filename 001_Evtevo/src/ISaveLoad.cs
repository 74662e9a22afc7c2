/// <summary>
/// Interface for objects which can be saved and loaded
/// </summary>
public interface ISaveLoad
{
	/// <summary>
	/// The ID keys the saved data; LoadPriority orders the loading.
	/// </summary>
	int SaveLoadID { get; set; }

	int LoadPriority { get; }

	SaveDataHolder Save();

	void Load(SaveDataHolder savedData, bool fromCheckpoint);
}
