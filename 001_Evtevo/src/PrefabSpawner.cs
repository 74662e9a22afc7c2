/*
 * Holds serialized lists of prefabs to spawn, optional parents and spawned instances, with the
 * instance list read-only in the inspector. The public properties return these same list objects,
 * so callers that change a list change the serialized data.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrefabSpawner : MonoBehaviour
{
    [SerializeField]
	private List<GameObject> _prefabsToSpawn = new List<GameObject>();
	public List<GameObject> PrefabInstances
	{
		get { return _prefabInstances; }
	}
	public List<GameObject> OptionalParents
	{
		get { return _optionalParents; }
	}
	public List<GameObject> PrefabsToSpawn
	{
		get { return _prefabsToSpawn; }
	}
	[SerializeField]
	private List<GameObject> _optionalParents = new List<GameObject>();
	[InspectorReadOnly, SerializeField]
	private List<GameObject> _prefabInstances = new List<GameObject>();

	public void DoSpawn()
	{
		
	}

	public bool CheckSpawn()
	{
		return false;
	}


	private void InternalDoSpawn( bool withChildren )
	{
		
	}
}
