/*
 * Serializable record that ties a lightmappable MonoBehaviour to an id and two materials. The
 * constructor stores only the reference; the id and the materials are filled in later through the
 * setters.
 */
using System;
using UnityEngine;

[Serializable]
public class LightmappedObject
{
	[SerializeField]
	private MonoBehaviour _objectReference;
	[SerializeField]
	private int _id;
	[SerializeField]
	private Material _mainMaterial;
	[SerializeField]
	private Material _subMaterial;

	public LightmappedObject(ILightmappable lightmappableObject)
	{
		// The `as` cast gives null when the ILightmappable is not a MonoBehaviour, so
		// ObjectReference can be null straight after construction.
		_objectReference = lightmappableObject as MonoBehaviour;
	}

	public MonoBehaviour ObjectReference
	{
		get
		{
			return _objectReference;
		}
		set
		{
			_objectReference = value;
		}
	}

	public int Id
	{
		get
		{
			return _id;
		}
		set
		{
			_id = value;
		}
	}

	public Material MainMaterial
	{
		get
		{
			return _mainMaterial;
		}
		set
		{
			_mainMaterial = value;
		}
	}

	public Material SubMaterial
	{
		get
		{
			return _subMaterial;
		}
		set
		{
			_subMaterial = value;
		}
	}
}
